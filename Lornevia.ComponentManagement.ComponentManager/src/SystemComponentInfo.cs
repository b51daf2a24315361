/*
 * Holds the launch settings for one named component, read from a parameter storage node.
 * CreateInstance builds the component either as a COM object from a CLSID or from a type in an
 * assembly file, and keeps it in RunningInstance. The lifecycle methods then use
 * RunControlWrapper, timing each call through ComponentManager.StartTimer and LogElapsedTime.
 * Every one of them returns false until CreateInstance has succeeded. QueryInterface, LoadState
 * and SaveState reach the running instance directly. Asynchronous startup completes through the
 * callback interface this class implements.
 */
using System;
using System.Globalization;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.IO;
using System.Runtime;

namespace Lornevia.ComponentManagement.ComponentManager
{ 
    /// <summary>
    /// The class implements the completion callback so StartAsync can pass itself to the component
    /// and later receive NotifyComponentStartupFinished.
    /// </summary>
    class SystemComponentInfo : IAsyncComponentStartupCompletionCallback
    {
        /// <summary>
        /// Set by StartAsync and cleared after the first completion notification.
        /// </summary>
        Action<SystemComponentInfo, bool> _startCompletedCallback;

        /// <summary>
        /// When the storage has no child named name, every property except Name keeps its default,
        /// for example StartOrder 0 and CLSID null. NavigateUp runs only when NavigateDown
        /// succeeded, which returns the caller's storage to its parent node.
        /// </summary>
        internal SystemComponentInfo(string name, IHierarchicalParameterStg stg)
        {
            Name = name;
            if(stg.NavigateDown(Name))
            {
                StartOrder = stg.GetValue("StartOrder", 10000);
                CLSID = stg.GetValue("CLSID", "");

                string fullname = stg.GetValue("Type", "");
                if(string.IsNullOrEmpty(fullname) == false)
                {
                    // For example, "Comp.dll;Ns.Cls" gives ModuleName "Comp.dll" and TypeName
                    // "Ns.Cls". "C:\x\Comp.dll;Ns.Cls" also splits at ':' into three parts, so it
                    // is ignored and the Assembly and Class values are used instead.
                    string[] asm_class = fullname.Split(';', ':');
                    if (asm_class.Length == 2)
                    {
                        ModuleName = asm_class[0];
                        TypeName = asm_class[1];
                    }
                }

                // Each fallback applies on its own, so Type can supply one part while Assembly or
                // Class supplies the other.
                if (string.IsNullOrEmpty(ModuleName))
                {
                    ModuleName = stg.GetValue("Assembly", "");
                }
                if (string.IsNullOrEmpty(TypeName))
                {
                    TypeName = stg.GetValue("Class", "");
                }

                stg.NavigateUp();
            }
        }

        /// <summary>
        /// A CLSID alone is enough; without one, both the module and the type name are needed.
        /// CreateInstance uses the same precedence.
        /// </summary>
        internal bool IsLaunchInfoValid
        {
            get
            {
                if (string.IsNullOrEmpty(CLSID) == false) return true;

                return (string.IsNullOrEmpty(ModuleName) == false &&
                    string.IsNullOrEmpty(TypeName) == false);
            }
        }

        internal string Name { get; set; }

        internal long StartOrder { get; set; }

        internal string CLSID { get; set; } 

        /// <summary>
        /// Stays null when creation fails, and every lifecycle method checks it before acting.
        /// </summary>
        internal object RunningInstance { get; set; }

        internal string ModuleName { get; set; }

        internal string TypeName { get; set; }

        private bool UnmanagedComponentInfoValid
        {
            get { return string.IsNullOrEmpty(CLSID) == false; }
        }

        private bool ManagedComponentInfoValid
        {
            get { return string.IsNullOrEmpty(ModuleName) == false && string.IsNullOrEmpty(TypeName) == false; }
        }

