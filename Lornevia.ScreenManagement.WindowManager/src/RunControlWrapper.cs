/*
 * Wraps a pair of run-control interfaces so callers can drive a component through one set of
 * calls. When the component run control is present, it receives every call and the object run
 * control is ignored. The object run control is used only when the component one is null. With
 * both null, each call does nothing.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ScreenManagement.WindowManager
{
    internal class RunControlWrapper
    {
        private readonly IObjectRunControl _objectRunControl;
        private readonly IComponentRunControl _componentRunControl;

        /// <summary>
        /// Either argument may be null; which ones are set decides the interface every later call
        /// reaches.
        /// </summary>
        internal RunControlWrapper(IObjectRunControl orc,IComponentRunControl crc)
        {
            _objectRunControl = orc;
            _componentRunControl = crc;
        }

        /// <summary>
        /// LoadConfiguration
        /// </summary>
        internal void LoadConfiguration(object configuration)
        {
            // The component path casts the configuration to IHierarchicalParameterStg, so any
            // other object throws InvalidCastException there. The object path passes the
            // configuration through as is.
            if (_componentRunControl!=null)
                _componentRunControl.LoadConfiguration((IHierarchicalParameterStg)configuration);
            else
            if (_objectRunControl != null)
               _objectRunControl.LoadConfiguration(configuration);
        }

        /// <summary>
        /// AcquireServices
        /// </summary>
        internal void AcquireServices(IServiceProvider pUnkRunContext)
        {
            if (_componentRunControl != null)
                _componentRunControl.AcquireServices(pUnkRunContext);
            else
            if (_objectRunControl != null)
                _objectRunControl.AcquireServices(pUnkRunContext);
        }

        /// <summary>
        /// Start
        /// </summary>
        internal void Start()
        {
            if (_componentRunControl != null)
                _componentRunControl.Start();
            else
            if (_objectRunControl != null)
                _objectRunControl.Start();
        }

        /// <summary>
        /// Stop
        /// </summary>
        internal void Stop()
        {
            if (_componentRunControl != null)
                _componentRunControl.Stop();
            else
            if (_objectRunControl != null)
                _objectRunControl.Stop();
            
        }

        /// <summary>
        /// ReleaseServices
        /// </summary>
        internal void ReleaseServices()
        {
            if (_componentRunControl != null)
                _componentRunControl.ReleaseServices();
            else
            if (_objectRunControl != null)
                _objectRunControl.ReleaseServices();
        }

        /// <summary>
        /// Returns whichever control the other members would call, or null when both are null.
        /// </summary>
        internal object Control
        {
            get
            {
                if (_componentRunControl != null)
                    return _componentRunControl;
                else
                    return _objectRunControl;
            }
        }

        internal string Name
        {
            get
            {
                // For the component control, the IComponentInfo name wins when it implements both
                // info interfaces; for the object control, IObjectInfo wins. A component control
                // with neither interface falls through to the object control, and null is returned
                // if nothing matches.
                if (_componentRunControl != null)
                {
                    if (_componentRunControl is IComponentInfo)
                        return ((IComponentInfo)_componentRunControl).Name;
                    if (_componentRunControl is IObjectInfo)
                        return ((IObjectInfo)_componentRunControl).Name;
                }
                if (_objectRunControl != null)
                {
                    if (_objectRunControl is IObjectInfo)
                        return ((IObjectInfo)_objectRunControl).Name;
                    if (_objectRunControl is IComponentInfo)
                        return ((IComponentInfo)_objectRunControl).Name;
                }
                return null;
            }
        }
    }
}
