/*
 * Wraps one command target for remote subscribers. Initialize stores the target's URL and hooks
 * its value and attribute events, and Terminate unhooks them. Each event is sent to a snapshot of
 * the subscriber list taken under the gate lock, so callbacks run outside the lock while
 * subscribers are added or removed. A subscriber whose callback throws is logged and dropped.
 * Members that read or forward to the target expect Initialize to have received a non-null target
 * and Terminate not to have run yet.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lornevia.WcfUtilities;
using Lornevia.WcfUtilities.Server;

using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;

namespace Lornevia.SonarTopsideServices.CommandTarget
{
    internal class CommandTargetClient : ServiceHelperBase, ICommandTargetClient
    {
        /// <summary>
        /// Call this before any other member. With a null target only the URL is stored and no
        /// events are hooked.
        /// </summary>
        public void Initialize(string url, ICommandTarget target)
        {
            _url = url;
            _commandTarget = target;

            if (_commandTarget == null)
                return;

            _commandTarget.ValueChanged += OnValueChanged;
            _commandTarget.AttributeChanged += OnAttributeChanged;
        }

        /// <summary>
        /// Unhooks the two handlers Initialize attached, so the target stops calling into this
        /// client. A second call returns early because the target has been cleared.
        /// </summary>
        public void Terminate()
        {
            if (_commandTarget == null)
                return;

            _commandTarget.ValueChanged -= OnValueChanged;
            _commandTarget.AttributeChanged -= OnAttributeChanged;
            _commandTarget = null;
        }

        public string Url { get { return _url; } }
        public string Name { get { return _commandTarget.Name; } }

        public void SetValue(object value)
        {
            _commandTarget.SetValue(value);
        }

        public void SetAttribute(string attribute, object value)
        {
            _commandTarget.SetAttribute(attribute, value);
        }

        /// <summary>
        /// The list permits duplicates, so adding the same callback twice makes it notified twice
        /// per change. The result is true in every case.
        /// </summary>
        public bool AddSubscriber(ICommandTargetServiceCallback subscriber)
        {
            lock (_gate)
            {
                _subscribers.Add(subscriber);
            }
            return true;
        }

        public bool RemoveSubscriber(ICommandTargetServiceCallback subscriber)
        {
            DoRemoveSubscriber(subscriber);
            return true;
        }

        /// <summary>
        /// The current value and attributes are sent from a background work queue, not from the
        /// caller's thread. The target is read when the item runs, not when it is queued.
        /// </summary>
        public void QueueAsyncUpdateOfSubscriber(ICommandTargetServiceCallback callback)
        {
            BackgroundWorkQueue.Instance.QueueItem(() => { callback.CommandTargetValueChanged(_url, _commandTarget.GetValue(), _commandTarget.Attributes); });
        }

        private void OnAttributeChanged(string attributeName, object attribute)
        {
            foreach (var callback in GetCopyOfSubscribersCollection())
                DoNotifySubscriberOfAttributeChanged(attributeName, callback);
        }

        private void OnValueChanged(object parameterValue)
        {
            foreach (var callback in GetCopyOfSubscribersCollection())
                DoNotifySubscriberOfValueChanged(callback);
        }

        /// <summary>
        /// Passes the changed attribute's name with the target's full current Attributes. The new
        /// value carried by the event is not forwarded.
        /// </summary>
        private void DoNotifySubscriberOfAttributeChanged(string attributeName, ICommandTargetServiceCallback subscriber)
        {
            try
            {
                subscriber.CommandTargetAttributeChanged(_url, attributeName, _commandTarget.Attributes);
            }
            catch (Exception ex)
            {
                LogMessage(@"Exception in CommandTargetClient.DoNotifySubscriberOfAttributeChanged, ex:" + ex);
                // Any exception drops the subscriber, so a callback that fails once gets no later
                // events.
                DoRemoveSubscriber(subscriber);
            }
        }

        private void DoNotifySubscriberOfValueChanged(ICommandTargetServiceCallback subscriber)
        {
            try
            {
                subscriber.CommandTargetValueChanged(_url, _commandTarget.GetValue(), _commandTarget.Attributes);
            }
            catch (Exception ex)
            {
                LogMessage(@"Exception in CommandTargetClient.DoNotifySubscriberOfValueChanged, ex:" + ex);
                DoRemoveSubscriber(subscriber);
            }
        }

        /// <summary>
        /// List.Remove drops only the first match, so a callback added twice needs two removals.
        /// Removing a callback that is absent does nothing.
        /// </summary>
        private void DoRemoveSubscriber(ICommandTargetServiceCallback subscriber)
        {
            lock (_gate)
            {
                if (_subscribers.Contains(subscriber))
                    _subscribers.Remove(subscriber);
            }
        }

        /// <summary>
        /// Copying under the lock lets a notification loop run while other threads add or remove
        /// subscribers. It also lets a failing callback remove itself mid-loop without breaking the
        /// enumeration.
        /// </summary>
        private IEnumerable<ICommandTargetServiceCallback> GetCopyOfSubscribersCollection()
        {
            var listToReturn = new List<ICommandTargetServiceCallback>();
            lock(_gate)
            {
                listToReturn.AddRange(_subscribers);
            }
            return listToReturn;
        }

        private string _url;
        private ICommandTarget _commandTarget;
        private readonly List<ICommandTargetServiceCallback> _subscribers = new List<ICommandTargetServiceCallback>();
        private readonly object _gate = new object();
    }
}
