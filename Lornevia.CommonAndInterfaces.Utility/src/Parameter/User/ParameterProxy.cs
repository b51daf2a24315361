using System;
using System.Windows.Forms;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Client side of one parameter of the parameter server, addressed as DataSource/Path (or Path
    /// alone without a data source). Values and attribute changes from the server arrive through
    /// IParameterSubscriber2 and are passed on as ValueChangeEvent (PCT_REMOTE, or Attribute for an
    /// attribute change) and AttributeChangeEvent. Local edits are tracked by hasChanged and sent
    /// with Set or SetByTime.
    /// </summary>
    public class ParameterProxy : IParameterProxy
    {
        public delegate void ValueChangedDelegate(object val, ulong time, object pIUnkParam);
        public delegate void AttributeChangedDelegate(string attributeName, object attributeValue, object pIUnkParam);

        protected bool hasChanged;
        protected bool useSetByTime;
        protected bool firstChange = true;
        protected int subscribeCookie;

        private string subscribedPath;
        private bool valid;
        private object lastValue;
        private object lastParameter;

        public ParameterProxy()
        {
        }

        public ParameterProxy(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
        public string DataSource { get; set; }
        public object Server { get; set; }
        public object Publisher { get; set; }

        /// <summary>
        /// When set, events raised off the form's thread are passed to the form's thread.
        /// </summary>
        public Control ParentForm { get; set; }

        public event ValueChangeEventHandler ValueChangeEvent;
        public event AttributeChangeEventHandler AttributeChangeEvent;
        public event ParameterStateChangeEventHandler StateChangeEvent;

        /// <summary>
        /// The WPF application's dispatcher, or null without a WPF application.
        /// </summary>
        protected Dispatcher CurrentDispatcher
        {
            get
            {
                if (System.Windows.Application.Current == null) return null;
                return System.Windows.Application.Current.Dispatcher;
            }
        }

        private string FullPath
        {
            get { return string.IsNullOrEmpty(DataSource) ? Path : DataSource + "/" + Path; }
        }

        public IParameterProxy Initialize(string parameterPath)
        {
            Path = parameterPath;
            return this;
        }

        /// <summary>
        /// Closes the subscription and lets derived proxies release what they hold.
        /// </summary>
        public void Terminate()
        {
            Unsubscribe();
            OnTerminating();
        }

        protected virtual void OnTerminating()
        {
        }

        /// <summary>
        /// An existing subscription is closed first. The server sends the values through
        /// NotifyValueChanged.
        /// </summary>
        public void Subscribe()
        {
            Unsubscribe();
            IParameterServerDN server = Server as IParameterServerDN;
            if (server == null)
            {
                return;
            }
            int cookie;
            int result;
            string path = FullPath;
            server.Subscribe_r(path, this, out cookie, out result);
            if (result < 0)
            {
                MsgLog.LogDebugMessage("Subscription failed (" + result + ") for " + path);
                return;
            }
            subscribeCookie = cookie;
            subscribedPath = path;
            valid = true;
        }

        public void Subscribe(string parameterName)
        {
            Path = parameterName;
            Subscribe();
        }

        public void Unsubscribe()
        {
            IParameterServerDN server = Server as IParameterServerDN;
            if (subscribedPath != null && server != null)
            {
                int result;
                server.CloseSubscriptionNC_r(subscribedPath, subscribeCookie, out result);
            }
            subscribedPath = null;
            subscribeCookie = 0;
            valid = false;
        }

        /// <summary>
        /// True while a subscription is open, and once a polled value has arrived (until
        /// Unsubscribe).
        /// </summary>
        public bool IsValid()
        {
            return valid;
        }

        public virtual void AcceptChanges()
        {
            hasChanged = false;
        }

        public virtual void RejectChanges()
        {
            hasChanged = false;
        }

        public bool HasChanged()
        {
            return hasChanged;
        }

        public void SetChanged()
        {
            hasChanged = true;
            OnStateChangeEvent();
        }

        public void Set(object val)
        {
            IParameterServerDN server = Server as IParameterServerDN;
            if (server == null)
            {
                return;
            }
            int result = 0;
            server.SetParameterNC_r(FullPath, val, ref result);
            if (result < 0)
            {
                MsgLog.LogDebugMessage("Set failed (" + result + ") for " + FullPath);
            }
        }

        public void SetByTime(object val, ulong dwlTime)
        {
            IParameterServerDN server = Server as IParameterServerDN;
            if (server == null)
            {
                return;
            }
            int result;
            server.SetParameterByTime_r(FullPath, val, dwlTime, out result);
            if (result < 0)
            {
                MsgLog.LogDebugMessage("Set failed (" + result + ") for " + FullPath);
            }
        }

        /// <summary>
        /// Asks the server for the current value; it arrives through NotifyValueChanged.
        /// </summary>
        public void PollValue()
        {
            IParameterServerDN server = Server as IParameterServerDN;
            if (server == null)
            {
                return;
            }
            int cookie = 0;
            int result = 0;
            server.GetParameter_r(FullPath, this, ref cookie, ref result);
            if (result < 0)
            {
                MsgLog.LogDebugMessage("Poll failed (" + result + ") for " + FullPath);
            }
        }

        public void PollValue(string parameterName)
        {
            Path = parameterName;
            PollValue();
        }

        /// <summary>
        /// Derived proxies take over the value from the server here.
        /// </summary>
        protected virtual void ValueChanged(object val, ulong time, object pIUnkParam)
        {
        }

        protected virtual void AttributeChanged(string attributeName, object attributeValue, object pIUnkParam)
        {
        }

        // IParameterSubscriber2

        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            lastValue = vPar;
            lastParameter = pIUnkParam;
            valid = true;
            ValueChanged(vPar, dwlTime, pIUnkParam);
            OnValueChangeEvent(new ValueChangeEventArgs(vPar, dwlTime, ChangeType.PCT_REMOTE, pIUnkParam));
        }

        /// <summary>
        /// Raises AttributeChangeEvent and then ValueChangeEvent of type Attribute, which carries
        /// the last value received and the server's parameter object for its attributes.
        /// </summary>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
            AttributeChanged(bstrAttribName, vAttribValue, pIUnkParam);
            OnAttributeChangeEvent(new AttributeChangeEventArgs(vAttribValue, bstrAttribName, ChangeType.Attribute));
            OnValueChangeEvent(new ValueChangeEventArgs(lastValue, 0, ChangeType.Attribute, pIUnkParam));
        }

        /// <summary>
        /// Raises ValueChangeEvent, on the ParentForm's thread when one is set.
        /// </summary>
        protected virtual void OnValueChangeEvent(ValueChangeEventArgs e)
        {
            Control form = ParentForm;
            if (form != null && form.InvokeRequired)
            {
                form.BeginInvoke(new Action<ValueChangeEventArgs>(RaiseValueChanged), e);
                return;
            }
            RaiseValueChanged(e);
        }

        /// <summary>
        /// Raises ValueChangeEvent and then StateChangeEvent, since a value change can change
        /// HasChanged. A local change carries the attributes of the parameter the server sent last.
        /// </summary>
        protected void RaiseValueChanged(ValueChangeEventArgs e)
        {
            if (e.parameterObject == null)
            {
                e.parameterObject = lastParameter;
            }
            ValueChangeEventHandler handler = ValueChangeEvent;
            if (handler != null)
            {
                handler(this, e);
            }
            OnStateChangeEvent();
        }

        protected void OnAttributeChangeEvent(AttributeChangeEventArgs e)
        {
            Control form = ParentForm;
            if (form != null && form.InvokeRequired)
            {
                form.BeginInvoke(new Action<AttributeChangeEventArgs>(OnAttributeChangeEvent), e);
                return;
            }
            AttributeChangeEventHandler handler = AttributeChangeEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnStateChangeEvent()
        {
            ParameterStateChangeEventHandler handler = StateChangeEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
