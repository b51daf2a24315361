using System;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.Interop.Communication;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.Output
{
    /// <summary>
    /// Sends output buffers to a network port taken from the port list, and follows changes in that
    /// list.
    /// </summary>
    internal class PortOutput : IOperationControlObserver, IOutput
    {
        private ICommProcess2 _commProcess;
        string _portName;
        private readonly IPortListManager _portListManager;
        private readonly IHWPortManager _portMgr;
        string _originalPortName;

        public PortOutput(object pUnkRunContext, IBaseOutput outputDestination)
        {
            var sounderOutputManager = ((IServiceProvider)pUnkRunContext).GetService(typeof(ISounderOutputManager)) as ISounderOutputManager;
            // Without the sounder output manager the object stays unbound and every write returns
            // false.
            if (sounderOutputManager == null)
                return;

            _portListManager = sounderOutputManager.PortListManager;
            _portListManager.PortListChanged += PortListManagerOnPortListChanged;
            _portMgr = ((IServiceProvider)pUnkRunContext).GetService(typeof(IHWPortManager)) as IHWPortManager;

            _originalPortName = outputDestination.BaseOutputConfiguration.OriginalPortName;
            _portName = _portListManager.TranslateDisplayIO(_originalPortName);
            // An empty translated name means the configured port is no longer in the port list.
            if (_portName == string.Empty)
            {
                // 20141026, developed ENH to track when output port configuration has been changed and alert the operator
                MsgLog.LogWarningMessageByID("AGA1", @"A Port has been removed: ", outputDestination.BaseOutputConfiguration.OutputName);
            }
        }

        private void PortListManagerOnPortListChanged(object sender, EventArgs eventArgs)
        {
            // Workaround to rebind port to a new port if the port order are changed (UDP, TCP) 
            // Work only as long as a new UDP are not added after a TCP.
            var newPortName = _portListManager.TranslateDisplayIO(_originalPortName);
            // When the translated name changed, the name is updated and the stale process is
            // dropped so that StartCommunication rebinds to the new port.
            if (newPortName != _portName)       // Ugh... this is not a suitable API, but I can't just NULL _commProcess if nothing has changed
            {
                _portName = _portListManager.TranslateDisplayIO(_originalPortName);
                _commProcess = null;
                return;
            }

            if (_portName == string.Empty)
            {
                if (_commProcess != null)
                {
                    // 20141026, developed ENH to track when output port configuration has been changed and alert the operator
                    MsgLog.LogWarningMessageByID("AGA1", @"A Port has been removed: ", _originalPortName);
                }
                // Dropping the process makes WriteBufferToOutput return false until the port
                // reappears.
                _commProcess = null;
                return;
            }
            var lanPort = _portListManager.GetLanPort(_portName);
            ReinitializeCommunication(lanPort);
        }

        /// <summary>
        /// Write a buffer to network port
        /// </summary>
        /// <param name="buf">data to write</param>
        /// <param name="pingTime"></param>
        /// <param name="pingListIsEmpty"></param>
        public bool WriteBufferToOutput(byte[] buf, ulong pingTime, bool pingListIsEmpty)
        {
            // Communication is started lazily on the first write, and retried on every write while
            // it fails.
            if (_commProcess == null)
                StartCommunication();
            if (_commProcess == null)
                return false;
            // A null buffer still reports success once the port is bound.
            if (buf != null)
                _commProcess.SendEx(buf.Length, buf);
            return true;
        }

        public void CloseFileWriting()
        {
        }

        public void Release()
        {
            if (_portListManager != null)
                _portListManager.PortListChanged -= PortListManagerOnPortListChanged;
        }

        /// <summary>
        /// Start communication with network port
        /// </summary>
        public void StartCommunication()
        {
            try
            {
                if (_portMgr != null && _commProcess == null && !string.IsNullOrEmpty(_portName))
                {
                    string untranslatedPortName = _portListManager.UntranslateIO(_portName);
                    // The hardware port manager wants the untranslated name, while the port list
                    // wants the translated one.
                    _portMgr.GetHWPortProperties(untranslatedPortName, out var commProcess, out var lCommHandle);

                    var lanPort = _portListManager.GetLanPort(_portName);
                    _commProcess = commProcess as ICommProcess2;
                    ReinitializeCommunication(lanPort);
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _portName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void ReinitializeCommunication(LanPortInfo lanPort)
        {
            try
            {
                var commControl = _commProcess as ICommControl;
                if (commControl != null)
                {
                    var settings = "";
                    // A LAN entry with no port name falls back to broadcast mode with no remote
                    // port.
                    if (lanPort.PortName == null)
                        settings += ";MODE:BROADCAST";
                    else if (lanPort.RemoteIPadr == "255.255.255.255")
                        settings += ";MODE:BROADCAST" + ";REMOTE PORT:" + lanPort.RemotePort;
                    else if (lanPort.RemoteIPadr == "127.0.0.1")
                    {
                        settings += ";REMOTE IP ADDRESS:" + lanPort.RemoteIPadr + ";REMOTE PORT:" + lanPort.RemotePort;
                        settings += ";MODE:p-p";
                        // Loopback targets also pin the local address setting to 0.
                        settings += ";LOCAL IP ADDRESS:" + 0;
                    }
                    else
                    {
                        settings += ";REMOTE IP ADDRESS:" + lanPort.RemoteIPadr + ";REMOTE PORT:" + lanPort.RemotePort;
                        settings += ";MODE:p-p";
                    }
                    // Every branch starts with ';', so the first one is trimmed.
                    settings = settings.TrimStart(';');
                    commControl.ChangeSettings(settings);
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + ": " + _portName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public void StartOperation(bool bReplay, string bstrFiles)
        {
        }

        public void TerminateOperation()
        {
        }
    }
}
