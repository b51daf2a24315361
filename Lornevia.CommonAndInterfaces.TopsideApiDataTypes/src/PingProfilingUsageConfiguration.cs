/*
 * Pairs a ping name with its bottom profiling setting as a WCF contract. Neither field is
 * initialized, so both start null.
 */
using System;
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Bottom profiling usage of one ping.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class PingProfilingUsageConfiguration
    {
        [DataMember]
        public String PingName;
        [DataMember]
        public WcStringValue BottomProfiling;
    }
}
