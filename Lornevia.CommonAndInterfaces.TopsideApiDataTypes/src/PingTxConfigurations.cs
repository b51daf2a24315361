using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The transmit settings of every ping, with the ping selected in the dialogs.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class PingTxConfigurations
    {
        /// <summary>
        /// One entry per ping
        /// </summary>
        [DataMember]
        public PingTxConfiguration[] PingTxConfiguration;

        /// <summary>
        /// Name of the selected ping
        /// </summary>
        [DataMember]
        public String SelectedPing;

        /// <summary>
        /// True if the ping parameters may be edited in the dialog
        /// </summary>
        [DataMember]
        public Boolean EnablePingParametersInDialog;
    }
}
