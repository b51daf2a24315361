/*
 * Acts as an ICommProcess2 output that forwards sends to a hardware port chosen by a string
 * parameter. ConnectPort subscribes to that parameter, and each change looks up the named port
 * through IHWPortManager and then raises PortChanged. SendEx passes data on only while a port is
 * resolved, so sends made before the first usable port value are dropped. Stop clears the port and
 * ends the subscription.
 */
using System;
using System.Diagnostics;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.Communication;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.CommonAndInterfaces.Utility.CommHelpers
{
  /// <summary>
  /// This class is used to interface to a communication port as an output, 
  /// using IHWPortManager
  /// </summary>
  public class OutputPort : ICommProcess2
  {
    #region implementation IConmProcess
    public void SendEx(int nsize, byte[] pData)
    {
      int result;
      SendEx(nsize, pData, out result);
    }
    
    /// <summary>
    /// Sets result to 0 when the port took the data, -1 when no port is resolved, and -2 when the
    /// port threw; the exception is traced, not rethrown.
    /// </summary>
    public void SendEx(int nsize, byte[] pData, out int result)
    {
      result = -1;
      try
      {
        if (_commProcess != null)
        {
          _commProcess.SendEx(nsize, pData);
          result = 0;
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine("OutputPort failed to send. " + e.Message);
        result = -2;
      }
    }

    #endregion

    #region public interface

    /// <summary>
    /// Notification that communication port has changed
    /// </summary>
    public event EventHandler<ValueChangeEventArgs> PortChanged;

    /// <summary>
    /// Initialize this port
    /// </summary>
    /// <param name="integrator">integrator object</param>
    /// <param name="output">EK output</param>
    public void ConnectPort(IServiceProvider integrator, string output)
    {
      _integrator = integrator;

      _parameterProxySet = new ParameterProxySet(_integrator.GetService(typeof(IParameterServerDN)));

      // Binds to the port-number parameter at this output's path; for output "A" the path contains
      // "/Outputs/A/" followed by the port-number name.
      _parameterProxySet.Add(_portNumber.Initialize(EKText.SensorIOControlString + "/Outputs/" + output + "/" + ParameterText.SensorControlParam.PortNoString));
      // The handler is attached before Subscribe so that values reported once the subscription
      // starts are not missed.
      _portNumber.ValueChangeEvent += PortNumberValueChangeEvent;

      _parameterProxySet.Subscribe("Local");
    }

    /// <summary>
    /// Stop output
    /// </summary>
    public bool Stop()
    {
      _commProcess = null;
      _integrator = null;
      // A set with no parameters is left in place. Because the set is nulled, a second Stop only
      // clears the fields. Stop always returns true.
      if (_parameterProxySet != null && _parameterProxySet.Parameters != null)
      {
        _parameterProxySet.Unsubscribe();
        _parameterProxySet.Terminate();
        _parameterProxySet = null;
      }

      return true;
    }

    /// <summary>
    /// Check if the connection is valid
    /// </summary>
    /// <returns>Returns true if the connection is valid</returns>
    public bool IsValid()
    {
      return _commProcess != null;
    }

    /// <summary>
    /// Handle change of port number
    /// </summary>
    /// <param name="sender">Calling object</param>
    /// <param name="args">Event parameters</param>
    private void PortNumberValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      var port = (string)args.parameterValue;
      // The value "None" or any value under four characters, such as "", means no port, and the
      // output becomes invalid.
      if ((port == "None") || port.Length < 4)
      {
        MsgLog.LogDebugMessage("Port for output not specified.");
        _commProcess = null;
      }
      else
      {
        // The old port is dropped first, so a failed lookup leaves the output invalid instead of
        // still sending to the previous port.
        _commProcess = null;
        var objManager = _integrator.GetService(typeof(IHWPortManager)) as IHWPortManager;
        if (objManager != null && _commProcess == null)
        {
          try
          {
            object portObject;
            object portProperty;
            objManager.GetHWPortProperties(port, out portObject, out portProperty);
            // A port object that does not implement ICommProcess2 leaves _commProcess null. Only
            // COMException is caught; other exceptions propagate.
            _commProcess = portObject as ICommProcess2;
            if (_commProcess == null)
            {
              MsgLog.LogDebugMessage("Communication Port not valid");
            }
          }
          catch (System.Runtime.InteropServices.COMException)
          {
            MsgLog.LogDebugMessage("Communication Port not available.");
          }
        }
      }

      // Raised on every change, even when no port was resolved, so listeners should check IsValid.
      InvokePortChanged(args);
    }

    private void InvokePortChanged(ValueChangeEventArgs args)
    {
      EventHandler<ValueChangeEventArgs> handler = PortChanged;
      if (handler != null)
      {
        handler(this, args);
      }
    }

    #endregion

    #region private data
    private ParameterProxySet _parameterProxySet;
    private readonly StringParameterProxy _portNumber = new Lornevia.CommonAndInterfaces.Utility.Parameter.User.StringParameterProxy();
    private ICommProcess2 _commProcess;
    private IServiceProvider _integrator;
    #endregion
  }
}
