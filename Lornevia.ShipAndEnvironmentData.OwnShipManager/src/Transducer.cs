/*
 * Keeps one transducer's identity, mounting and installation geometry, with the three offsets and
 * three rotations held in Location.Installation, and loads or saves them through hierarchical
 * parameter storage. Each of the six offset and rotation setters rebuilds both vectors from the
 * current values with one component replaced. Each then calls SetInstallationParameters, which
 * raises InstallationParametersChanged with all six values. When Mounting is Towed,
 * InstantiateConfiguration creates a TowedBody; AcquireServices then creates a Layback seeded with
 * the current offsets and subscribed to that event, and the WithExtraOffset properties add its
 * offsets. LoadConfiguration must therefore run before AcquireServices, and ReleaseServices
 * removes the subscription again.
 */
using System;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using IParameterServerDN = Lornevia.CommonAndInterfaces.InteropInterfaces.IParameterServerDN;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public partial class Transducer : ParameterProviderComponent, IComponentRunControl, ITransducer2, IPersistStateDN
    {
        /// <summary>
        /// Null unless InstantiateConfiguration saw a Towed mounting; configuration, service and
        /// state methods all skip the towed body while it is null.
        /// </summary>
        public TowedBody TowedBody { get; private set; }
        /// <summary>
        /// Created only in AcquireServices and only when a towed body exists, so for other
        /// mountings the WithExtraOffset getters add nothing.
        /// </summary>
        public Layback Layback { get; private set; }
        /// <summary>
        /// Holds the installation offsets and rotations that the six geometry properties read and
        /// write; LoadConfiguration and SaveConfiguration hand it the storage under the name
        /// "Transducer".
        /// </summary>
        public Point Location = new Point();
        public Transducer()
        {
            // LoadConfiguration keeps this default when the stored TransducerMounting is empty.
            Mounting = enumTransducerMounting.HullMounted.ToString();
        }

        public string Name { get; set; }
        public string Mounting { get; set; }
        public string CustomName { get; set; }
        public int SerialNumber { get; set; }
        public double Temperature;
        public double SoundVelocity;
        public double Depth;
        private IGeoObjectsFactory _geoObjectsFactory;

        public event EventHandler InstallationParametersChanged;

        public double XOffset
        {
            get { return Location.Installation.OffsetX.Value; }
            // Combines the new X with the current Y, Z and rotations so one
            // SetInstallationParameters call rewrites all six values and raises a single
            // notification; the other five setters follow the same pattern.
            set 
            {
                var newOffset = new Vector1 { X = value, Y = YOffset, Z = ZOffset };
                SetInstallationParameters(newOffset , new Vector1 { X = XRotation, Y = YRotation, Z = ZRotation });
            }
        }

        public double YOffset
        {
            get { return Location.Installation.OffsetY.Value; }
            set
            {
                var newOffset = new Vector1 { X = XOffset, Y = value, Z = ZOffset };
                SetInstallationParameters(newOffset , new Vector1 { X = XRotation, Y = YRotation, Z = ZRotation });
            }
        }

        public double ZOffset
        {
            get { return Location.Installation.OffsetZ.Value; }
            set
            {
                var newOffset = new Vector1 { X = XOffset, Y = YOffset, Z = value };
                SetInstallationParameters(newOffset, new Vector1 {X=XRotation, Y =YRotation, Z =ZRotation });
            }
        }

        public double XRotation
        {
            get { return Location.Installation.AlphaX.Value; }
            set
            {
                var newAlpha = new Vector1 { X = value, Y = YRotation, Z = ZRotation };
                SetInstallationParameters(new Vector1 { X = XOffset, Y = YOffset, Z =ZOffset}, newAlpha);
            }
        }

        public double YRotation
        {
            get { return Location.Installation.AlphaY.Value; }
            set
            {
                var newAlpha = new Vector1 { X = XRotation, Y = value, Z = ZRotation };
                SetInstallationParameters(new Vector1 {X=XOffset, Y = YOffset, Z = ZOffset}, newAlpha);
            }
        }

        public double ZRotation
        {
            get { return Location.Installation.AlphaZ.Value; }
            set 
            {
                var newAlpha = new Vector1 { X = XRotation, Y = YRotation, Z = value };
                SetInstallationParameters(new Vector1 { X = XOffset, Y=YOffset, Z=ZOffset }, newAlpha); 
            }
        }

        public string Orientation { get; set; }
        
        /// <summary>
        /// Installation X plus the layback's X when a layback exists; for example 2.0 installed
        /// plus 15.0 layback gives 17.0. The Y variant below works the same way.
        /// </summary>
        public double XOffsetWithExtraOffset
        {
            get
            {
                double xOffset = XOffset;
                if (Layback != null)
                {
                    xOffset += Layback.XOffset;
                }
                return xOffset;
            }
        }

        public double YOffsetWithExtraOffset
        {
            get
            {
                double yOffset = YOffset;
                if (Layback != null)
                {
                    yOffset += Layback.YOffset;
                }
                return yOffset;
            }
        }

        /// <summary>
        /// Unlike X and Y, the Z variant does not read ZOffset: it starts from this stored value,
        /// which stays 0 until something sets ZOffsetWithExtraOffset (TransducerChannel sets it to
        /// ZOffset, or ZOffset plus the drop keel value).
        /// </summary>
        private double _zOffsetWithoutLayback;
        public double ZOffsetWithExtraOffset
        {
            get
            {
                // The setter stores the value without layback, so writing 3.0 with a layback Z of
                // 10.0 reads back as 13.0.
                var zOffset = _zOffsetWithoutLayback;
                if (Layback != null)
                {
                    zOffset += Layback.ZOffset;
                }
                return zOffset;
            }
            set
            {
                _zOffsetWithoutLayback = value;
            }
        }

        /// <summary>
        /// Adopts each offset reported with a ping only when it differs from the stored one by more
        /// than 0.1, so a stored 1.00 with a ping of 1.05 is kept while 1.20 replaces it. Values go
        /// straight into Location.Installation, and this method itself does not raise
        /// InstallationParametersChanged.
        /// </summary>
        public void HandleNewPingInfo(SPingInfo pingInfo)
        {
            if(Math.Abs(pingInfo.TransducerOffsetX - Location.Installation.OffsetX.Value) > 0.1)
            {
                Location.Installation.OffsetX.Value = pingInfo.TransducerOffsetX;
            }
            if (Math.Abs(pingInfo.TransducerOffsetY - Location.Installation.OffsetY.Value) > 0.1)
            {
                Location.Installation.OffsetY.Value = pingInfo.TransducerOffsetY;
            }
            if (Math.Abs(pingInfo.TransducerOffsetZ - Location.Installation.OffsetZ.Value) > 0.1)
            {
                Location.Installation.OffsetZ.Value = pingInfo.TransducerOffsetZ;
            }
        }

        private void Transducer_ParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            NotifyClientsOfTransducerParameterChanged(); 
        }

        /// <summary>
        /// Reads the six values back from Location after they were set, so listeners receive the
        /// stored geometry rather than the arguments passed in.
        /// </summary>
        private void NotifyClientsOfTransducerParameterChanged()
        {
            if (InstallationParametersChanged != null)
            {
                InstallationParametersChanged(this, new TransformationEventArgs(0, XOffset, YOffset, ZOffset, XRotation, YRotation, ZRotation));
            }
        }

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            // Null storage leaves every field untouched and reports false; otherwise the method
            // returns true.
            if (stg == null) return false;

            var name = stg.GetValue("TransducerName", "");
            Name = name;
            // The transducer name also becomes the component name of the parameter provider base.
            base.ComponentName = name;
            string mounting = stg.GetValue("TransducerMounting", "");
            CustomName = stg.GetValue("TransducerCustomName", "");
            SerialNumber = stg.GetValue("TransducerSerialNumber", 0);
            Orientation = stg.GetValue("TransducerOrientation", "");
            if (!string.IsNullOrEmpty(mounting))
            {
                Mounting = mounting;
            }

            // Needs Mounting already updated, so a stored Towed mounting creates the TowedBody
            // before it is asked to load its own configuration below.
            InstantiateConfiguration();

            if (TowedBody != null)
            {
                TowedBody.LoadConfiguration(stg); 
            }
            // Loaded after InstantiateConfiguration, so a towed transducer has auto-save of its
            // installation turned off first.
            Location.LoadConfiguration(stg, "Transducer");
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            _geoObjectsFactory = new GeoObjectsFactory();

            if (TowedBody != null)
            {
                // A towed body that fails to acquire its services makes the whole call fail before
                // any layback is created.
                if (!TowedBody.AcquireServices(integrator)) 
                    return false;
                
                // The layback starts from the offsets present now and then follows later changes
                // through the event subscription below.
                Layback = new Layback(new Vector3(XOffset, YOffset, ZOffset));
                if (Layback != null)
                {
                    Layback.OnAcquireServices(integrator);
                    InstallationParametersChanged += Layback.TransducerInstallationUpdateEvent;
                }
            }
            return true;
        }

        /// <summary>
        /// Releases parameters and Location first; for a towed transducer the layback is
        /// unsubscribed before it is told to release, then the towed body is released.
        /// </summary>
        public bool ReleaseServices()
        {
            CleanupParameters();
            Location.ReleaseServices();

            if (TowedBody != null)
            {
                if (Layback != null)
                {
                    InstallationParametersChanged -= Layback.TransducerInstallationUpdateEvent;
                    Layback.OnReleaseServices();
                }

                TowedBody.ReleaseServices();
            }
            _geoObjectsFactory = null;
            return true;
        }

        /// <summary>
        /// Offset is written before alpha and listeners are notified once, after both, so the event
        /// carries both new vectors.
        /// </summary>
        public void SetInstallationParameters(Vector1 offset, Vector1 alpha)
        {
            Location.SetInstallationOffset(offset);
            Location.SetInstallationAlpha(alpha);

            NotifyClientsOfTransducerParameterChanged();
        }

        /// <summary>
        /// Result stays 0 unless the towed body supplies its own; without a towed body nothing is
        /// loaded here.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            if (TowedBody != null)
            {
                TowedBody.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
            }
        }

        /// <summary>
        /// Mirrors LoadState_r: only a towed body saves state.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            if (TowedBody != null)
            {
                TowedBody.SaveState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
            }
        }

        /// <summary>
        /// Identity keys are written only to non-null storage, while Location and the towed body
        /// receive stg either way.
        /// </summary>
        public void SaveConfiguration(IHierarchicalParameterStg stg)
        {
            if (stg != null)
            {
                stg.SetValue("TransducerName", Name);
                stg.SetValue("TransducerMounting", Mounting);
                stg.SetValue("TransducerCustomName", CustomName);
                stg.SetValue("TransducerSerialNumber", SerialNumber);
                stg.SetValue("TransducerOrientation", Orientation);
            }
            Location.SaveConfiguration(stg, "Transducer");

            if (TowedBody != null)
            {
                TowedBody.SaveConfiguration(stg);
            }
        }

        /// <summary>
        /// Only true has an effect: it tags the three offsets as relative to TransducerOrigo;
        /// rotations are never tagged and false changes nothing.
        /// </summary>
        internal void SetPathRelative(bool relative)
        {
            if (relative)
            {
                Location.Installation.OffsetX.UpdateAttribute("RelativeTo", "TransducerOrigo");
                Location.Installation.OffsetY.UpdateAttribute("RelativeTo", "TransducerOrigo");
                Location.Installation.OffsetZ.UpdateAttribute("RelativeTo", "TransducerOrigo");
            }
        }

        public void InstantiateConfiguration()
        {
            // Compares against the enum name as a string; each call with a Towed mounting creates
            // a fresh TowedBody, replacing any earlier one.
            if (enumTransducerMounting.Towed.ToString() == Mounting)
            {
                TowedBody = new TowedBody();
                //Installation parameter cannot be loaded 
                //from user's configuration for a towed transducer.
                if (Location != null && Location.Installation != null)
                {
                    Location.Installation.IsAutoSaveConfig = false;
                }
            }
        }
    }
}
