/*
 * Controls discovery of and connection to a beamformer: browsing by IP address, listening,
 * disconnecting and releasing, with audio and system-info switches. Status and info arrive through
 * three events rather than through return values.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IBeamformerConnection
    {
        bool AudioOn { get; set; }

        bool BeamFormerRunning { get; }

        void CollectSystemInfo(bool collect);

        void StartBrowsingForBeamformer(string ipAddress);

        void StopBrowsingFormBeamformer();

        void DisconnectBeamformer();

        void StartBeamFormerListening();

        void StopBeamFormerListening();

        void Release();

        event TruMonitorStatusEventHandler OnTruMonitorStatus;

        event BeamFormerInfoEventHandler OnBeamFormerInfo;

        event NtrStatus OnNtrStatus;
    }
}
