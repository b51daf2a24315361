/*
 * Defines the vessel pose model. Callers set a projection center, the vessel position with
 * heading, pitch and roll, and the transducer offset with bearing and tilt. They then read
 * matrices that map between the transducer, vessel, ping and world frames. Each setter has a
 * matching getter with out parameters. VesselChanged, with OnVesselChanged, lets listeners follow
 * updates.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IVessel
    {
        void SetProjectionCenter(double latitude, double longitude);
        void SetVesselPositionRotation(IVector3 pos, double heading, double pitch, double roll);
        void GetVesselPositionRotation(out IVector3 pos, out double heading, out double pitch, out double roll);
        IMatrix HorizontalTransducer2WorldMatrix { get; }
        IMatrix Transducer2WorldMatrix { get; }
        IMatrix Ping2WorldMatrix { get; }
        IMatrix HorizontalVessel2WorldMatrix { get; }
        IMatrix World2HorizontalTransducerMatrix { get; }
        IMatrix World2HorizontalVesselMatrix { get; }
        void SetTransducerOffset(IVector3 offset, double bearing, double tilt);
        void GetTransducerOffset(out IVector3 offset, out double bearing, out double tilt);

        event EventHandler VesselChanged;

        void OnVesselChanged();

        double Heading { get; }
        double Pitch { get; }
        double Roll { get; }
        GeoPos ProjectionCenter { get; }
        /// <summary>
        /// Takes the whole installation as one OffsetAndRotation, whereas SetTransducerOffset takes
        /// the offset, bearing and tilt as separate arguments.
        /// </summary>
        void SetArrayInstallationData(OffsetAndRotation installation);
        IMatrix Transducer2VesselMatrix { get; }
        IVector3 TransducerInstalledTransmitDirection { get; }
        double TransducerInstallationBearing { get; }
        double TransducerInstallationPitch { get; }
    }
}
