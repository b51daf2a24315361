using System;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;



namespace Lornevia.DataOutputManagement.SounderOutputMgr
{
  /// <summary>
  /// Class that administers the depth output lines
  /// </summary>
	[ComVisible(true)]
  [ProgIdAttribute("Lornevia.SounderOutputMgr.SerialOutput")]
	[GuidAttribute("590410B0-35CD-4967-B1CF-74C59B218DDA")]
	public class SerialOutput : IObjectRunControl,IObjectInfo,IParameterSubscriber2,IPersistState,IOperationControlObserver,Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement.IDataSourceObserver2,
    Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement.IDataSourceObserver,IParameterProvider,IParameterProviderDN, IOptionProvider
	{
    private ParameterProvider paramProv = new ParameterProvider();
    private IParameterServerDN paramServer = null;
    private IOptionsManager optionManager = null;

    private ArrayList subObjects = new ArrayList();

    private ParamStg configurationStorage = null;

    private StringParameter lineOutputs = new StringParameter();
    private StringParameter supportedTelegrams = new StringParameter();
    private uint currentMode;
    private ServiceLocator loc;
    private string description;
    private int iD;
    private string name = EKText.DepthOutputString;
    private int numberOfOutputs = 0;

    private bool biomassOption = true;
    private bool hardnessOption = true;
    private string dataSource = "Local";

		public SerialOutput()
		{
			// Add all parameters to the parameter provider
      paramProv.Add(lineOutputs.Initialize("LineOutputs", "List of defined output entries", "Undefined"));
      paramProv.Add(supportedTelegrams.Initialize("SupportedTelegrams", "List of supported telegram formats", "DBS;DBT;DPT;Lornevia;Atlas;PSIMDHB"));
		}
		#region IObjectRunControl Members

		public void LoadConfiguration(object pUnkConfigManager)
		{
			try
			{
        IStructuredParameterStorage2 inStg2 = pUnkConfigManager as IStructuredParameterStorage2;
        if (inStg2 == null)
        {
          return;               // No configuration manager
        }

        configurationStorage = new ParamStg(inStg2.OpenKey(EKText.DepthOutputString));
        // The stored count drives the key names: a count of 3 loads keys L00, L01 and L02,
        // matching the keys written in SaveConfiguration; each port takes the name stored in its
        // key, or the key name when none is stored.
        numberOfOutputs = configurationStorage.GetLongValue("LineOutputs", 0);
        string outputs = null;
        
				for (int i =0; i < numberOfOutputs; i++)
				{
					try
					{
						SerialOutputPort port = new SerialOutputPort();
            // "D02" pads to two digits, so port 7 is "L07"; port 100 becomes "L100", which still
            // matches the save side.
            port.Name = "L" + i.ToString("D02");
            configurationStorage.EnterKey(port.Name);
            port.Name = configurationStorage.GetStrValue("OutputId", port.Name);

            // Options are set before LoadConfiguration so the port loads with the current licence
            // state.
            port.BiomassOption = biomassOption;
            port.HardnessOption = hardnessOption;
            
            // The port is added before its own load so a port whose load throws still exists and
            // keeps its slot; its name is then left out of the published list, and the open key is
            // still left.
            subObjects.Add(port);
            try
            {
              port.LoadConfiguration(configurationStorage.RAWSTG);
            }
            finally
            {
              configurationStorage.LeaveKey();
            }
 						// The published list is built from the names added here, e.g. "L00;L01;"
 						// trimmed to "L00;L01".
 						outputs = outputs + port.Name + ";";
					}
					catch (Exception ex)
					{
						StringBuilder buf = new StringBuilder("DepthOutput: LoadState caught execption: ");
						buf.Append(ex);
						MsgLog.LogDebugMessage(buf.ToString());
					}
				}
        // Remove the last ';'
        if (numberOfOutputs > 0)
        {
          outputs = outputs.TrimEnd(new Char[] { ';' }); 
        }
        lineOutputs.Update(outputs);
			}
 			catch (Exception)
			{
				// Configuration manager not available
			}
		}

		public void AcquireServices(object pUnkRunContext)
		{
			try
			{
				// Get the service locator and use that to find all required services.
				loc = new ServiceLocator(pUnkRunContext);
				if (loc != null)
				{
          MsgLog.Initialize(loc.LocateService(typeof(IStatusMessageSink3)));
          paramServer = loc.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
          optionManager = loc.LocateService(typeof(IOptionsManager)) as IOptionsManager;
          if (optionManager != null)
          {
            optionManager.RegisterOptionProvider(this);
          }
				}
			}
			catch (Exception)
			{
        MsgLog.LogDebugMessage("DepthOutput Exception in AcquireServices");
			}
		}
		/// <summary>
		/// Start reports from all output ports (calls the IObjectRunControl.Start of them)
		/// </summary>
		public void Start()
		{
			foreach (object obj in subObjects)
			{
        IObjectRunControl localObj = obj as IObjectRunControl;  // sub objects may not support this interface
			  // Services are acquired here rather than in AcquireServices because the ports are
			  // created before the locator exists; each Start therefore re-acquires them.
			  localObj.AcquireServices(loc.LocateService(typeof(IComponentIntegrator)));
			  localObj.Start();
			}
		}
		/// <summary>
		/// Stop all output ports (calls the IObjectRunControl.Stop of them)
		/// </summary>
		public void Stop()
		{
			foreach (object obj in subObjects)
			{
        IObjectRunControl localObj = obj as IObjectRunControl;  // sub objects may not support this interface
        localObj.Stop();
			}
		}

		public void ReleaseServices()
		{
      // Configuration is saved before the ports release their services, and reuses the storage
      // opened by the last load or save; if none was opened the save is dropped by the outer
      // catch.
      SaveConfiguration(null);
			foreach (object obj in subObjects)
			{
        IObjectRunControl localObj = obj as IObjectRunControl;  // sub objects may not support this interface
				localObj.ReleaseServices();
			}
      if (optionManager != null)
      {
        optionManager.UnRegisterOptionProvider(this);
      }
      optionManager = null;
		}

		public void SaveConfiguration(object pUnkConfigManager)
		{
			try
			{
        if (pUnkConfigManager != null)
        {  // If the save to is specified use this
          IStructuredParameterStorage2 inStg2 = pUnkConfigManager as IStructuredParameterStorage2;
          if (inStg2 != null)
          {
            // A given storage replaces the remembered one, so later saves without a storage go to
            // this target.
            configurationStorage = null;
            configurationStorage = new ParamStg(inStg2.OpenKey(EKText.DepthOutputString));
          }
        }
 				// The count is written first; ports are written under the same "L" + two-digit
 				// keys that LoadConfiguration reads, indexed by list position, each with the port's
 				// name, so after a removal or a custom name the name and settings stay together.
 				configurationStorage.SetLongValue("LineOutputs",subObjects.Count);
        
 				for (int i=0;i<subObjects.Count;i++)
				{
          try
          {
            configurationStorage.EnterKey("L" + i.ToString("D02"));
            try
            {
              // The cast requires every sub object to be a SerialOutputPort; others are logged and
              // skipped.
              SerialOutputPort port = (SerialOutputPort)subObjects[i];
              port.SaveState(configurationStorage.RAWSTG, false, null);
              configurationStorage.SetStrValue("OutputId", port.Name);
            }
            finally
            {
              configurationStorage.LeaveKey();
            }
          }
          catch (Exception ex)
          {
            StringBuilder buf = new StringBuilder("DepthOutput: LoadState caught execption: ");
            buf.Append(ex);
            MsgLog.LogDebugMessage(buf.ToString());
          }
				}
			}
      catch (Exception)
			{
			  // Configuration manager not available
      }
		}

		public void EnumSubObjects(out object ppIUnkEnum)
		{
			ppIUnkEnum = null;
			// An empty list is reported as null rather than as an empty collection.
			if (subObjects.Count>0)
			{
				ppIUnkEnum = subObjects;
			}
      else
			{
        ppIUnkEnum = null;
			}
		}


		#endregion
		#region IObjectInfo Members
    /// <summary>
    /// Return the owner object (not allways available)
    /// </summary>
    /// <value></value>
		public object Owner
		{
			get{return null;}
		}
    /// <summary>
    /// The CLSID of this class
    /// </summary>
    /// <value></value>
    public string CLSID
		{
			get{return null;}
		}
    /// <summary>
    /// Return the description of the instance
    /// </summary>
    /// <value></value>
    public string Description
		{
			get{return description;}
			set{description = value;}
		}
    /// <summary>
    /// Return the object-id of the instance
    /// </summary>
    /// <value></value>
    public int ID
		{
			get{return iD;}
			set{iD=value;}
		}
    /// <summary>
    /// Return the meta object (not allways available)
    /// </summary>
    /// <value></value>
    public object MetaObject
		{
			get{return null;}
		}
    /// <summary>
    /// Return the name of the instance
    /// </summary>
    /// <value></value>
    public string Name
		{
			get{return name;}
			set{name=value;}
		}
    /// <summary>
    /// Returnt the number of sub objects of this instance
    /// </summary>
    /// <value></value>
    public int SubObjectsCount
		{
			get{return subObjects.Count;}
		}

		#endregion
		#region IOperationControlObserver Members

		public void StartOperation(bool bReplay,string bstrFiles)
		{
      if (bReplay)
      {
				// The mode is remembered so ports added later through LineOutputs are started in
				// the same mode.
				currentMode = OperationModes.OM_REPLAY;
      }
      else
      {
				currentMode = OperationModes.OM_NORMAL;
      }
			foreach (object obj in subObjects)
			{
				IOperationControlObserver localObj = obj as IOperationControlObserver;
				if (localObj!=null)
				{
					localObj.StartOperation(bReplay,bstrFiles);
				}
			}
		}
		public void TerminateOperation()
		{
			// Zero means no operation is running; ports added afterwards are not started.
			currentMode = 0;
			foreach (object obj in subObjects)
			{
				IOperationControlObserver localObj = obj as IOperationControlObserver;
				if (localObj!=null)
				{
					localObj.TerminateOperation();
				}
			}
		}
		#endregion
		#region IParameterSubscriber2 Members

		public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
		{
			// no subscriptions
		}

		public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
		{
			// no subscriptions
		}

		#endregion

		#region IPersistState Members

		public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
		{
			// From old setup file - no longer supported
		}

		public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
		{
			// From old setup file - no longer supported
		}

		#endregion
    #region IOptionProvider Members

    public void VerifyOptionState()
    {
      // Option states are read from the options manager, so this must not run before
      // AcquireServices has registered the provider.
      biomassOption = optionManager.RequestOptionState("Biomass");
      hardnessOption = optionManager.RequestOptionState("BottomHardness");
      foreach (object obj in subObjects)
      {
        if (obj is SerialOutputPort)
        {
          ((SerialOutputPort)obj).BiomassOption = biomassOption;
          ((SerialOutputPort)obj).HardnessOption = hardnessOption;
        }
      }
    }

    #endregion
    #region IDataSourceObserver Members

    public void NotifyActiveSourceChanged(string bstrServerApplication)
    {
      // The data source is only stored here.
      this.dataSource = bstrServerApplication;
    }
    #endregion
    #region IDataSourceObserver2 Members

    public void NotifyActiveSourceApplicationChanged(object serverApplication)
    {
    }

    public void NotifyActiveSourceAccessLevelChanged(object serverApplication)
    {
    }
    #endregion
    #region IParameterProvider Members

    public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
    {
      paramProv.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
    }

    public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
    {
      paramProv.SerializeParameterInfo_r(parameterName, storage, out result);
    }

    public void GetParameter_r(string parameterName, out object parameterValue, out int result)
    {
      paramProv.GetParameter_r(parameterName, out parameterValue, out result);
    }

    public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
    {
      paramProv.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
    }

    public void GetNextParameter_r(out string parameterName, out int result)
    {
      paramProv.GetNextParameter_r(out parameterName, out result);
    }

    public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
    {
      paramProv.SetParameterByTime_r(parameterName, parameterValue, time, out result);
    }

    public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
    {
      paramProv.CloseSubscriptionEx_r(parameterName, cookie, out result);
    }

    public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
    {
      paramProv.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
    }

    public void GetParameterCount_r(out int count, out int result)
    {
      paramProv.GetParameterCount_r(out count, out result);
    }

    public void EnumParameters_r(out object enumerator, out int result)
    {
      paramProv.EnumParameters_r(out enumerator, out result);
    }

    public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
    {
      paramProv.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
    }

    public void FindParameter_r(string parameterName, out object Parameter, out int result)
    {
      paramProv.FindParameter_r(parameterName, out Parameter, out result);
    }
    #endregion
    #region IParameterProviderDN Members

    public void SetParameter_r(string parameterName, object parameterValue, out int result)
    {
      result = 0;
      // The whole body is guarded so any failure, including an unknown port name or a null value,
      // reports -3 instead of throwing across the COM boundary.
      try
      {
        if (parameterName == "LineOutputs")
        {
          // Empty entries are skipped below, so "L00;;L01;" or a trailing ';' adds no port; the
          // published "Undefined" default would be taken as a port name.
          string[] items = parameterValue.ToString().Split(new char[] { ';' });
          foreach (string s in items)	// Check data of the new string
          {
            if (s.Length == 0)
            {
              continue;
            }
            bool portExists = false;
            // portExists is true when a port with this name already exists;
            // existing ports are kept so their state and settings survive the change.
            foreach (SerialOutputPort depthport in subObjects)	// Find if we already have an output (keep it in case)
            {
              if (depthport.Name == s)
              {
                portExists = true;
                break;
              }
            }
            if (!portExists)
            {
              SerialOutputPort newPort = new SerialOutputPort();
              newPort.Name = s;
              // A new port gets its services here because Start is not called again for ports
              // added after the component has started.
              newPort.AcquireServices(loc.LocateService(typeof(IComponentIntegrator)));
              subObjects.Add(newPort);
              // StartOperation is re-run on every port, not only the new one, so existing ports
              // get StartOperation a second time while an operation is active; with currentMode 0
              // nothing is started.
              if (currentMode == OperationModes.OM_REPLAY)
              {
                StartOperation(true, null);
              }
              else if (currentMode == OperationModes.OM_NORMAL)
              {
                StartOperation(false, null);
              }
              // Options are set after the port has been started, so the port runs briefly with its
              // own defaults.
              newPort.BiomassOption = biomassOption;
              newPort.HardnessOption = hardnessOption;
            }
          }

          // Ports are removed from subObjects inside this loop, so it walks a copy to keep the
          // enumerator of subObjects valid.
          ArrayList tmpObjects = new ArrayList(subObjects); // To avoid problems with the foreach
          // Check if we have anything in subobjects that should be removed
          foreach (SerialOutputPort serialPort in tmpObjects)
          {
            bool existing = false;
            foreach (string s in items)
            {
              if (serialPort.Name == s)
              {
                existing = true;
                break;
              }
            }
            if (!existing)
            {
              // The port is shut down in reverse start order before it leaves the list, so it no
              // longer sends after removal.
              serialPort.TerminateOperation();
              serialPort.Stop();
              serialPort.ReleaseServices();
              subObjects.Remove(serialPort);
            }
          }


        }
        // The parameter is stored only after the port list matches it; if an exception occurs
        // above, the old value stays published while the list may already be partly changed.
        paramProv.SetParameter_r(parameterName, parameterValue, out result);
      }
      catch (Exception e)
      {
        result = -3;
        MsgLog.LogDebugMessage("SerialOutput: SetParameter catched exception: " + e.ToString());
      }

    }

    public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
    {
      paramProv.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
    }

    public void GetFirstParameter_r(out string parameterName, out int result)
    {
      paramProv.GetFirstParameter_r(out parameterName, out result);
    }

    public void GetErrorInformation(out string info)
    {
      paramProv.GetErrorInformation(out info);
    }
    #endregion
    #region ParameterProviderHelpMethods
    /// <summary>
    /// Returns the value of the specified parameter
    /// </summary>
    /// <param name="name">Name of the parameter</param>
    /// <returns>The current value as an object</returns>
    public object GetParameter(string name)
    {
      object rv = null;             // The return value to be delvered
      int result = 0;               // The result of the operation
      this.GetParameter_r(name, out rv, out result);
      return rv;
    }
    /// <summary>
    /// Sets the value of the specified parameter to the spoecified value
    /// </summary>
    /// <param name="name">Name of the parameter</param>
    /// <param name="val">New value to be set</param>
    public void SetParameter(string name, object val)
    {
      int result = 0;               // The result of the operation
      this.SetParameter_r(name, val, out result);
    }
    #endregion

  }
}
