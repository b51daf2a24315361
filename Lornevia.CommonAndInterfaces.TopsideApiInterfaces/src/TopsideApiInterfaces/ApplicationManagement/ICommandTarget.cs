using System.Collections.Generic;

namespace Lornevia.TopsideApiInterfaces.ApplicationManagement
{
    /// <summary>
    /// Callbackdelegate for value changed 
    /// </summary>
    /// <param name="itemValue">The new value of the item</param>
    public delegate void CommandTargetValueChangedHandler(object itemValue);

    /// <summary>
    /// Callbackdelegate for attribute changed 
    /// </summary>
    public delegate void CommandTargetAttributeChangedHandler(string attributeName, object attribute);

    /// <summary>
    /// A command target will consume (or read) commands from/to other classes in the application
    /// </summary>
    public interface ICommandTarget
    {
        /// <summary>
        /// Gets the name of command target.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetValue(object value);

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        object GetValue();

        /// <summary>
        /// Sets the attribute.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="value">The value.</param>
        void SetAttribute(string attribute, object value);

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <value>
        /// The attributes.
        /// </value>
        Dictionary<string, object> Attributes { get; }

        /// <summary>
        /// Occurs when [value changed].
        /// </summary>
        event CommandTargetValueChangedHandler ValueChanged;

        /// <summary>
        /// Occurs when [attribute changed].
        /// </summary>
        event CommandTargetAttributeChangedHandler AttributeChanged;
    }
}
