/*
 * Registers services taken from the integrator with the MEF container, so later imports of those
 * interfaces can be satisfied. Each lookup is optional: a service the integrator does not return,
 * or that has the wrong type, is skipped without error. The workspace data model gates a second
 * group. That group holds services resolved from the model's repository and, when the model also
 * implements it, the process proxy manager.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.ScreenManagement.WindowManager
{
    public static class MefPartInitializer
    {
        /// <summary>
        /// Initialize Mef Parts 
        /// </summary>
        public static void InitializeParts(MefBootstrapper mefBootstrapper, IServiceProvider integrator)
        {
            // Export Integrator.
            mefBootstrapper.AddExportedValue(integrator);

            // The variable's interface type becomes the contract, so this is exported as
            // ISkinManager rather than as its concrete class. The integrator above likewise goes
            // out as IServiceProvider.
            var skinManager = integrator.GetService(typeof(ISkinManager)) as ISkinManager;
            if (skinManager != null)
                mefBootstrapper.AddExportedValue(skinManager);

            var languageManager = integrator.GetService(typeof(ILanguageManager)) as ILanguageManager;
            if (languageManager != null)
                mefBootstrapper.AddExportedValue(languageManager);

            var refractionManager = integrator.GetService(typeof(IRefractionManager)) as IRefractionManager;
            if (refractionManager != null)
                mefBootstrapper.AddExportedValue(refractionManager);


            var parameterServerDn = integrator.GetService(typeof (IParameterServerDN)) as IParameterServerDN;
            if (parameterServerDn != null)
                mefBootstrapper.AddExportedValue(parameterServerDn);

            var workspaceDataModel = integrator.GetService(typeof(IWorkspaceDataModel)) as IWorkspaceDataModel;
            if (workspaceDataModel != null)
            {
                mefBootstrapper.AddExportedValue(workspaceDataModel);
                // Repository lookups run only when the model exposes a repository. A null result
                // from Resolve skips just that one export.
                if (workspaceDataModel.ServiceRepository != null)
                {
                    var fanSubscriptionFactory = workspaceDataModel.ServiceRepository.Resolve<IFanSubscriptionFactory>();
                    if (fanSubscriptionFactory != null)
                        mefBootstrapper.AddExportedValue(fanSubscriptionFactory);
                    var pingInfoController = workspaceDataModel.ServiceRepository.Resolve<IPingInfoController>();
                    if (pingInfoController != null)
                        mefBootstrapper.AddExportedValue(pingInfoController);
                }

                // The same workspace data model object is exported again under
                // IProcessProxyManager when it implements that interface. Its position objects
                // adapter is exported only in that case and only when not null.
                var processProxyManager = workspaceDataModel as IProcessProxyManager;

                if (processProxyManager != null)
                {
                    mefBootstrapper.AddExportedValue(processProxyManager);

                    var positionObjectsAdapter = processProxyManager.PositionObjectsAdapter();
                    if (positionObjectsAdapter != null)
                    {
                        mefBootstrapper.AddExportedValue(positionObjectsAdapter);
                    }
                }
            }
        }
    }
}
