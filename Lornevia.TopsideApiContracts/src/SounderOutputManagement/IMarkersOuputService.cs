using System.ServiceModel;

namespace Lornevia.TopsideApiContracts.SounderOutputManagement
{
    /// <summary>
    ///     IMarkersOuputService Interface
    /// </summary>
    [ServiceContract( Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement", SessionMode = SessionMode.Required)]
    public interface IMarkersOuputService
    {
        /// <summary>
        ///     Get online markers output listening by ChannelNr
        /// </summary>
        /// <param name="thisChannelId">The channnel Id only set in remote mode, otherwise its empty</param>
        /// <returns>Listening channel Nr</returns>
        [OperationContract]
        int GetChannelNr( string thisChannelId );

        /// <summary>
        ///     Return Online Markers output subscriability.
        /// </summary>
        /// <returns> Return true if there is online markers output subscripted</returns>
        [OperationContract]
        bool IsMarkersOutputActive();

        /// <summary>
        ///     Send Markers output online
        /// </summary>
        /// <param name="mtime"> Marker output msg elapsed time</param>
        /// <param name="markerText"> Marker output Msg</param>
        [OperationContract]
        void SendMarker( ulong mtime, string markerText );
    }
}
