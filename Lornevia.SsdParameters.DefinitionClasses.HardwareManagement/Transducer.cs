using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.SsdParameters.DefinitionClasses.HardwareManagement
{
    /// <summary>
    /// A transducer definition: name, mounting, orientation and its offsets and rotations in the
    /// vessel frame, as a view hands it to the own-ship manager. It carries no extra offset, so
    /// the offsets with extra offset are the offsets themselves.
    /// </summary>
    public class Transducer : ITransducer2
    {
        public string Name { get; set; }
        public string Mounting { get; set; }
        public string CustomName { get; set; }
        public int SerialNumber { get; set; }
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public double ZOffset { get; set; }
        public double XRotation { get; set; }
        public double YRotation { get; set; }
        public double ZRotation { get; set; }
        public string Orientation { get; set; }

        public double XOffsetWithExtraOffset
        {
            get { return XOffset; }
        }

        public double YOffsetWithExtraOffset
        {
            get { return YOffset; }
        }

        public double ZOffsetWithExtraOffset
        {
            get { return ZOffset; }
            set { ZOffset = value; }
        }

        public void SetInstallationParameters(Vector1 offset, Vector1 alpha)
        {
            XOffset = offset.X;
            YOffset = offset.Y;
            ZOffset = offset.Z;
            XRotation = alpha.X;
            YRotation = alpha.Y;
            ZRotation = alpha.Z;
        }
    }
}
