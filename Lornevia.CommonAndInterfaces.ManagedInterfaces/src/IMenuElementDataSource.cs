/*
 * Typed menu element data source subscribed by parameter path, with a replay flag, change events,
 * and typed or untyped setters.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// This non-generic base carries the element type and the replay flag for sources of any T.
    /// </summary>
    public interface IMenuElementDataSourceBase
    {
        Type ElementType { get; }
        bool Replay { get; set;}
    }
    public interface IMenuElementDataSource<T> : IMenuElementDataSourceBase
    {
        void Subscribe(string parameterPath, IServiceProvider serviceProvider);
        /// <summary>
        /// Uses a generic value-changed delegate, unlike the provider interface's non-generic
        /// handler.
        /// </summary>
        event DataProviderValueChanged<T> ValueChangeEvent;
        event DataProviderAttributeChanged AttributeChangeEvent;
        void Set(T value);
        void Set(Object value);
        void SetAttribute(string name, Object value);
    }
}
