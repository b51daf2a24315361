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

            Add(Location.Installation.OffsetX);
            Add(Location.Installation.OffsetY);
            Add(Location.Installation.OffsetZ);
            Add(Location.Installation.AlphaX);
            Add(Location.Installation.AlphaY);
            Add(Location.Installation.AlphaZ);

            if (TowedBody != null)
            {
                TowedBody.AddParametersToOwner(Add);
            }
        }
    }
}
