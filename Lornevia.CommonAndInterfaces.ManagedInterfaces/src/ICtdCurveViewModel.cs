/*
 * View model for a sound velocity against depth curve. It takes a stored profile, a profile still
 * being measured, and the current depth and velocity point, plus drawing size, zoom and axis
 * limits.
 */
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICtdCurveViewModel
    {
        void SetMaximumDisplayedDepth(double? maximumDisplayedDepth);
        void SetSoundVelocityDepthProfile(double[] profile);
        void SetSoundVelocityDepthProfileBeingMeasured(double[] profile);
        void SetCurrentSoundVelocity(double depth, double soundVelocity);

        void SetDrawingSize(Size newSize);

        bool EnableZoom { get; set; }
        double? MaximumDepth { get; set; }
        double MinimumSoundVelocity { get; set; }
        double MaximumSoundVelocity { get; set; }
    }
}
