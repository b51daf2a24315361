/*
 * Groups proxies that share one server so they can be subscribed, polled, committed and rejected
 * as one unit. Add gives each proxy the set's server and hooks its events, which the set raises
 * again as ParameterChanged and StateChanged. The data source given to Subscribe or PollValues is
 * written into every proxy and kept for proxies that SetStr creates later. After Terminate the
 * list is null and every bulk call does nothing, with HasChanges and IsValid returning false.
 */
using System;
using System.Collections;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Proxies on one parameter server that are subscribed, polled and committed together. Value
    /// changes of any member are raised as ParameterChanged, changes of their edit state as
    /// StateChanged. Parameters is null after Terminate.
    /// </summary>
    public class ParameterProxySet : IParameterProxySet
    {
        private readonly object server;
        /// <summary>
        /// Kept only for proxies created by SetStr; Add leaves the DataSource of a proxy it is
        /// given unchanged.
        /// </summary>
        private string dataSource;

        public ParameterProxySet(object server)
        {
            this.server = server;
            Parameters = new ArrayList();
        }

        public object Server
        {
            get { return server; }
        }

        public ArrayList Parameters { get; private set; }

        public event ParameterChangeEventHandler ParameterChanged;
        public event StateChangeEventHandler StateChanged;

        /// <summary>
        /// The proxy gets the set's server.
        /// </summary>
        public void Add(IParameterProxy p)
        {
            // Overwrites any server the proxy already had.
            p.Server = server;
            p.ValueChangeEvent += ParameterChangedHandler;
            p.StateChangeEvent += ParameterStateChangedHandler;
            // A proxy added twice is listed twice and its handlers run twice, so each of its
            // changes is raised twice.
            Parameters.Add(p);
        }

        /// <summary>
        /// Terminates every proxy and drops them.
        /// </summary>
        public void Terminate()
        {
            if (Parameters == null)
            {
                return;
            }
            foreach (IParameterProxy p in Parameters)
            {
                // Unhooked before Terminate, so the set no longer passes on anything this proxy
                // raises.
                p.ValueChangeEvent -= ParameterChangedHandler;
                p.StateChangeEvent -= ParameterStateChangedHandler;
                p.Terminate();
            }
            Parameters = null;
        }

        public virtual void Subscribe()
        {
            if (Parameters == null)
            {
                return;
            }
            foreach (IParameterProxy p in Parameters)
            {
                // Each proxy closes its own open subscription first, so calling this again does
                // not leave duplicate subscriptions.
                p.Subscribe();
            }
        }

        /// <summary>
        /// Subscribes every proxy under the given data source, e.g. "Local".
        /// </summary>
        public void Subscribe(string dataSourceApplication)
        {
            // Set first because each proxy builds its full path from DataSource when it
            // subscribes.
            SetDataSource(dataSourceApplication);
            Subscribe();
        }

        public virtual void Unsubscribe()
        {
            if (Parameters == null)
            {
                return;
            }
            foreach (IParameterProxy p in Parameters)
            {
                p.Unsubscribe();
            }
        }

        public void PollValues()
        {
            if (Parameters == null)
            {
                return;
            }
            foreach (IParameterProxy p in Parameters)
            {
                p.PollValue();
            }
        }

        public void PollValues(string dataSourceApplication)
        {
            SetDataSource(dataSourceApplication);
            PollValues();
        }

        private void SetDataSource(string dataSourceApplication)
        {
            dataSource = dataSourceApplication;
            if (Parameters == null)
            {
                return;
            }
            foreach (IParameterProxy p in Parameters)
            {
                // A null or empty source makes each proxy use its Path alone.
                p.DataSource = dataSourceApplication;
            }
        }

        /// <summary>
        /// Sends the proxies with local edits.
        /// </summary>
        public void AcceptChanges()
        {
            if (Parameters == null)
            {
                return;
            }
            foreach (IParameterProxy p in Parameters)
            {
                // Only edited proxies are committed; the others send nothing.
                if (p.HasChanged())
                {
                    p.AcceptChanges();
                }
            }
            // Raised once after the loop, even when no proxy had an edit.
            OnStateEvent(EventArgs.Empty);
        }

        public void RejectChanges()
        {
            if (Parameters == null)
            {
                return;
            }
            foreach (IParameterProxy p in Parameters)
            {
                // Every proxy is called, edited or not.
                p.RejectChanges();
            }
            OnStateEvent(EventArgs.Empty);
        }

        public bool HasChanges()
        {
            if (Parameters == null)
            {
                return false;
            }
            foreach (IParameterProxy p in Parameters)
            {
                if (p.HasChanged())
                {
                    // Stops at the first edited proxy; an empty set has no changes.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when every proxy is valid.
        /// </summary>
        public bool IsValid()
        {
            if (Parameters == null)
            {
                return false;
            }
            foreach (IParameterProxy p in Parameters)
            {
                if (!p.IsValid())
                {
                    return false;
                }
            }
            // An empty set is valid, while a terminated one is not.
            return true;
        }

        public void ParameterChangedHandler(object sender, ValueChangeEventArgs args)
        {
            // Only the value and the sending proxy are passed on; the time and the change type are
            // dropped, so an attribute change arrives carrying the last value received.
            OnParameterEvent(new ParameterChangeEventArgs(args.parameterValue, sender));
        }

        private void ParameterStateChangedHandler(object sender, EventArgs args)
        {
            OnStateEvent(args);
        }

        public void OnParameterEvent(ParameterChangeEventArgs e)
        {
            ParameterChangeEventHandler handler = ParameterChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void OnStateEvent(EventArgs e)
        {
            StateChangeEventHandler handler = StateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Edits the string parameter at path locally, adding a proxy for it when the set has
        /// none, so the value is sent with the next AcceptChanges.
        /// </summary>
        public void SetStr(string path, string val)
        {
            if (Parameters == null)
            {
                return;
            }
            StringParameterProxy proxy = null;
            foreach (IParameterProxy p in Parameters)
            {
                StringParameterProxy s = p as StringParameterProxy;
                // Only string proxies are searched, by exact and case-sensitive path; the first
                // match wins, and a proxy of another type on the same path is not used.
                if (s != null && s.Path == path)
                {
                    proxy = s;
                    break;
                }
            }
            if (proxy == null)
            {
                // The new proxy is neither subscribed nor polled here, so it holds no server value
                // until the caller subscribes or polls it.
                proxy = new StringParameterProxy(path);
                proxy.DataSource = dataSource;
                Add(proxy);
            }
            proxy.SetValue(val);
        }
    }
}
