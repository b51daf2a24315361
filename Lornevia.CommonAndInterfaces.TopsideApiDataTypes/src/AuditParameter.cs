using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// One parameter of an audit output.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement")]
    public struct AuditParameter
    {
        /// <summary>
        /// 1 if the parameter is part of the audit output, else 0.
        /// </summary>
        [DataMember]
        public Int32 Enable;

        /// <summary>
        /// Localised name of the parameter.
        /// </summary>
        [DataMember]
        public String Localisation;
    }
}
