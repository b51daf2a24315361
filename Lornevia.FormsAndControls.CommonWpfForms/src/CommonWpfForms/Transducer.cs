/*
 * Holds one transducer's names, serial number, mounting offsets and rotations as plain settable
 * properties. The parameterless constructor gives a blank transducer: the shared "none" text in
 * every text field and zero elsewhere. SetInstallationParameters then copies an offset vector and
 * a rotation vector onto the six offset and rotation properties in one call.
 */
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    internal partial class Transducer : ITransducer2, ITransducer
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
        /// <summary>
        /// Neither the constructor nor SetInstallationParameters writes these three, so they keep 0
        /// until set through their own setters.
        /// </summary>
        public double XOffsetWithExtraOffset { get; set; }
        public double YOffsetWithExtraOffset { get; set; }
        public double ZOffsetWithExtraOffset { get; set; }

        /// <summary>
        /// Every text field starts as the "none" text and all offsets and rotations at 0. The
        /// ...WithExtraOffset values are left at 0.
        /// </summary>
        public Transducer()
        {
            Name = ParameterText.General.NoneString;
            Mounting = ParameterText.General.NoneString;
            CustomName = ParameterText.General.NoneString;
            SerialNumber = 0;
            XOffset = 0d;
            YOffset = 0d;
            ZOffset = 0d;
            XRotation = 0d;
            YRotation = 0d;
            ZRotation = 0d;
            Orientation = ParameterText.General.NoneString;
        }

        /// <summary>
        /// Takes the installation offset and rotation of the transducer.
        /// </summary>
        public void SetInstallationParameters(Vector1 offset, Vector1 alpha)
        {
            // Each vector's X, Y and Z go to the matching axis, so an offset of (1, 2, 3) gives
            // XOffset 1, YOffset 2 and ZOffset 3, and alpha fills the rotations the same way.
            XOffset = offset.X;
            YOffset = offset.Y;
            ZOffset = offset.Z;
            XRotation = alpha.X;
            YRotation = alpha.Y;
            ZRotation = alpha.Z;
        }
    }
}
