using System;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// Receives a single target.
    /// </summary>
    public delegate void NewSingleTargetHandler(SingleTargetData singleTarget);

    /// <summary>
    /// The calibration's single-target source: announces each ping and each target detected in it.
    /// </summary>
    public class TargetSubscriber
    {
        public event NewSingleTargetHandler NewSingleTarget;
        public event EventHandler NewPingStarted;
    }
}