        private bool ComponentIsOk
        {
            get { return RunningInstance != null; }
        }

        public bool RequiresAsyncStartup
        {
            get
            {
                return RunningInstance is IAsyncComponentStartup;
            }
        }

        /// <summary>
        /// Set only by NotifyComponentStartupFinished.
        /// </summary>
        public bool AsyncStartupFinished { get; private set; }

        /// <summary>
        /// Tries the CLSID first; binFolder is used only on the assembly path. It returns null on
        /// failure, and the elapsed time is logged only on success.
        /// </summary>
        internal object CreateInstance(string binFolder)
        {
            ComponentManager.StartTimer();
            if (UnmanagedComponentInfoValid)
            {
                CreateUnmanagedComponent();
            }
            else if (ManagedComponentInfoValid)
            {
                CreateManagedComponent(binFolder);
            }
            else
            {
                MessageLogger.LogMessage("Didn't find proper component launch information for " + Name, MessageType.Debug);
            }
            if (ComponentIsOk == false)
            {
                MessageLogger.LogMessage("Failed to create instance - " + Name, MessageType.Debug);
                return null;
            }

            ComponentInfoWrapper info = new ComponentInfoWrapper(RunningInstance);
            info.Name = Name;
            ComponentManager.LogElapsedTime("Startup timing info ==> \"CreateInstance\" took {0} ms for " + Name);
            return RunningInstance;
        }

        internal bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            if (ComponentIsOk == false) return false;

            return ExecuteMethod("LoadConfiguration", () =>
            {
                RunControlWrapper wrapper = new RunControlWrapper(RunningInstance);
                return wrapper.LoadConfiguration(stg.Clone(Name));
            });
        }

        internal bool AcquireServices(IServiceProvider integrator)
        {
            if (ComponentIsOk == false) return false;

            return ExecuteMethod("AcquireServices", () =>
                           {
                             RunControlWrapper wrapper = new RunControlWrapper(RunningInstance);
                             return wrapper.AcquireServices(integrator);
                           }
                        );
        }

        internal bool Start()
        {
            if (ComponentIsOk == false) return false;

            return ExecuteMethod("Start", 
                                 () => {
                                     RunControlWrapper wrapper = new RunControlWrapper(RunningInstance);
                                     return wrapper.Start();
                                       }
                                 ); 
        }

        /// <summary>
        /// Returns false without calling anything when the instance is not IAsyncComponentStartup.
        /// The callback is stored before StartAsync is called, so a notification raised during that
        /// call still finds it. The timing covers only the start request, not the whole startup.
        /// </summary>
        internal bool StartAsync(Action<SystemComponentInfo, bool> startCompletedCallback)
        {
            if(ComponentIsOk == false) return false;

            IAsyncComponentStartup iasync = RunningInstance as IAsyncComponentStartup;
            if (iasync == null) return false;

            _startCompletedCallback = startCompletedCallback;

            return ExecuteMethod("Start",
                                 () =>
                                 {
                                     return iasync.StartAsync(this);
                                 }
                            );
        }

        internal bool Stop()
        {
            if (ComponentIsOk == false) return false;

            return ExecuteMethod("Stop", 
                                 () =>    {
                                             RunControlWrapper wrapper = new RunControlWrapper(RunningInstance);
                                             return wrapper.Stop();
                                          }
                                 );
        }

          internal bool ReleaseServices()
        {
              if (ComponentIsOk == false)
                  return false;

              return ExecuteMethod("ReleaseServices", () =>
              {
                  RunControlWrapper wrapper = new RunControlWrapper(RunningInstance);
                  return wrapper.ReleaseServices();
              }
                        );
        }

