namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A transducer with its identity, mounting, orientation and installation offsets and rotations.
    /// </summary>
    public interface ITransducer2 : ITransducer
    {
        string Name { get; set; }
        string Mounting { get; set; }
        string CustomName { get; set; }
        int SerialNumber { get; set; }
        double XOffset { get; set; }
        double YOffset { get; set; }
        double ZOffset { get; set; }
        double XRotation { get; set; }
        double YRotation { get; set; }
        double ZRotation { get; set; }
        string Orientation { get; set; }

        /// <summary>
        /// Offsets including the extra (layback) offset.
        /// </summary>
        double XOffsetWithExtraOffset { get; }
        double YOffsetWithExtraOffset { get; }
        double ZOffsetWithExtraOffset { get; set; }
    }
}
