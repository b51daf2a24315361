/*
 * Typed data provider for menu elements. It is subscribed from an XML parameter node with a
 * service provider, raises value and attribute change events, and takes values typed or untyped.
 */
using System;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// This non-generic base exposes the element type, so providers of different T can be held
    /// together.
    /// </summary>
    public interface IMenuElementDataProviderBase
    {
        Type ElementType { get; }
    }

    public interface IMenuElementDataProvider<T> : IMenuElementDataProviderBase
    {
        void Subscribe(XmlNode parameterNode, IServiceProvider serviceProvider);

        event ValueChangeEventHandler ValueChangeEvent;
        event AttributeChangeEventHandler AttributeChangeEvent;

        void Set(T value);
        /// <summary>
        /// Untyped overload beside the typed Set.
        /// </summary>
        void Set(Object value);
        void SetAttribute(string name, Object value);
    }
}
