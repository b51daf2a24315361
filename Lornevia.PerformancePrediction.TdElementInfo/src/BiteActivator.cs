/*
 * COM-visible component that keeps the run context and configuration storage its host passes in,
 * and opens a view through ElementViewManager on request. AcquireServices and LoadConfiguration
 * should run before StartDebug, because StartDebug hands both references to the manager only when
 * it creates it. StartDebug builds the manager once and later just makes it visible again.
 * StopDebug, or setting the "ViewClosing" parameter, drops the manager so the next StartDebug
 * builds a fresh one.
 */
using System;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using DebugComponentLib = Lornevia.CommonAndInterfaces.Interop.DebugComponent;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.PerformancePrediction.TdElementInfo
{
  /// <summary>
  /// The Guid and ProgId set the COM identity; changing either changes how COM clients find and
  /// create this class.
  /// </summary>
  [Guid("D6AF0A78-210C-4ce2-B7F2-3E38266FC10D")]
  [ProgId("Lornevia.TdElementInfo.BiteActivator")]
  [ComVisible(true)]
  public class BiteActivator : IObjectRunControl, IObjectInfo, DebugComponentLib.IDebugComponent, IParameterProviderDN
  {
    #region Members
    /// <summary>
    /// Set by LoadConfiguration and cleared by ReleaseServices; it is null when the supplied object
    /// does not implement IStructuredParameterStorage2.
    /// </summary>
    IStructuredParameterStorage2 configStorage;
    /// <summary>
    /// Set by AcquireServices and cleared by ReleaseServices.
    /// </summary>
    IComponentIntegrator integrator;
    /// <summary>
    /// Created lazily by StartDebug; null means the next StartDebug must build and initialize a new
    /// manager.
    /// </summary>
    ElementViewManager elementViewManager;
    int infoID;
    string name = "BiteActivator";
    /// <summary>
    /// Only GetParameterCount_r delegates to this provider.
    /// </summary>
    ParameterProvider paramProv = new ParameterProvider();

    #endregion Members

    #region IObjectRunControl methods
    public BiteActivator()
    {
    }
    public void AcquireServices(object pUnkRunContext)
    {
      // The as-cast gives null rather than throwing when the context lacks IComponentIntegrator,
      // and that null later reaches the view manager.
      integrator = pUnkRunContext as IComponentIntegrator;
    }
    public void LoadConfiguration(object pUnkConfigManager)
    {
      configStorage = pUnkConfigManager as IStructuredParameterStorage2;
    }
    public void ReleaseServices()
    {
      // Only the service references are cleared; an existing elementViewManager keeps what it
      // received at initialization.
      configStorage = null;
      integrator   = null;
    }
    public void Start()
    {
    }
    public void Stop()
    {
    }
    #endregion IObjectRunControl methods

    #region IObjectInfo methods
    public string CLSID
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }
    public string Description
    {
      get { throw new Exception("The method or operation is not implemented."); }
      set { throw new Exception("The method or operation is not implemented."); }
    }
    public void EnumSubObjects(out object ppIUnkEnum)
    {
      ppIUnkEnum = null;
    }
    public int ID
    {
      get { return infoID; }
      set { infoID = value; }
    }
    public object MetaObject
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }
    public string Name
    {
      get { return name; }
      set {  }
    }
    public object Owner
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }
    public int SubObjectsCount
    {
      get { return 0; }
    }
    #endregion IObjectInfo methods

    #region IDebugComponent methods
    public void StartDebug()
    {
      if (elementViewManager == null)
      {
        elementViewManager = new ElementViewManager();
        // Passes integrator, configStorage, this component and null in that order; the first two
        // are null if StartDebug runs before AcquireServices and LoadConfiguration.
        elementViewManager.Initialize(new object[] {integrator, configStorage, this, null});
        // Activate(0) runs only on creation, so reopening an existing manager skips it.
        elementViewManager.Activate(0);
      }
      // This runs on every call, so a manager that already exists is shown again without being
      // re-initialized.
      elementViewManager.Visible = true;
    }
    public void StopDebug()
    {
      // Only the reference is dropped; no method is called on the manager here.
      elementViewManager = null;
    }
    #endregion IDebugComponent methods

    #region IParameterProviderDN
    public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void EnumParameters_r(out object enumerator, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void FindParameter_r(string parameterName, out object Parameter, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void GetErrorInformation(out string info)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void GetFirstParameter_r(out string parameterName, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void GetNextParameter_r(out string parameterName, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void GetParameterCount_r(out int count, out int result)
    {
      // Both count and result come straight from paramProv.
      paramProv.GetParameterCount_r(out count, out result);
    }

    public void GetParameter_r(string parameterName, out object parameterValue, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void SetParameter_r(string parameterName, object parameterValue, out int result)
    {
      // Only the exact, case-sensitive name "ViewClosing" is handled; any other name, null
      // included, leaves result at -5. For example, SetParameter_r("ViewClosing", x, out r)
      // ignores x, clears the manager and gives r = 0.
      result = -5;
      if ("ViewClosing" == parameterName)
      {
        elementViewManager = null;
        result = 0;
      }
    }

    public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
    {
      throw new Exception("The method or operation is not implemented.");
    }
    #endregion
  }
}
