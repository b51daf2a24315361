using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ComponentManagement.ComponentManager
{
    // IMPLEMENTATION NOTE: This class is a workaround for the fact that we cannot perform dynamic casting from dynamically cast system type interfaces
    // to custom defined global interface types. However, we can use this class to construct an object features the correct casting abilities and also
    // defining the behavior that we need in our framework. This class aims to provide a common set of "Tailored methods" for the types of objects that we
    // instantiate, this way we optimize and simplify the exception handling, and other manipulations that we have to do when communicating with components.
    // We do in fact match the runtime type of the received interface with our custom type IOBjectRunControl, but since the received object may be of many 
    // different types, we cannot easilly guarantee that we dont reinample the Com "Interface is not supported" Exception, this  class hopefully will guarantee
    // that we dont get that exception since we are controlling the dynamic casting and providing the methods required by our systems run control interfaces
    // in a consistant manner.
    class RunControlWrapper
    {
        IObjectRunControl orc;
        IComponentRunControl crc;

        /// <summary>
        /// Either reference may end up null; when the object implements both interfaces, every
        /// method below uses crc only.
        /// </summary>
        internal RunControlWrapper(object o)
        {
            // "as" yields null instead of throwing when the object lacks the interface, so an
            // unsupported object simply gets no calls.
            orc = o as IObjectRunControl;
            crc = o as IComponentRunControl;
        }

        /// <summary>
        /// Returns false on any exception rather than letting it escape, so one failing component
        /// cannot abort the launch of the others.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            try {
            // Only IComponentRunControl reports success; the IObjectRunControl call returns
            // nothing, so reaching the end counts as success.
            if (crc != null)
                return crc.AcquireServices(integrator);
            else if (orc != null)
                orc.AcquireServices(integrator);
            
            // An object implementing neither interface is treated as succeeding.
            return true;
            }
            catch(COMException c)
            {
                // COM, not-implemented and cast failures go only to Trace; other exceptions reach
                // the component log as warnings.
                Trace.WriteLine(c.Message);
                return false;
            }
            catch (System.NotImplementedException n)
            {
                Trace.WriteLine(n.Message);
                return false;
            }
            catch (System.InvalidCastException i)
            {
                Trace.WriteLine(i.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(e.ToString(), MessageType.Warning);
                return false;
            }
        }

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            try
            {
                if (crc != null)
                    return crc.LoadConfiguration(stg);
                else if (orc != null)
                    orc.LoadConfiguration(stg.RawSTG);

                return true;
            }
            catch (COMException c)
            {
                Trace.WriteLine(c.Message);
                return false;
            }
            catch (System.NotImplementedException n)
            {
                Trace.WriteLine(n.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(e.ToString(), MessageType.Warning);
                return false;
            }
        }

        public bool ReleaseServices()
        {
            try
            {
                if (crc != null)
                    return crc.ReleaseServices();
                else if (orc != null)
                    orc.ReleaseServices();

                return true;
            }
            catch (COMException c)
            {
                Trace.WriteLine(c.Message);
                return false;
            }
            catch (System.NotImplementedException n)
            {
                Trace.WriteLine(n.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(e.ToString(), MessageType.Warning);
                return false;
            }
        }

        public bool Start()
        {
            try
            {
                if (crc != null)
                    return crc.Start();
                else if (orc != null)
                    orc.Start();

                return true;
            }
            catch (COMException c)
            {
                Trace.WriteLine(c.Message);
                return false;
            }
            catch (System.NotImplementedException n)
            {
                Trace.WriteLine(n.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(e.ToString(), MessageType.Warning);
                return false;
            }
        }

        public bool Stop()
        {
            try
            {
                if (crc != null)
                    return crc.Stop();
                else if (orc != null)
                    orc.Stop();

                return true;
            }
            catch (COMException c)
            {
                Trace.WriteLine(c.Message);
                return false;
            }
            catch (System.NotImplementedException n)
            {
                Trace.WriteLine(n.Message);
                return false;
            }
            catch (Exception e)
            {
                MessageLogger.LogMessage(e.ToString(), MessageType.Warning);
                return false;
            }
        }
    }
}
