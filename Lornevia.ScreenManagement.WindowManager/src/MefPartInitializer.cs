using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.ScreenManagement.WindowManager
{
    /// <summary>
    /// Pushes shared services from the integrator into the MEF container so plug-ins can import
    /// them.
    /// </summary>
    public static class MefPartInitializer
    {
        /// <summary>
        /// Initialize Mef Parts 
        /// </summary>
        public static void InitializeParts(MefBootstrapper mefBootstrapper, IServiceProvider integrator)
        {
            // Export Integrator.
            mefBootstrapper.AddExportedValue(integrator);

            // Each service is exported only when present; a missing one leaves imports of it
            // unsatisfied rather than exporting null.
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

            var wd = integrator.GetService(typeof(IWorkspaceDataModel)) as IWorkspaceDataModel;
            if (wd != null)
            {
                mefBootstrapper.AddExportedValue(wd);
                // The subscription factory and ping controller come from the workspace model's own
                // repository, so they are exported only when that model exists.
                if (wd.ServiceRepository != null)
                {
                    var fsf = wd.ServiceRepository.Resolve<IFanSubscriptionFactory>();
                    if (fsf != null)
                        mefBootstrapper.AddExportedValue(fsf);
                    var pic = wd.ServiceRepository.Resolve<IPingInfoController>();
                    if (pic != null)
                        mefBootstrapper.AddExportedValue(pic);
                }

                // The workspace model may also act as the process proxy manager; only then are it
                // and its position objects adapter exported.
                var plmg = wd as IProcessProxyManager;

                if (plmg != null)
                {
                    mefBootstrapper.AddExportedValue(plmg);

                    var pao = plmg.PositionObjectsAdapter();
                    if (pao != null)
                    {
                        mefBootstrapper.AddExportedValue(pao);
                    }
                }
            }
        }
    }
}
