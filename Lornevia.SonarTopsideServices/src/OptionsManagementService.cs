using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.OptionsManagement;
using Lornevia.WcfUtilities;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;
using IOptionProvider = Lornevia.CommonAndInterfaces.TopsideApiInterfaces.IOptionProvider;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// Gives service clients access to the option state and product information of the options manager.
    /// Note: The service is by default created on the first client request and goes on until all clients have unbound themselves. 
    /// The WCF host is responsible for holding the service alive.
    /// </summary>
    [IntranetServiceBehavior]
    public class OptionsManagementService : ServiceBase, IOptionsManagementService, IOptionProvider
    {
        private IOptionsManager2 _optionsManager;
        private IOptionProviderServiceCallback _oPsCallback;

        public OptionsManagementService()
        {
            LogMessage("OptionsManagementService.CTOR", 0);
            // The manager is located once here. If lookup returns null, every member below throws
            // on use.
            _optionsManager = LocateService<IOptionsManager2>();
        }

        /// <summary>
        /// When service is terminated, there is a call to this method.
        /// </summary>
        protected override void OnServiceClosing()
        {
            LogMessage("OptionsManagementService.OnServiceClosing", 0);

            //Check if we have a registered service, unregister!
            if (_oPsCallback != null && _optionsManager != null)
            {
                _optionsManager.UnRegisterOptionProvider(this);
            }

            // Release references so that the garbage collector can do its job.
            _optionsManager = null;
            _oPsCallback = null;
        }

        #region IOptionsManagementService Members

        public bool RequestOptionState(string optionId)
        {
            // No null check, so this depends on the lookup in the constructor having succeeded.
            return _optionsManager.RequestOptionState(optionId);
        }

        public string ProductName
        {
            get { return _optionsManager.ProductName; }
        }

        public string ProductGroupId
        {
            get { return _optionsManager.ProductGroupId; }
        }

        public string MarketSegment
        {
            get { return _optionsManager.MarketSegment; }
        }

        #endregion

        #region IOptionProvider Members

        /// <summary>
        /// Passes the options manager's call on to the client.
        /// </summary>
        public void VerifyOptionState()
        {
            RunMethod(() => _oPsCallback.VerifyOptionState(), "VerifyOptionState failed: ");
        }

        #endregion
    }
}