        delegate bool Execute();
        /// <summary>
        /// Wraps each lifecycle call with timing and logs a failure at Debug level. The result of
        /// exec is passed back unchanged.
        /// </summary>
        private bool ExecuteMethod(string methodName, Execute exec)
        {
            ComponentManager.StartTimer();
            bool rc = exec();
            ComponentManager.LogElapsedTime("Method timing info ==> \"" + methodName + "\" took {0} ms for " + Name);
            if (rc == false)
            {
                MessageLogger.LogMessage(methodName + " failed for " + Name, MessageType.Debug);
            }

            return rc;
         }

        /// <summary>
        /// For a COM object, it queries the raw IUnknown for serviceId. For a managed object, it
        /// returns the instance itself when any interface it implements has that GUID. Any
        /// exception yields false with service set to null.
        /// </summary>
        internal bool QueryInterface(ref Guid serviceId, out object service)
        {
            try
            {
                service = null;
                if (RunningInstance == null)
                {
                    return false;
                }

                Type t = RunningInstance.GetType();
                if (t.IsCOMObject == true)
                {
                    IntPtr pIUnknown, pIService;
                    pIUnknown = Marshal.GetIUnknownForObject(RunningInstance);
                    Marshal.QueryInterface(pIUnknown, ref serviceId, out pIService);
                    // A zero pointer means the interface is not supported. Both raw pointers are
                    // released after wrapping, so this method leaves no reference counts held.
                    if (pIService != IntPtr.Zero)
                    {
                        service = Marshal.GetTypedObjectForIUnknown(pIService, typeof(object));
                        Marshal.Release(pIService);
                        Marshal.Release(pIUnknown);
                        return true;
                    }
                    Marshal.Release(pIUnknown);
                    return false;
                }

                //We are dealing with a managed component
                Type[] interfaces = t.GetInterfaces();
                foreach (Type it in interfaces)
                {
                    if (it.GUID == serviceId)
                    {
                        service = RunningInstance;
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                service = null;
                return false;
            }
        }

        /// <summary>
        /// Declared internal and not as an override, so it is reached only through a
        /// SystemComponentInfo reference, not through object. StartOrder is formatted with the
        /// invariant culture.
        /// </summary>
        internal string ToString() 
        {
            return "SystemComponentInfo - Name:" + Name
                + " CLSID:" + CLSID
                + " StartOrder:" + StartOrder.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The flag is set before the callback runs, so the callback sees AsyncStartupFinished as
        /// true. The callback is cleared afterwards, so a repeated notification does not invoke it
        /// again.
        /// </summary>
        public void NotifyComponentStartupFinished(bool startedOk)
        {
            AsyncStartupFinished = true;

            Action<SystemComponentInfo, bool> callback = _startCompletedCallback;
            if(callback != null)
            {
                callback(this, startedOk);
            }

            _startCompletedCallback = null;
        }

        /// <summary>
        /// IPersistStateDN is preferred and reports its result as an HRESULT; anything but S_OK
        /// reaches the final return false. With neither interface, including a null
        /// RunningInstance, there is nothing to load and the result is true. Elapsed time is logged
        /// only after a call that does not throw.
        /// </summary>
        internal bool LoadState(object compState, int persistStateFlag, object clientsEnumerator)
        {
            string method = "LoadState";
            ComponentManager.StartTimer();
            IPersistStateDN persistStateDN = RunningInstance as IPersistStateDN;
            if (persistStateDN != null)
            {
                int hr = 0;

                try
                {
                    persistStateDN.LoadState_r(compState, persistStateFlag, clientsEnumerator, out hr);
                    ComponentManager.LogElapsedTime("Method timing info ==> \"" + method + "\" took {0} ms for " + Name);
                    if (hr == (int)HRESULT.S_OK)
                        return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                IPersistState persistState = RunningInstance as IPersistState;
                if (persistState != null)
                {
                    // Only a flag equal to PersistStatePermanent maps to true; every other value
                    // maps to false.
                    bool permanently = (persistStateFlag == (int)PersistStateFlag.PersistStatePermanent);
                    try
                    {
                        persistState.LoadState(compState, permanently, clientsEnumerator);
                        ComponentManager.LogElapsedTime("Method timing info ==> \"" + method + "\" took {0} ms for " + Name);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same rules as LoadState without timing: IPersistStateDN needs S_OK,
        /// IPersistState succeeds unless it throws, and an instance with neither interface returns
        /// true.
        /// </summary>
        internal bool SaveState(object compState, int persistStateFlag, object clientsEnum)
        {
            IPersistStateDN persistStateDN = RunningInstance as IPersistStateDN;
            if (persistStateDN != null)
            {
            int hr = 0;
            try
            {
                persistStateDN.SaveState_r(compState, persistStateFlag, clientsEnum, out hr);
                if (hr == (int)HRESULT.S_OK)
                    return true;
            }
            catch (Exception)
            {
                return false;
                    }
                }
                else
                {
                    IPersistState persistState = RunningInstance as IPersistState;
                    if (persistState != null)
                    {
                        bool permanently = (persistStateFlag == (int)PersistStateFlag.PersistStatePermanent);
                        try
                        {
                            persistState.SaveState(compState, permanently, clientsEnum);
                            return true;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                    else
                        return true;
        }

            return false;
        }

        /// <summary>
        /// Failures are written to MsgLog directly instead of through MessageLogger, so they are
        /// never queued. RunningInstance stays null on any exception.
        /// </summary>
        private void CreateManagedComponent(string binFolder)
        {
            try
        {
                CheckModuleName(binFolder);

            // Loads the assembly from the path, creates the type through its constructor, and
            // unwraps the returned handle to get the object.
            ObjectHandle h = Activator.CreateInstanceFrom(ModuleName, TypeName);
            RunningInstance = h.Unwrap();
        }
        catch (FileNotFoundException fnfe)
        {
            MsgLog.LogDebugMessage("Activator.CreateInstanceFrom failed : Module " + ModuleName + " not found => " + fnfe.ToString());
        }
        catch (TypeLoadException tle)
        {
            MsgLog.LogDebugMessage("Activator.CreateInstanceFrom : Type " + TypeName + " not found => " + tle.ToString());
        }
        catch (Exception exep)
        {
            MsgLog.LogDebugMessage("Activator.CreateInstanceFrom : " + exep.ToString());
        }
        }

        private void CreateUnmanagedComponent()
        {
            // A malformed CLSID string throws here, outside any try block, so the exception leaves
            // CreateInstance.
            Guid clsidGuid = new Guid(CLSID);
            if (clsidGuid == Guid.Empty)
            {
                MessageLogger.LogMessage("Failed to obtain guid from CLSID string - " + Name, MessageType.Debug);
                return;
            }
            Type type = Type.GetTypeFromCLSID(clsidGuid);
            if (type == null)
            {
                MessageLogger.LogMessage("Failed to obtain type from CLSID string - " + Name, MessageType.Debug);
                return;
            }

            try
            {
                RunningInstance = Activator.CreateInstance(type);
            }
            catch (TypeLoadException tle)
            {
                MessageLogger.LogMessage("TypeLoadException - " + tle, MessageType.Warning);
            }
            catch (COMException com)
            {
                MessageLogger.LogMessage("COMException - " + com, MessageType.Warning);
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage("Exception - " + e, MessageType.Warning);
            }
        }

        /// <summary>
        /// A rooted path is kept as it is. A relative one is joined with '/', so binFolder
        /// "C:\app\bin" and "Comp.dll" give "C:\app\bin/Comp.dll". An empty name stays empty.
        /// </summary>
        private void CheckModuleName(string binFolder)
        {
            if (Path.IsPathRooted(ModuleName) == true)
            {
                return;
            }

            if (string.IsNullOrEmpty(ModuleName) == false)
            {
                //Not Absolute
                ModuleName = binFolder + @"/" + ModuleName;
            }
        }
    }
}
