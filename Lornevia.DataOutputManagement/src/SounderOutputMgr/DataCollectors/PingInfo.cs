using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// This class is used to collect all informations about a send ping.
    /// This class is also used to verify if the owns hip data are available for this ping
    /// </summary>
    public class PingInfo
    {

        #region Private members

        readonly IOwnShipManager _ownShipMngr;

        /// <summary>
        /// This structure keeps data about ownship ( ref TS4000 Service for this ping )
        /// </summary>
        SPingInfo _pingInfoOwnShip;

        #endregion Private members

        #region Public members

        /// <summary>
        /// Used to mark if Pitch/Roll Heave is OK. 
        /// Depends on if a PORT client is connected to us (false if not).
        /// </summary>
        public bool OwnShipPositionReady { get; set; }
        /// <summary>
        /// Used to mark if Heading is OK. 
        /// Depends on if a PORT client is connected to us (false if not).
        /// </summary>
        public bool OwnShipHeadingReady { get; set; }

        /// <summary>
        /// This constructor is used to initialize the OwnShipPositionReady variable
        /// </summary>
        public PingInfo(IOwnShipManager ownShipMngr)
        {
            _ownShipMngr = ownShipMngr;
            // Heading readiness is not set here and starts as false by default.
            OwnShipPositionReady = false;
        }

        public int PingNumber { get; set; }

        public ulong PingTime { get; set; }
        /// <summary>
        /// Values come from the last MakeOwnshipDataReady call and stay zero until one succeeds.
        /// </summary>
        public double Latidude { get { return _pingInfoOwnShip.Latitude; } }
        public double Longitude { get { return _pingInfoOwnShip.Longitude; } }
        public double Heave { get { return _pingInfoOwnShip.Heave; } }
        public double Heading { get { return _pingInfoOwnShip.Heading; } }
        public double Roll { get { return _pingInfoOwnShip.Roll; } }
        public double Pitch { get { return _pingInfoOwnShip.Pitch; } }
        public double VesselSpeed { get { return _pingInfoOwnShip.Speed; } }
        public double SoundVelocity;
        public double Temperature;
        public double VesselDistance;
        #endregion Public members

        /// <summary>
        /// This function is used to verify if it's the same ping
        /// </summary>
        public bool IsThisPing(ulong newTime)
        {
            // Matching is exact on the time value, so two pings with the same time are treated as
            // the same ping.
            if (newTime == PingTime)
                return true;
            return false;
        }

        public void MakeOwnshipDataReady()
        {
            _pingInfoOwnShip.PingTime = PingTime;
            // The ping time is written into the struct first so the manager fetches ownship values
            // for this ping; a null manager leaves the previous values in place.
            _ownShipMngr?.GetPingInfo( ref _pingInfoOwnShip);
        }

        public void VerifyPositionData()
        {
            // Validity checks exist only on IOwnShipManagerM; for any other manager, or none, the
            // ready flag keeps its current value.
            var ptr =_ownShipMngr as IOwnShipManagerM;
            if (ptr!=null)
            {
                if (!ptr.IsPositionValid())
                {
                    OwnShipPositionReady = false;
                    return;
                }
                // Ownship values are fetched only when the position is valid, so an invalid
                // position leaves older values in the getters.
                MakeOwnshipDataReady();
                OwnShipPositionReady = true;
            }
        }
        public void VerifyHeadingData()
        {
            var ptr = _ownShipMngr as IOwnShipManagerM;
            if (ptr != null)
            {
                // Heading is checked apart from position, so one flag can be true while the other
                // is false for the same ping.
                if (!ptr.IsHeadingValid())
                {
                    OwnShipHeadingReady = false;
                    return;
                }

                MakeOwnshipDataReady();
                OwnShipHeadingReady = true;
            }
        }
    }

}
