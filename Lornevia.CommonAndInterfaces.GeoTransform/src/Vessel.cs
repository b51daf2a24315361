/*
 * Keeps a vessel's pose, antenna offset and transducer mounting as matrices, and derives from them
 * the transforms between the world, vessel, transducer and ping frames. Setters store the raw
 * values, rebuild a base matrix (VesselMatrix, PingMatrix, AntennaOffsetMatrix or
 * TransducerMatrix) and mark every derived matrix stale through one shared DirtyFlag value. A
 * derived getter recomputes its cache only when its own bit is set, then clears that bit. Some
 * getters read other derived getters, so a single read may refresh a chain of caches. The antenna
 * offset must be set before the vessel pose, because the vessel matrix is built from the current
 * antenna offset matrix.
 */
using System;
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.FormsAndControls.CommonWpfControls;
using IMatrix = Lornevia.CommonAndInterfaces.ManagedInterfaces.IMatrix;
using IVector3 = Lornevia.CommonAndInterfaces.ManagedInterfaces.IVector3;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// Under the Shared policy, the MEF container gives every importer of IVessel the same
    /// instance, so a pose set by one consumer is seen by all of them.
    /// </summary>
    [Export(typeof(IVessel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Vessel : ObservableObject, IVessel
    {
        /// <summary>
        /// Each bit stands for one cached derived matrix. Base-matrix setters OR in All, and each
        /// getter clears only its own bit after it recomputes.
        /// </summary>
        [Flags]
        private enum DirtyFlag
        {
            None = 0,
            Vessel2World = 1 << 0,
            World2Vessel = 1 << 1,
            Transducer2World = 1 << 2,
            World2Transducer = 1 << 3,
            HorizontalVessel2World = 1 << 4,
            World2HorizontalVessel = 1 << 5,
            HorizontalTransducer2World = 1 << 6,
            World2HorizontalTransducer = 1 << 7,
            Ping2World = 1 << 8,
            World2Ping = 1 << 9,
            All = Vessel2World | World2Vessel | Transducer2World | World2Transducer | HorizontalVessel2World
                  | World2HorizontalVessel | HorizontalTransducer2World | World2HorizontalTransducer | Ping2World |World2Ping
        }

        /// <summary>
        /// These are lazily computed caches, valid only while the matching DirtyFlag bit is clear.
        /// </summary>
        private IMatrix _world2VesselMatrix;
        private IMatrix _ping2WorldMatrix;
        private IMatrix _transducer2WorldMatrix;
        private IMatrix _world2TransducerMatrix;
        private IMatrix _horizontalVessel2WorldMatrix;
        private IMatrix _world2HorizontalVesselMatrix;
        private IMatrix _horizontalTransducer2WorldMatrix;
        private IMatrix _world2HorizontalTransducerMatrix;

        private IVector3 _vesselPos;
        private GeoPos _projectionCenter;
        private double _vesselHeading;
        private double _vesselPitch;
        private double _vesselRoll;

        private IVector3 _antennaOffset;

        private IVector3 _transducerOffset;
        private double _transducerBearing;
        private double _transducerTilt;

        /// <summary>
        /// Starting at All makes the first read of each derived matrix compute it.
        /// </summary>
        private DirtyFlag _dirty = DirtyFlag.All;

        private double _transducerInstallationBearing;
        private double _transducerInstallationPitch;

        public Vessel()
        {
            _projectionCenter = new GeoPos(0, 0);
            // The antenna offset is set first because SetVesselPositionRotation reads
            // AntennaOffsetMatrix. PingMatrix stays null until SetArrayInstallationData is called.
            SetAntennaOffset(new Vector3(0, 0, 0));
            SetVesselPositionRotation(new Vector3(0, 0, 0), 0, 0, 0);
            SetTransducerOffset(new Vector3(0, 0, 0), 0, 0);
        }

        public void SetProjectionCenter(double latitude, double longitude)
        {
            // The value is only stored; no matrix in this class uses it, so no cache is marked
            // stale.
            _projectionCenter = new GeoPos(latitude, longitude);
        }

        public void SetAntennaOffset(IVector3 offset)
        {
            _antennaOffset = offset;
            // The translation is negated so the vessel matrix carries the antenna point to the
            // vessel position. With offset (1, 0, 2), the vessel-frame point (1, 0, 2) becomes (0,
            // 0, 0) before rotation and then lands on pos. VesselMatrix is not rebuilt here; the
            // new offset takes effect on the next SetVesselPositionRotation.
            AntennaOffsetMatrix = (Matrix)Matrix.Translation(-offset.X, -offset.Y, -offset.Z);
        }

        public void GetAntennaOffset(out IVector3 offset)
        {
            offset = _antennaOffset;
        }

        public void SetVesselPositionRotation(IVector3 pos, double heading, double pitch, double roll)
        {
            _vesselPos = pos;
            _vesselHeading = heading;
            _vesselPitch = pitch;
            _vesselRoll = roll;
            // Heading, pitch and roll are turned into a rotation through HPR and
            // HprExtensions.AsMatrix.
            var vesselRotationMatrix = CreateVesselRotationMatrix(heading, pitch, roll);
            var vesselPositionMatrix = CreateVesselPositionMatrix(pos);
            // Assigning VesselMatrix marks all derived caches stale and raises PropertyChanged.
            VesselMatrix = CreateVesselMatrix(vesselPositionMatrix, vesselRotationMatrix, AntennaOffsetMatrix);
        }

        public void GetVesselPositionRotation(out IVector3 pos, out double heading, out double pitch, out double roll)
        {
            pos = _vesselPos;
            heading = _vesselHeading;
            pitch = _vesselPitch;
            roll = _vesselRoll;
        }

        public void SetTransducerOffset(IVector3 offset, double bearing, double tilt)
        {
            _transducerOffset = offset;
            _transducerBearing = bearing;
            _transducerTilt = tilt;
            // Bearing rotates about Z and tilt about Y. This matrix feeds Transducer2WorldMatrix
            // only; Ping2WorldMatrix uses PingMatrix from the installation data instead.
            var transducerRotationMatrix = (Matrix)Matrix.RotationZ(bearing)*(Matrix)Matrix.RotationY(tilt);
            TransducerMatrix = transducerRotationMatrix*(Matrix)Matrix.Translation(offset);
        }

        public void GetTransducerOffset(out IVector3 offset, out double bearing, out double tilt)
        {
            offset = _transducerOffset;
            bearing = _transducerBearing;
            tilt = _transducerTilt;
        }

        /// <summary>
        /// Nothing in this class raises the event; callers invoke OnVesselChanged after they change
        /// the vessel.
        /// </summary>
        public event EventHandler VesselChanged;

        public void OnVesselChanged()
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot leave it null.
            var handler = VesselChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public void SetArrayInstallationData(OffsetAndRotation installation)
        {
            // Bearing and tilt are read back from the built matrix and stored before PingMatrix is
            // assigned, so handlers of the PingMatrix change notification already see the matching
            // values.
            var pingMatrix = InstallationMatrixHelper.OffsetAndRotationToMatrix4(installation);
            double bearing, tilt;
            InstallationMatrixHelper.GetTransducerBearingAndTilt(pingMatrix, out bearing, out tilt);
            TransducerInstallationBearing = bearing;
            TransducerInstallationPitch = tilt;

            PingMatrix = pingMatrix;
        }

        public double TransducerInstallationBearing
        {
            get { return _transducerInstallationBearing; }
            internal set { _transducerInstallationBearing = value; }
        }

        public double TransducerInstallationPitch
        {
            get { return _transducerInstallationPitch; }
            internal set { _transducerInstallationPitch = value; }
        }

        public GeoPos ProjectionCenter
        {
            get { return _projectionCenter; }
        }

        public double Heading
        {
            get { return _vesselHeading; }
        }
        
        public double Pitch
        {
            get { return _vesselPitch; }
        }

        public double Roll
        {
            get { return _vesselRoll; }
        }

        private IMatrix _vesselMatrix;
        public IMatrix VesselMatrix
        {
            get { return _vesselMatrix; }
            private set
            {
                // Any change here invalidates every cached derived matrix, including those that do
                // not depend on this one.
                _dirty |= DirtyFlag.All;
                _vesselMatrix = value;
                OnPropertyChanged("VesselMatrix");
            }
        }

        private IMatrix _pingMatrix;
        public IMatrix PingMatrix
        {
            get { return _pingMatrix; }
            private set
            {
                _dirty |= DirtyFlag.All;
                _pingMatrix = value;
                // The transmit direction is the third row of the rotation part (M31, M32, M33).
                // It is refreshed here so that it never lags behind the matrix.
                _transducerInstalledTransmitDirection = new Vector3(_pingMatrix.M31, _pingMatrix.M32, _pingMatrix.M33);
                OnPropertyChanged("PingMatrix");
            }
        }

        private Matrix _antennaOffsetMatrix;
        public Matrix AntennaOffsetMatrix
        {
            get { return _antennaOffsetMatrix; }
            private set
            {
                // This marks the caches stale, but VesselMatrix still holds the previous offset
                // until SetVesselPositionRotation runs again.
                _dirty |= DirtyFlag.All;
                _antennaOffsetMatrix = value;
                OnPropertyChanged("AntennaOffsetMatrix");
            }
        }

        private Matrix _transducerMatrix;
        public Matrix TransducerMatrix
        {
            get { return _transducerMatrix; }
            private set
            {
                _dirty |= DirtyFlag.All;
                _transducerMatrix = value;
                OnPropertyChanged("TransducerMatrix");
            }
        }

        public IMatrix ArrayMatrix
        {
            // A new rotation of -π/2 about Y is built on every read; it is not cached and does not
            // depend on any state.
            get { return Matrix.RotationY(-Math.PI / 2); }
        }

        public IMatrix World2VesselMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.World2Vessel))
                {
                    // The inverse of the vessel-to-world matrix, recomputed only after a base
                    // matrix has changed.
                    _world2VesselMatrix = Matrix.Invert(VesselMatrix);
                    _dirty &= ~DirtyFlag.World2Vessel;
                }
                return _world2VesselMatrix;
            }
        }

        public IMatrix HorizontalVessel2WorldMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.HorizontalVessel2World))
                {
                    _horizontalVessel2WorldMatrix = CreateHorizontalMatrix((Matrix)VesselMatrix);
                    _dirty &= ~DirtyFlag.HorizontalVessel2World;
                }
                return _horizontalVessel2WorldMatrix;
            }
        }

        public IMatrix World2HorizontalVesselMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.World2HorizontalVessel))
                {
                    // Reading through the HorizontalVessel2WorldMatrix property refreshes that
                    // cache first if it is stale.
                    _world2HorizontalVesselMatrix =
                        Matrix.Invert(HorizontalVessel2WorldMatrix);
                    _dirty &= ~DirtyFlag.World2HorizontalVessel;
                }
                return _world2HorizontalVesselMatrix;
            }
        }

        public IMatrix Transducer2VesselMatrix
        {
            // Returns the installation matrix itself, which is null until SetArrayInstallationData
            // runs.
            get { return _pingMatrix; }
        }

        private IVector3 _transducerInstalledTransmitDirection;
        public IVector3 TransducerInstalledTransmitDirection
        {
            get { return _transducerInstalledTransmitDirection; }
        }

        public IMatrix Ping2WorldMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.Ping2World))
                {
                    // The ping frame goes to the vessel frame, then to world; in these products
                    // the left factor acts first. _pingMatrix must already be set by
                    // SetArrayInstallationData.
                    _ping2WorldMatrix = (Matrix)_pingMatrix * (Matrix)VesselMatrix;
                    _dirty &= ~DirtyFlag.Ping2World;
                }
                return _ping2WorldMatrix;
            }            
        }

        public IMatrix Transducer2WorldMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.Transducer2World))
                {
                    // Uses TransducerMatrix from SetTransducerOffset, not the installation
                    // PingMatrix.
                    _transducer2WorldMatrix = TransducerMatrix*(Matrix)VesselMatrix;
                    _dirty &= ~DirtyFlag.Transducer2World;
                }
                return _transducer2WorldMatrix;
            }
        }

        public IMatrix World2TransducerMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.World2Transducer))
                {
                    // Reading the Transducer2WorldMatrix property refreshes that cache first if it
                    // is stale.
                    _world2TransducerMatrix = Matrix.Invert(Transducer2WorldMatrix);
                    _dirty &= ~DirtyFlag.World2Transducer;
                }
                return _world2TransducerMatrix;
            }
        }

        public IMatrix HorizontalTransducer2WorldMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.HorizontalTransducer2World))
                {
                    // Builds on Transducer2WorldMatrix, so a stale transducer-to-world cache is
                    // recomputed before the horizontal form is derived.
                    _horizontalTransducer2WorldMatrix = CreateHorizontalMatrix((Matrix)Transducer2WorldMatrix);
                    _dirty &= ~DirtyFlag.HorizontalTransducer2World;
                }
                return _horizontalTransducer2WorldMatrix;
            }
        }

        public IMatrix World2HorizontalTransducerMatrix
        {
            get
            {
                if (_dirty.HasFlag(DirtyFlag.World2HorizontalTransducer))
                {
                    // This ends a chain of three caches: Transducer2World, then
                    // HorizontalTransducer2World, then this inverse. Each link is refreshed only
                    // if its bit is set.
                    _world2HorizontalTransducerMatrix = Matrix.Invert(HorizontalTransducer2WorldMatrix);
                    _dirty &= ~DirtyFlag.World2HorizontalTransducer;
                }
                return _world2HorizontalTransducerMatrix;
            }
        }

        public static Matrix CreateVesselRotationMatrix(double heading, double pitch, double roll)
        {
            var hpr = new HPR(heading, pitch, roll);
            return HprExtensions.AsMatrix(hpr);
        }

        public static Matrix CreateVesselPositionMatrix(IVector3 pos)
        {
            return (Matrix)Matrix.Translation(pos);
        }

        public static Matrix CreateVesselMatrix(Matrix vesselPositionMatrix, Matrix vesselRotationMatrix,
            Matrix antennaOffsetMatrix)
        {
            // Applied left to right, the product removes the antenna offset, rotates by the
            // attitude, then translates to the vessel position.
            return antennaOffsetMatrix*vesselRotationMatrix*vesselPositionMatrix;
        }

        public static Matrix CreateTransducerOffsetMatrix(IVector3 offset, double bearing, double tilt)
        {
            var transducerRotationMatrix = (Matrix)Matrix.RotationZ(bearing)*(Matrix)Matrix.RotationY(tilt);
            return transducerRotationMatrix*(Matrix)Matrix.Translation(offset);
        }

        public static Matrix CreateTransducer2WorldMatrix(Matrix vesselMatrix, Matrix transducerMatrix)
        {
            return transducerMatrix*vesselMatrix;
        }

        public static Matrix CreateHorizontalTransducer2WorldMatrix(Matrix vesselMatrix, Matrix transducerMatrix)
        {
            // A static helper with no caching; it composes the same product as
            // Transducer2WorldMatrix and then takes the horizontal form.
            return CreateHorizontalMatrix(CreateTransducer2WorldMatrix(vesselMatrix, transducerMatrix));
        }

        /// <summary>
        /// The matrix is split into scale, rotation and translation, its rotation is corrected
        /// against the z axis, and it is rebuilt with unit scale and the original translation.
        /// </summary>
        private static Matrix CreateHorizontalMatrix(Matrix matrix)
        {
            IVector3 scaling;
            IQuaternion rotation;
            IVector3 translation;
            bool decompose = matrix.Decompose(out scaling, out rotation, out translation);
            if (!decompose)
            {
                // Throws when the matrix cannot be split into scale, rotation and translation, so
                // callers get no partial result.
                throw new InvalidOperationException("Can't decompose matrix");
            }

            // projectedZAxis is where the rotation sends UnitZ. For a rotation about z only, it
            // equals UnitZ, the correction below is identity and the rotation passes through
            // unchanged.
            IVector3 projectedZAxis = Vector3.Transform(Vector3.UnitZ, rotation);
            Quaternion horizontalRotation = (Quaternion)rotation*(Quaternion)Quaternion.RotationBetween(projectedZAxis, Vector3.UnitZ);

            // Scale is forced to 1, so any scaling in the input is dropped while the translation
            // is kept.
            return (Matrix)Matrix.AffineTransformation(1, horizontalRotation, translation);
        }
    }
}
