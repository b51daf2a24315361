/*
 * Adapts a plugin data source to the menu data provider interface. Subscribe creates a generic
 * parameter named from the node's "name" attribute, hooks the source's events and then subscribes
 * the source. Each incoming value or attribute is first stored in that parameter and then passed
 * to every registered handler in the order they were added. The events keep their own handler
 * lists, which reject duplicates, and a value handler added after Subscribe immediately receives
 * the parameter's current value. Set and SetAttribute go straight to the source.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Implements the generic interface for reading and writing a menu element value from/to a IMenuElementDataSource plugin.
    /// </summary>
    /// <typeparam name="T">generic type of the value</typeparam>
    public class MenuElementPluginDataProvider<T> : IMenuElementDataProvider<T>
    {
        private IMenuElementDataSource<T> _provider;
        protected IGenericParameter<T> _gp;
        private List<ValueChangeEventHandler> _valueChangedSubscribers = new List<ValueChangeEventHandler>();
        private List<AttributeChangeEventHandler> _attributeChangedSubscribers = new List<AttributeChangeEventHandler>();

        public MenuElementPluginDataProvider(MenuElementInfo mei)
        {
            // The as cast yields null when the element's data source does not implement
            // IMenuElementDataSource for this T.
            _provider = mei.ElementDataSource as IMenuElementDataSource<T>;
        }

        public void Subscribe(XmlNode parameterNode, IServiceProvider serviceProvider)
        {
            _gp = (IGenericParameter<T>) GenericParameterFactory.CreateParameter<T>();
            string parameterName = parameterNode.GetXmlAttribute("name");
            // The parameter starts at default(T) until the source reports a value.
            _gp.Initialize(parameterName, string.Empty, default(T));
            // The handlers are hooked before the source subscribes, so values it raises during its
            // own Subscribe still reach the parameter.
            _provider.AttributeChangeEvent += OnAttributeChanged;
            _provider.ValueChangeEvent += OnValueChanged;
            _provider.Subscribe(parameterName, serviceProvider);
        }

        private void OnValueChanged(T value, ulong filetime)
        {
            // The parameter is updated before the handlers run, so both they and any later
            // subscribers see the new value and time.
            _gp.TimedUpdate(value, filetime);
            foreach (ValueChangeEventHandler vche in _valueChangedSubscribers)
            {
                vche(this, new ValueChangeEventArgs(value, filetime, ChangeType.OnSubscribe, _gp));
            }
        }

        private void OnAttributeChanged(object value, string attributeName)
        {
            // Attributes are stored on the parameter first, then forwarded.
            _gp.UpdateAttribute(attributeName, value);
            foreach (AttributeChangeEventHandler vche in _attributeChangedSubscribers)
            {
                vche(this, new AttributeChangeEventArgs(value, attributeName, ChangeType.OnSubscribe));
            }
        }


        # region IMenuElementDataProvider<T>

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public event ValueChangeEventHandler ValueChangeEvent
        {
            add
            {
                // A handler is stored only once, so adding it again does nothing. Before Subscribe
                // has created the parameter, a new handler gets no initial call.
                if (!_valueChangedSubscribers.Contains(value))
                {
                    _valueChangedSubscribers.Add(value);
                    if (_gp != null)
                    {
                        value(this, new ValueChangeEventArgs(_gp.Value, 0, ChangeType.OnSubscribe, _gp));
                    }
                }
            }
            remove
            {
                // Removing a handler that was never added is ignored.
                if (_valueChangedSubscribers.Contains(value))
                {
                    _valueChangedSubscribers.Remove(value);
                }
            }
        }

        public event AttributeChangeEventHandler AttributeChangeEvent
        {
            add
            {
                if (!_attributeChangedSubscribers.Contains(value))
                {
                    _attributeChangedSubscribers.Add(value);
                    if (_gp != null)
                    {
                        // A newly added attribute handler gets a placeholder call with value 0 and
                        // an empty name, not a real attribute.
                        value(this, new AttributeChangeEventArgs(0, string.Empty, ChangeType.OnSubscribe));
                    }
                }
            }
            remove
            {
                if (_attributeChangedSubscribers.Contains(value))
                {
                    _attributeChangedSubscribers.Remove(value);
                }
            }
        }

        #endregion

        public void Set(T value)
        {
            // Writes go to the source. The parameter changes only when the source reports back.
            _provider.Set(value);
        }

        public void Set(object value)
        {
            _provider.Set(value);
        }

        public void SetAttribute(string name, object value)
        {
            _provider.SetAttribute(name, value);
        }
    }
}
