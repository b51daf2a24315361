/*
 * Adapts a command target to the menu data provider interface. Subscribe hooks the target's value
 * and attribute callbacks, and these are re-raised as menu events through the given dispatcher.
 * Set and SetAttribute pass writes straight to the target. A menu event is raised only if a
 * handler is attached at the moment the dispatched call runs.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Implements the generic interface for reading and writing a menu element value from/to a ICommandTarget
    /// </summary>
    /// <typeparam name="T">generic type of the value</typeparam>
    public class MenuElementCommandTargetDataProvider<T> : IMenuElementDataProvider<T>
    {
        private readonly ICommandTarget _target;

        public event ValueChangeEventHandler ValueChangeEvent;

        public event AttributeChangeEventHandler AttributeChangeEvent;

        private readonly System.Windows.Threading.Dispatcher _dispatcher;

        public MenuElementCommandTargetDataProvider(ICommandTarget target, System.Windows.Threading.Dispatcher dispatcher)
        {
            _target = target;
            _dispatcher = dispatcher;
        }

        #region IMenuElementDataProvider<T>

        public Type ElementType
        {
            get { return typeof (T); }
        }

        public void Subscribe(XmlNode parameterNode, IServiceProvider serviceProvider)
        {
            // Each call adds these handlers again, so after a second call every change would be
            // forwarded twice. The node and service provider arguments are not used.
            _target.ValueChanged += CommandTargetValueChanged;
            _target.AttributeChanged += CommandTargetAttributeChanged;
        }

        private void CommandTargetAttributeChanged(string attributeName, object attribute)
        {
            // The handler field is read inside the dispatched call, not when the target raises the
            // change.
            _dispatcher.InvokeAsynchronouslyIfRequired(() =>
                {
// ReSharper disable UseNullPropagation
                    if (AttributeChangeEvent != null)
// ReSharper restore UseNullPropagation
                    {
                        // Every forwarded attribute change is marked OnSubscribe.
                        var args = new AttributeChangeEventArgs(attribute, attributeName, ChangeType.OnSubscribe);
                        AttributeChangeEvent(this, args);
                    }
                });
        }

        private void CommandTargetValueChanged(object itemValue)
        {
            // snapshot the attributes since they are subject to another lock when being accessed later
            var attributeSnapshot = new System.Collections.Generic.Dictionary<string,object>(_target.Attributes);

            _dispatcher.InvokeAsynchronouslyIfRequired(() =>
            {
// ReSharper disable UseNullPropagation
                if (ValueChangeEvent != null)
// ReSharper restore UseNullPropagation
                {
                    // The value is sent with timestamp 0 and no parameter object. The attribute
                    // copy taken on the calling thread is attached to the arguments.
                    var args = new ValueChangeEventArgs(itemValue, 0, ChangeType.OnSubscribe, null);
                    args.SetAttributes(new AttributeCollection(attributeSnapshot));
                    ValueChangeEvent(this, args);
                }
            });
        }

        public void SetAttribute(string name, object value)
        {
            // Writes go to the target directly and are not dispatched.
            _target.SetAttribute(name, value);
        }

        #endregion

        public void Set(T value)
        {
            _target.SetValue(value);
        }

        public void Set(object value)
        {
            _target.SetValue(value);
        }
    }
}
