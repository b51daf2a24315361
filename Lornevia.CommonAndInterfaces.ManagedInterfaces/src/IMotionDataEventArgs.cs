using System;

// ReSharper disable once CheckNamespace - Necessary due to other usage
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    // ReSharper restore once CheckNamespace 

    public interface IMotionDataEventArgs
    {
        // Usec time
        UInt64 Time { get; }

        // Degrees
        double Roll { get; }

        // Degrees, down positive
        double Pitch { get; }

        // Metres
        double Heave { get; }

        // Degrees
        double Heading { get; }
    }
}
