using System.Xml;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    /// <summary>
    /// Where a storage's key and value enumerations (GetFirst/GetNext) stand.
    /// </summary>
    internal class EnumerationState
    {
        /// <summary>
        /// The key child reached by the key enumeration.
        /// </summary>
        internal XmlNode CurrentChildEnumNode;

        /// <summary>
        /// The next child to look at for CDATA values.
        /// </summary>
        internal XmlNode CurrentCDataEnumNode;

        internal int AttributeEnumerationIndex;

        internal XmlNodeList ParameterNodeEnumeratorList;

        internal int ParameterNodeEnumeratorIndex;
    }
}
