namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// The parameters a transducer publishes: its installation offsets and rotations and, for a
    /// towed transducer, the towed body's sensor values.
    /// </summary>
    public partial class Transducer
    {
        /// <summary>
        /// Publishes the parameters afresh, so a second call does not add them twice.
        /// </summary>
        public void InitializeTransducerParameters()
        {
            CleanupParameters();

            // Named as LoadConfiguration reads them (prefix "Transducer"), so the auto-save's keys
            // are the ones the next start loads; the current values are the defaults.
            Add(Location.Installation.OffsetX.Initialize("TransducerOffsetX", "Transducer offset relative origo in meters", Location.Installation.OffsetX, -300, 300, 0));
            Add(Location.Installation.OffsetY.Initialize("TransducerOffsetY", "Transducer offset relative origo in meters", Location.Installation.OffsetY, -300, 300, 0));
            Add(Location.Installation.OffsetZ.Initialize("TransducerOffsetZ", "Transducer offset relative origo in meters", Location.Installation.OffsetZ, -300, 300, 0));
            Add(Location.Installation.AlphaX.Initialize("TransducerAlphaX", "Transducer rotation around X", Location.Installation.AlphaX, -360, 360, 0));
            Add(Location.Installation.AlphaY.Initialize("TransducerAlphaY", "Transducer rotation around Y", Location.Installation.AlphaY, -360, 360, 0));
            Add(Location.Installation.AlphaZ.Initialize("TransducerAlphaZ", "Transducer rotation around Z", Location.Installation.AlphaZ, -360, 360, 0));

            if (TowedBody != null)
            {
                TowedBody.AddParametersToOwner(Add);
            }
        }
    }
}
