/*
 * Parameter set for a Lybin calculation. It covers sonar, pulse, target, environment, sound speed
 * and resolution settings, and can create a copy and set or compare a pulse form.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    public interface ILybinSetup {
        ILybinSetup CreateCopy();
        /// <summary>
        /// Compares against a pulse form given as an int, the same form that SetPmPulseForm takes.
        /// </summary>
        bool IsEqualPmPulseForm(int pmPulseForm);
        void SetPmPulseForm(int pmPulseForm);
        double PowerLevel { get; set; }
        double TxAmplitude { get; set; }
        double AmbientNoiseLevel { get; set; }
        double TargetStrength { get; set; }
        double TargetSpeed { get; set; }
        double WindSpeed { get; set; }
        double WaveHeight { get; set; }
        double BottomDepth { get; set; }
        int BottomType { get; set; }
        double SonarSpeed { get; set; }
        double SonarDepth { get; set; }
        double CentreFrequency { get; set; }
        double SourceLevel { get; set; }
        string PulseType { get; set; }
        double BandWidthFm { get; set; }
        double PulseLength { get; set; }
        double BeamWidth { get; set; }
        double Tilt { get; set; }
        double SonarRange { get; set; }
        /// <summary>
        /// A two-dimensional array whose layout is set by the implementation; the transducer sound
        /// speed is a separate scalar below.
        /// </summary>
        double[,] SoundSpeedProfile { get; set; }
		double SoundSpeedTransducer { get; set; }
        int RangeResolution { get; set; }
        int DepthResolution { get; set; }
        int NumberOfRays { get; set; }
    }
}
