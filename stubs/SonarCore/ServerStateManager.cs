// Stand-in for the native sonar core's server state manager (a host): the core saves its whole set-up
// as named server states and activates them again. This stand-in keeps the names of the states saved
// and which one is active; the set-up itself stays the core's.
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// Named server states: a saved state can be activated, and its subscribers are told.
    /// </summary>
    public class ServerStateManager : CoreComponent, IServerStateManager
    {
        private readonly List<string> states = new List<string>();
        private readonly List<IServerStateManagerServiceClient> subscribers = new List<IServerStateManagerServiceClient>();
        private string activeState = string.Empty;

        /// <summary>
        /// Only a saved state can be activated.
        /// </summary>
        public bool ActivateServerState(string stateName)
        {
            lock (states)
            {
                if (!states.Contains(stateName))
                {
                    return false;
                }
                activeState = stateName;
            }
            foreach (IServerStateManagerServiceClient subscriber in Clients(subscribers))
            {
                subscriber.NotifyServerStateUpdated(stateName);
            }
            return true;
        }

        /// <summary>
        /// The current state is saved under the name, which becomes the active state.
        /// </summary>
        public bool SaveCurrentServerStateAs(string stateName)
        {
            lock (states)
            {
                if (!states.Contains(stateName))
                {
                    states.Add(stateName);
                }
                activeState = stateName;
            }
            return true;
        }

        /// <summary>
        /// The name of the active state.
        /// </summary>
        public string GetServerState()
        {
            lock (states)
            {
                return activeState;
            }
        }

        public bool SubscribeServerStateChanges(IServerStateManagerServiceClient theSubscriber)
        {
            return Subscribe(subscribers, theSubscriber);
        }

        public bool UnsubscribeServerStateChanges(IServerStateManagerServiceClient theSubscriber)
        {
            return Unsubscribe(subscribers, theSubscriber);
        }
    }
}
