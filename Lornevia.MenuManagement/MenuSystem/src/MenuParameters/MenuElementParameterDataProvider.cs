/*
 * Adapts a ParameterProxy to the menu element data provider contract for element type T. The
 * constructor creates the proxy, and the Parameter property can replace it. Server, data source,
 * value writes and both change events are forwarded to whichever proxy is held at the time of the
 * call. Subscribe binds the proxy to the parameter named in the XML node. SetAttribute writes
 * attributes through the parameter server when the proxy's server is one.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class MenuElementParameterDataProvider<T> : IMenuElementDataProvider<T>
    {
        private ParameterProxy _param;

        public object Server
        {
            get
            {
                if (_param == null)
                {
                    return null;
                }
                return _param.Server;
            }
            set
            {
                // Setting a server is ignored while no proxy exists.
                if (_param != null)
                {
                    _param.Server = value;
                }
            }
        }
        
        public string DataSource
        {
            get { return _param.DataSource; }
            set { _param.DataSource = value; }
        }

        /// <summary>
        /// Handlers are attached to the proxy itself, so a handler added before Parameter is
        /// replaced stays on the old proxy.
        /// </summary>
        public event ValueChangeEventHandler ValueChangeEvent
        {
            add { _param.ValueChangeEvent += value; }
            remove { _param.ValueChangeEvent -= value; }
        }

        public event AttributeChangeEventHandler AttributeChangeEvent
        {
            add { _param.AttributeChangeEvent += value; }
            remove { _param.AttributeChangeEvent -= value; }
        }

        public ParameterProxy Parameter { get { return _param; } set { _param = value; } }

        public MenuElementParameterDataProvider()
        {
            _param = new ParameterProxy();
        }

        /// <summary>
        /// Reports the generic argument, for example int for
        /// MenuElementParameterDataProvider&lt;int&gt;, independent of the proxy's state.
        /// </summary>
        public Type ElementType { get { return typeof (T); } }

        public void Subscribe(XmlNode parameterNode, IServiceProvider serviceProvider)
        {
            // The observer follows the location attribute so the proxy can switch to a remote data
            // source.
            new RemoteDataServerObserver(serviceProvider, _param, XmlUtilities.GetXmlAttribute(parameterNode, "location"));                                    
           // The proxy subscribes to the parameter named by the node's name attribute, after the
           // observer has been attached.
           _param.Subscribe(XmlUtilities.GetXmlAttribute(parameterNode, "name"));
        }

        public void SetAttribute(string name, object value)
        {
            // Without a parameter server attribute writes are dropped.
            var server = _param.Server as IParameterServerDN;
            if (server != null)
            {
                int ret;
                // The attribute path is the data source, a slash and the parameter path, for
                // example "Local/x".
                var path = _param.DataSource + "/" + _param.Path;
                // The status returned in ret is not read here.
                server.SetAttributeNC_r(path, name, value, out ret);
            }
        }

        public void Set(T value)
        {
            _param.Set(value);
        }

        public void Set(object value)
        {
            _param.Set(value);
        }
    }
}
