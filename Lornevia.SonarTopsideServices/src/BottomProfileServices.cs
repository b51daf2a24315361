/*
 * Serves one client's bottom profile requests. Reads go directly to the bottom profile manager.
 * Subscriptions go through a callback handler bound to the client's callback channel. Both are
 * created on first use and cached under _myLock. OnServiceClosing terminates the handler and drops
 * both references, so a later call would create them again.
 */
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.Processing;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// The bottom profiles of the core's bottom profile manager for one client: its subscriptions
    /// go through the client's callback handler, which closes them when the client goes away.
    /// </summary>
    [IntranetServiceBehavior]
    public class BottomProfileServices : ServiceBase, IBottomProfileService
    {
        /// <summary>
        /// Guards both lazily created fields and their release in OnServiceClosing.
        /// </summary>
        private readonly object _myLock = new object();

        private IBottomProfileManager _bottomProfileManager;
        private BottomProfileServiceCallbackHandler _callback;

        public BottomProfileServices()
        {
            LogMessage("BottomProfileServices.CTOR", 0);
        }

        private IBottomProfileManager BottomProfileManager
        {
            get
            {
                lock (_myLock)
                {
                    if (null == _bottomProfileManager)
                    {
                        // Looked up on first use and cached until OnServiceClosing clears it.
                        _bottomProfileManager = LocateService<IBottomProfileManager>();
                    }
                    return _bottomProfileManager;
                }
            }
        }

        /// <summary>
        /// Created on the client's first subscription call, on its callback channel.
        /// </summary>
        private BottomProfileServiceCallbackHandler CallbackHandler
        {
            get
            {
                lock (_myLock)
                {
                    if (_callback == null)
                    {
                        // Reading BottomProfileManager here takes _myLock again on the same
                        // thread, which the C# lock statement allows.
                        _callback = new BottomProfileServiceCallbackHandler(GetWcfChannel<IBottomProfileServiceClient>())
                        {
                            BottomProfileManager = BottomProfileManager
                        };
                    }
                    return _callback;
                }
            }
        }

        protected override void OnServiceClosing()
        {
            LogMessage("BottomProfileServices.OnServiceClosing", 0);
            lock (_myLock)
            {
                if (_callback != null)
                {
                    // Terminated under the lock so that no caller can get a handler in the middle
                    // of being torn down.
                    _callback.Terminate();
                    _callback = null;
                }
                _bottomProfileManager = null;
            }
        }

        #region IBottomProfileService Members

        public int SubscribeBottomProfile(string fanName)
        {
            return CallbackHandler.SubscribeBottomProfile(fanName);
        }

        public void CloseBottomProfileSubscription(string fanName, int cookie)
        {
            // On a client without a handler yet, this creates the handler before forwarding the
            // close.
            CallbackHandler.CloseBottomProfileSubscription(fanName, cookie);
        }

        public string[] GetAvailableProfiles()
        {
            // Needs no callback channel, so it bypasses the handler.
            return BottomProfileManager.GetAvailableProfiles();
        }

        public void SubscribeAvailableProfiles()
        {
            CallbackHandler.SubscribeAvailableProfiles();
        }

        public void UnsubscribeAvailableProfiles()
        {
            CallbackHandler.UnsubscribeAvailableProfiles();
        }

        #endregion
    }
}
