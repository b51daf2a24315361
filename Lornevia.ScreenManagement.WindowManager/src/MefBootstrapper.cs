/*
 * Builds a MEF composition container from assemblies named relative to the working directory.
 * Callers can then register ready-made instances, compose attributed objects, and hand the
 * container to a service repository. The constructor must finish first, since every other method
 * uses the container it creates. The container is also exported so other parts can import it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ScreenManagement.WindowManager
{
    public class MefBootstrapper
    {
        /// <summary>
        /// Set once in the constructor and shared by every method below.
        /// </summary>
        private CompositionContainer _container;

        public MefBootstrapper(List<string> mefComponentList)
        {
            //Load MEF aggregate catalog
            var catalog = new AggregateCatalog();
            try
            {
                foreach (var component in mefComponentList)
                {
                    // Names are combined with the current working directory, not the executable's
                    // folder. Path.Combine returns an absolute name unchanged, so such an entry is
                    // loaded from wherever it points.
                    var pathPlug = Path.Combine(Directory.GetCurrentDirectory(), component);
                    var assembly = Assembly.LoadFile(pathPlug);
                    catalog.Catalogs.Add(new AssemblyCatalog(assembly));
                }
            }
            catch (Exception ex)
            {
                // Any load failure is logged and rethrown, so one bad entry aborts construction
                // and no container is created.
                MsgLog.LogDebugMessage("Error creating MEF Catalog! " + ex);
                throw;
            }

            // The container serves ExportFactory<T> imports (021's resolver services) itself.
            _container = new CompositionContainer(catalog);

            // The MEF Integrator component needs acess to the bootstraper in order to 
            // trigger the Recomposition of the MEF tree when new components (plug-ins) are added at run-time.
            AddExportedValue<CompositionContainer>("CompositionContainer", _container);
        }

        /// <summary>
        /// Register exported values
        /// </summary>
        public void AddExportedValue<T>(T exportedValue)
        {
            // The contract is taken from T, so the static type at the call site decides which
            // imports this value satisfies.
            AttributedModelServices.ComposeExportedValue(_container, exportedValue);
        }
        /// <summary>
        /// Register exported values
        /// </summary>
        public void AddExportedValue<T>(string contractName, T exportedValue)
        {
            // Registers under an explicit contract name; an import must ask for that exact name to
            // receive the value.
            AttributedModelServices.ComposeExportedValue(_container, contractName, exportedValue);
        }

        /// <summary>
        /// Assemble MEF parts
        /// </summary>
        public void AssembleComponents(object attributedPart)
        {
            try
            {
                // Failures are logged below and not rethrown, so callers receive no exception when
                // composition fails.
                _container.ComposeParts(attributedPart);
            }
            catch (ReflectionTypeLoadException glex)
            {
                MsgLog.LogDebugMessage("InitMEF, loader exceptions" + glex);
                // Each type that failed to load is reported separately, since the outer message
                // alone does not name them.
                foreach (var ex1 in glex.LoaderExceptions)
                {
                    MsgLog.LogExMessage("...exception =>", ex1);
                }
            }
            catch (ChangeRejectedException crex)
            {
                // ChangeRejectedException derives from CompositionException, so this handler has
                // to stay above the general composition handler to be reached.
                MsgLog.LogDebugMessage("InitMEF CheangeRejectedException" + crex);
                foreach (var err in crex.Errors)
                {
                    MsgLog.LogExMessage("...error =>", err.Exception);
                }
            }
            catch (CompositionException crex)
            {
                MsgLog.LogDebugMessage("InitMEF CompositionException" + crex);
                foreach (var err in crex.Errors)
                {
                    MsgLog.LogExMessage("...exception =>", err.Exception);
                }
            }
            catch (Exception exception)
            {
                MsgLog.LogExMessage("InitMEF, exception:", exception);
            }
        }

        /// <summary>
        /// Register services
        /// </summary>
        public void RegisterServices(IServiceProvider integrator)
        {
            // Integrators that do not implement IServiceRepository are skipped without any
            // message.
            var serviceRepository = integrator as IServiceRepository;
            if (serviceRepository == null)
                return;
            serviceRepository.Register(_container);
        }

    }
}
