/*
 * Keeps one shared registry of command target clients keyed by URL and routes subscribe,
 * unsubscribe and set requests to the matching client. A client is created on the first
 * subscription for a URL by acquiring the target from a repository that is located on first use.
 * Each new subscriber then gets the current value pushed asynchronously. Lookups and list changes
 * happen under one lock, while calls into a found client happen after the lock is released.
 * Clients are never removed from the list; Terminate unhooks each of them.
 */
using System.Linq;
using System.Collections.Generic;
using Lornevia.WcfUtilities.Server;

using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;

namespace Lornevia.SonarTopsideServices.CommandTarget
{
    internal class CommandTargetFrontEnd : ServiceHelperBase
    {
        private CommandTargetFrontEnd()
        {
            LogMessage("CommandTargetFrontEnd.CTOR");
        }

        /// <summary>
        /// Created on first access, then returned to every later caller.
        /// </summary>
        internal static CommandTargetFrontEnd Instance
        {
            get
            {
                if (_singleton != null)
                    return _singleton;
                _singleton = new CommandTargetFrontEnd();
                return _singleton;
            }
        }

        /// <summary>
        /// Returns false only when no client exists and none can be created, because the repository
        /// can't be located or has no target for the URL. An existing client is reused and receives
        /// the callback.
        /// </summary>
        internal bool AddSubscriber(string commandTargetUrl, ICommandTargetServiceCallback callback)
        {
            var commandTargetClient = FindCommandTargetClient(commandTargetUrl);
            if (commandTargetClient != null)
            {
                commandTargetClient.AddSubscriber(callback);
                commandTargetClient.QueueAsyncUpdateOfSubscriber(callback);
                return true;
            }

            // The lookup and the add are separate lock scopes, so the add repeats the lookup and
            // keeps a client that another subscriber added in between.
            var newCommandTargetClient = CreateNewCommandTargetClient(commandTargetUrl);
            if (newCommandTargetClient == null)
                return false;

            ICommandTargetClient targetClient;
            lock (_gate)
            {
                targetClient = _commandTargetClients.SingleOrDefault(ci => ci.Url == commandTargetUrl);
                if (targetClient == null)
                {
                    _commandTargetClients.Add(newCommandTargetClient);
                    targetClient = newCommandTargetClient;
                }
            }

            // When another thread registered a client for this URL first, the spare client is
            // terminated so its event handlers are released. The subscriber then joins the
            // registered client.
            if (targetClient != newCommandTargetClient)
                newCommandTargetClient.Terminate();

            targetClient.AddSubscriber(callback);
            targetClient.QueueAsyncUpdateOfSubscriber(callback);

            return true;
        }

        /// <summary>
        /// Returns false only when no client exists for the URL. A true result doesn't show whether
        /// the callback had been subscribed.
        /// </summary>
        internal bool RemoveSubscriber(string commandTargetUrl, ICommandTargetServiceCallback callback)
        {
            var commandTargetClient = FindCommandTargetClient(commandTargetUrl);
            if (commandTargetClient == null)
                return false;
            commandTargetClient.RemoveSubscriber(callback);
            return true;
        }

        /// <summary>
        /// Removes the callback from every client while holding the gate lock, unlike the
        /// single-URL methods, which call the client after releasing it.
        /// </summary>
        internal void CloseSubscriptionsForSubscriber(ICommandTargetServiceCallback subscriber)
        {
            lock (_gate)
            {
                foreach (var client in _commandTargetClients)
                {
                    client.RemoveSubscriber(subscriber);
                }
            }
        }

        /// <summary>
        /// Writes reach only targets that already have a client, meaning at least one earlier
        /// subscription for that URL. Otherwise the call is logged and returns false.
        /// </summary>
        internal bool SetItemValue(string commandTargetUrl, object value)
        {
            var commandTargetClient = FindCommandTargetClient(commandTargetUrl);
            if (commandTargetClient == null)
            {
                LogMessage(@"CommandTargetFrontEnd.SetItemValue - item not found:" + commandTargetUrl);
                return false;
            }
            
            commandTargetClient.SetValue(value);
            return true;
        }

        internal bool SetItemAttribute(string commandTargetUrl, string attributeName, object value)
        {
            var commandTargetClient = FindCommandTargetClient(commandTargetUrl);
            if (commandTargetClient == null)
            {
                LogMessage(@"CommandTargetFrontEnd.SetItemAttribute - item not found:" + commandTargetUrl);
                return false;
            }

            commandTargetClient.SetAttribute(attributeName,value);
            return true;
        }

        internal void Terminate()
        {
            lock (_gate)
            {
                foreach (var client in _commandTargetClients)
                {
                    client.Terminate();
                }
            }
        }

        /// <summary>
        /// Returns null without logging when the repository can't be located. It logs before
        /// returning null when the repository has no target for the URL.
        /// </summary>
        private CommandTargetClient CreateNewCommandTargetClient(string commandTargetUrl)
        {
            var repository = Repository;
            if (repository == null)
                return null;

            var commandTarget = repository.AcquireCommandTarget(commandTargetUrl, "CommandTargetFrontEnd");
            if (commandTarget == null)
            {
                LogMessage(@"CommandTargetFrontEnd.CreateNewCommandTargetClient - item not found:" + commandTargetUrl);
                return null;
            }

            var commandTargetClient = new CommandTargetClient();
            commandTargetClient.Initialize(commandTargetUrl, commandTarget);
            return commandTargetClient;
        }

        /// <summary>
        /// SingleOrDefault throws if two clients share a URL. AddSubscriber's second lookup inside
        /// the lock is what keeps URLs unique.
        /// </summary>
        private ICommandTargetClient FindCommandTargetClient(string commandTargetUrl)
        {
            lock (_gate)
            {
                return _commandTargetClients.SingleOrDefault(ci => ci.Url == commandTargetUrl);
            }
        }

        /// <summary>
        /// A null lookup result isn't cached, so the next access tries to locate the repository
        /// again.
        /// </summary>
        private ICommandTargetRepository Repository
        {
            get { return _repository ?? (_repository = LocateService<ICommandTargetRepository>()); }
        }

        private static CommandTargetFrontEnd _singleton;
        private readonly List<ICommandTargetClient> _commandTargetClients = new List<ICommandTargetClient>();
        private readonly object _gate = new object();
        private ICommandTargetRepository _repository;
    }
}
