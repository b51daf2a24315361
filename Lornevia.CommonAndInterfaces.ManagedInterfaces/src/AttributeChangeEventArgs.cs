/*
 * Event argument for one named attribute change. It holds the boxed value, the name and a
 * ChangeType, exposed both as public readonly fields and through read-only properties.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class AttributeChangeEventArgs : EventArgs
    {
        public readonly object attributeValue;
        public readonly string attributeName;
        public readonly ChangeType changeType;

        public AttributeChangeEventArgs(object val, string n, ChangeType type)
            : base()
        {
            attributeValue = val;
            attributeName = n;
            changeType = type;
        }
        
        /// <summary>
        /// Casts the stored object directly. Asking for a type other than the boxed one throws
        /// InvalidCastException, and asking for a value type when the value is null throws
        /// NullReferenceException.
        /// </summary>
        public T ValueOfType<T>()
        {
            return (T)attributeValue;
        }
        public string Name
        {
            get { return attributeName; }
        }
        public ChangeType ChangeType
        {
            get { return changeType; }
        }
    }
}
