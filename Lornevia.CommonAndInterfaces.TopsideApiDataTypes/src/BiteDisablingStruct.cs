using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Disabling of BITE elements
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.BITE")]
    public struct BiteDisablingStruct
    {
        /// <summary>
        /// Disabled elements
        /// </summary>
        [DataMember]
        public Int32[] DisabledElements;

        /// <summary>
        /// Board nr
        /// </summary>
        [DataMember]
        public Int32 BoardNo;
    }
}
