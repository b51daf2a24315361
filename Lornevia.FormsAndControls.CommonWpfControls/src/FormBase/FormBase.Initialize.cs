/*
 * Stores the service provider and the storage, and looks up the integrator, parameter-server and
 * help services. It then subscribes to the local screen-brightness parameter and finally hands the
 * provider to AcquireServices.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.FormsAndControls.CommonWpfControls.FormBase
{
    /// <summary>
    /// The IForm.Initialize half of FormBase: takes the services and the storage the form keeps
    /// its position and size in, and follows the screen brightness.
    /// </summary>
    public partial class FormBase
    {
        private ParameterProxySet formParameters;

        public void Initialize(IServiceProvider serviceProvider, IHierarchicalParameterStg storage, object[] otherObjects)
        {
            this.serviceProvider = serviceProvider;
            this.storage = storage;
            // The as casts leave a field null when the provider has no such service or returns
            // another type.
            integrator = serviceProvider.GetService(typeof(IComponentIntegrator)) as IComponentIntegrator;
            parameterServer = serviceProvider.GetService(typeof(IParameterServerDN)) as IParameterServerDN;
            helpManager = serviceProvider.GetService(typeof(IHelpMgr)) as IHelpMgr;

            formParameters = new ParameterProxySet(parameterServer);
            formParameters.Add(formBrightness.Initialize(ScreenBrightness.ParameterName));
            // The handler is attached before Subscribe, so it is already in place when the
            // subscription starts delivering values.
            formBrightness.ValueChangeEvent += formBrightness_ValueChangeEvent;
            formParameters.Subscribe("Local");

            // Runs last, after the service fields above are set.
            AcquireServices(serviceProvider, otherObjects);
        }
    }
}
