/*
 * Gathers a parameter's named attributes into a collection sorted by name. AttributeCollection
 * either walks a COM parameter through first and next attribute calls or copies a dictionary. It
 * prefers IParameterDN's result-returning calls and uses IParameter only when IParameterDN is
 * absent. Each entry is a ParameterAttribute pairing name and value, found by name or by position
 * in sorted order.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Immutable name and value pair that only this assembly can create.
    /// </summary>
    public class ParameterAttribute : IParameterAttribute
    {
        private string attributeName;
        private object attributeValue;

        internal ParameterAttribute(string name, object val)
        {
            attributeName = name;
            attributeValue = val;
        }

        public string Name
        {
            get
            {
                return attributeName;
            }
        }

        public object Value
        {
            get
            {
                return attributeValue;
            }
        }
    }

    public class AttributeCollection : IAttributeCollection
    {
        /// <summary>
        /// Keys are attribute names and values are ParameterAttribute objects, ordered by
        /// SortedList's default comparer. The dictionary constructor relies on this initializer for
        /// its list.
        /// </summary>
        private SortedList attributes = new SortedList();

        public AttributeCollection(object o)
        {
            attributes = new SortedList();
            // A COMException anywhere in the walk is swallowed, leaving the attributes collected
            // up to that point.
            try
            {
                // If the object implements IParameterDN, IParameter is never consulted, even when
                // it is also implemented.
                IParameterDN p1 = o as IParameterDN;
                if (p1 != null)
                {
                    string attributeName;
                    int result;
                    string resultInfo;
                    p1.GetFirstAttribute_r(out attributeName, out result, out resultInfo);
                    // The walk stops at the first null or empty name, or at the first non-zero
                    // result from a first or next call.
                    while (!String.IsNullOrEmpty(attributeName) && result == 0)
                    {
                        object val = new object();
                        p1.GetAttribute_r(attributeName, out val, out result, out resultInfo);
                        // An attribute whose value read fails is skipped, and the walk continues
                        // with the next name.
                        if (result == 0)
                        {
                            // Indexer assignment replaces an earlier entry with the same name,
                            // where Add would throw on the duplicate.
                            attributes[attributeName] = new ParameterAttribute(attributeName, val);
                        }
                        p1.GetNextAttribute_r(out attributeName, out result, out resultInfo);
                    }
                    // Returning here keeps the IParameter branch from running for objects that
                    // implement both interfaces.
                    return;
                }
                IParameter p2 = o as IParameter;
                if (p2 != null)
                {
                    string attributeName;
                    p2.GetFirstAttribute(out attributeName);
                    // On this path only a null or empty name ends the loop, because these calls
                    // return no result code.
                    while (attributeName != null && attributeName.Length > 0)
                    {
                        object val = new object();
                        p2.GetAttribute(attributeName, out val);
                        attributes[attributeName] = new ParameterAttribute(attributeName, val);
                        p2.GetNextAttribute(out attributeName);
                    }
                }
            }
            catch (COMException)
            {
            }  // ignore if parameter does not implement the interface
        }

        /// <summary>
        /// A null source throws NullReferenceException. Duplicate keys cannot occur because the
        /// source is a dictionary.
        /// </summary>
        public AttributeCollection(System.Collections.Generic.Dictionary<string, object> source)
        {
            foreach (var item in source)
            {
                attributes[item.Key] = new ParameterAttribute(item.Key, item.Value);
            }
        }

        public int Count
        {
            get
            {
                return attributes.Count;
            }
        }
        public bool Contains(string attributeName)
        {
            return attributes.Contains(attributeName);
        }
        /// <summary>
        /// Returns -1 when the name is absent.
        /// </summary>
        public int IndexOf(string attributeName)
        {
            return attributes.IndexOfKey(attributeName);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. A null name throws
        /// ArgumentNullException.
        /// </summary>
        public IParameterAttribute this[string attributeName]
        {
            get
            {
                return (IParameterAttribute)attributes[attributeName];
            }
        }

        /// <summary>
        /// The index follows sorted name order. Any index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IParameterAttribute this[int attributeIndex]
        {
            get
            {
                return (IParameterAttribute)attributes.GetByIndex(attributeIndex);
            }
        }

        /// <summary>
        /// Enumerates a snapshot of the values, so it yields ParameterAttribute objects rather than
        /// key and value entries.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            ArrayList values = new ArrayList(attributes.Values);
            return values.GetEnumerator();
        }
    }
}
