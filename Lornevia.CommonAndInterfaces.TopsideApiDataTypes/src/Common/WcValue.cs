/*
 * Describes typed settings as a three-level class chain. WcCommonValueAttributes carries the
 * fields every setting shares. The double, int and string attribute classes add type-specific
 * defaults, and the numeric ones also add limits. The three value classes on top add the current
 * Value. All seven classes use one contract namespace, so inherited and own members serialize
 * under the same namespace.
 */
using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common
{
    /// <summary>
    /// Double setting whose Value is held alongside the inherited MinValue, MaxValue, DefaultValue
    /// and Precision.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class WcDoubleValue : WcDoubleValueAttributes
    {
        // Not documented because it violates the naming convention. This is how SDU is constructed and conforming to the
        // naming conventions would make it difficult to find in topside.
        [DataMember]
        public Double Value;
    };

    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class WcIntValue : WcIntValueAttributes
    {
        [DataMember]
        public Int32 Value;
    };

    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class WcStringValue : WcStringValueAttributes
    {
        [DataMember]
        public String Value;
    };

    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class WcDoubleValueAttributes : WcCommonValueAttributes
    {
        [DataMember]
        public Double MinValue;
        [DataMember]
        public Double MaxValue;
        [DataMember]
        public Double DefaultValue;
        [DataMember]
        public Int32 Precision;
    }; 
    
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class WcIntValueAttributes : WcCommonValueAttributes
    {
        [DataMember]
        public Int32 MinValue;
        [DataMember]
        public Int32 MaxValue;
        [DataMember]
        public Int32 DefaultValue;
    }; 
    
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class WcStringValueAttributes : WcCommonValueAttributes
    {
        [DataMember]
        public String DefaultValue;
    };

    /// <summary>
    /// Root of the chain: all six other classes inherit its members, so a change here alters every
    /// serialized setting.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class WcCommonValueAttributes : Object
    {
        /// <summary>
        /// ValueList is a single String, not a collection.
        /// </summary>
        [DataMember]
        public String ValueList;
        [DataMember]
        public Int32 Status;
        [DataMember]
        public Boolean Enabled;
        [DataMember]
        public UInt64 TimeStamp;
        /// <summary>
        /// Dirty and Enabled are plain fields; nothing in these classes sets or clears them.
        /// </summary>
        [DataMember]
        public Boolean Dirty;
    };

}
