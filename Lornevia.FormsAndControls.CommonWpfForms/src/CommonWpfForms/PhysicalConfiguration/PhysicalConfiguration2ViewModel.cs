namespace Lornevia.FormsAndControls.CommonWpfForms.PhysicalConfiguration
{
    using System;
    using System.Windows;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
    using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

    /// <summary>
    /// The PhysicalConfiguration2ViewModel class.
    /// </summary>
    public class PhysicalConfiguration2ViewModel : FormViewModel
    {
        // Show for crane and winch value
        private Visibility _showCraneWinch;

        // Show for GPS value
        private Visibility _showGps;

        // Setup for Ownship/Vessel/CraneAndWinchOffsetX
        private readonly DoubleParameterProxy _craneOffsetX = new DoubleParameterProxy();

        // Setup for Ownship/Vessel/CraneAndWinchOffsetY
        private readonly DoubleParameterProxy _craneOffsetY = new DoubleParameterProxy();

        // Setup for Ownship/Vessel/CraneAndWinchOffsetZ
        private readonly DoubleParameterProxy _craneOffsetZ = new DoubleParameterProxy();

        // Setup for Ownship/Vessel/GPSOffsetX
        private readonly DoubleParameterProxy _gpsOffsetX = new DoubleParameterProxy();

        // Setup for Ownship/Vessel/GPSOffsetY
        private readonly DoubleParameterProxy _gpsOffsetY = new DoubleParameterProxy();

        // Setup for Ownship/Vessel/GPSOffsetZ
        private readonly DoubleParameterProxy _gpsOffsetZ = new DoubleParameterProxy();

        /// <summary>
        /// Fixed bounds exposed read-only for binding. The offset range is asymmetric (-50 to 100),
        /// while rotation is symmetric (-180 to 180).
        /// </summary>
        private double _offsetMaximum = 100;
        private double _offsetMinimum = -50;
        private double _rotationMaximum = 180;
        private double _rotationMinimum = -180;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PhysicalConfiguration2ViewModel" /> class.
        /// </summary>
        public PhysicalConfiguration2ViewModel()
        {
            HelpId = "PhysicalConfiguration2";
        }

        /// <summary>
        /// Method to acquire services
        /// </summary>
        /// <param name="serviceProvider">The ServiceProvider object</param>
        /// <param name="parameters">Array of parameters</param>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            // Both sections start Visible, because Visible is the zero value of Visibility. They
            // are collapsed only when the launch info lacks the matching key, so a missing key
            // hides the section.
            if (!LaunchInfo.Contains("GPS"))
            {
                ShowGps = Visibility.Collapsed;
            }

            if (!LaunchInfo.Contains("Crane"))
            {
                ShowCraneWinch = Visibility.Collapsed;
            }

            // Visibility is settled before base acquisition runs.
            base.AcquireServices(serviceProvider, parameters);
        }

        /// <summary>
        /// Accepts the changes made in the form.
        /// </summary>
        /// <returns>true if apply was successful</returns>
        protected override bool AcceptChanges()
        {
            return base.AcceptChanges();
        }

        /// <summary>
        ///     Initialization of parameters and setting up event handlers
        /// </summary>
        protected override void InitializeParameters()
        {
            // All six parameters are registered and subscribed even when their section is
            // collapsed. Each path is the own-ship prefix plus a fixed "/Vessel/..." suffix.
            ParameterSet.Add(_craneOffsetX.Initialize(EKText.OwnShipString + "/Vessel/CraneAndWinchOffsetX"));
            ParameterSet.Add(_craneOffsetY.Initialize(EKText.OwnShipString + "/Vessel/CraneAndWinchOffsetY"));
            ParameterSet.Add(_craneOffsetZ.Initialize(EKText.OwnShipString + "/Vessel/CraneAndWinchOffsetZ"));
            ParameterSet.Add(_gpsOffsetX.Initialize(EKText.OwnShipString + "/Vessel/GPSOffsetX"));
            ParameterSet.Add(_gpsOffsetY.Initialize(EKText.OwnShipString + "/Vessel/GPSOffsetY"));
            ParameterSet.Add(_gpsOffsetZ.Initialize(EKText.OwnShipString + "/Vessel/GPSOffsetZ"));

            // Handlers are attached before Subscribe, so values delivered by the subscription
            // reach the bindings.
            _craneOffsetX.ValueChangeEvent += CraneOffsetXValueChangeEvent;
            _craneOffsetY.ValueChangeEvent += CraneOffsetYValueChangeEvent;
            _craneOffsetZ.ValueChangeEvent += CraneOffsetZValueChangeEvent;
            _gpsOffsetX.ValueChangeEvent += GpsOffsetXValueChangeEvent;
            _gpsOffsetY.ValueChangeEvent += GpsOffsetYValueChangeEvent;
            _gpsOffsetZ.ValueChangeEvent += GpsOffsetZValueChangeEvent;

            ParameterSet.Subscribe(ServerApplicationPrefix);

            base.InitializeParameters();
        }

        /// <summary>
        /// Value change event for craneoffsetX. Update property value and notify changed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="args">The args object</param>
        private void CraneOffsetXValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A stale value only enables Apply and does not refresh the displayed offset.
            if (args.changeType == ChangeType.Stale)
            {
                ApplyIsEnabled = true;
                return;
            }

            // The name must match the bound property exactly, or the view keeps showing the old
            // value.
            Notify("CraneXoffset");
        }

        /// <summary>
        /// Value change event for craneoffsetY. Update property value and notify changed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="args">The args object</param>
        private void CraneOffsetYValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Stale)
            {
                ApplyIsEnabled = true;
                return;
            }

            Notify("CraneYoffset");
        }

        /// <summary>
        /// Value change event for craneoffsetZ. Update property value and notify changed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="args">The args object</param>
        private void CraneOffsetZValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Stale)
            {
                ApplyIsEnabled = true;
                return;
            }

            Notify("CraneZoffset");
        }

        /// <summary>
        /// Value change event for GpsOffsetX. Update property value and notify changed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="args">The args object</param>
        private void GpsOffsetXValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Stale)
            {
                ApplyIsEnabled = true;
                return;
            }

            Notify("GpsXoffset");
        }

        /// <summary>
        /// Value change event for GpsOffsetY. Update property value and notify changed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="args">The args object</param>
        private void GpsOffsetYValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Stale)
            {
                ApplyIsEnabled = true;
                return;
            }

            Notify("GpsYoffset");
        }

        /// <summary>
        /// Value change event for GpsOffsetZ. Update property value and notify changed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="args">The args object</param>
        private void GpsOffsetZValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Stale)
            {
                ApplyIsEnabled = true;
                return;
            }

            Notify("GpsZoffset");
        }

        /// <summary>
        /// Gets or sets the  show for crane and winch
        /// </summary>
        public Visibility ShowCraneWinch
        {
            // The setter raises a notification even when the value is unchanged.
            get { return _showCraneWinch; }
            set
            {
                _showCraneWinch = value;
                Notify("ShowCraneWinch");
            }
        }

        /// <summary>
        /// Gets or sets the  show for gps
        /// </summary>
        public Visibility ShowGps
        {
            get { return _showGps; }
            set
            {
                _showGps = value;
                Notify("ShowGps");
            }
        }

        /// <summary>
        ///     Gets or set the CraneOffset for the X axis
        /// </summary>
        public double CraneXoffset
        {
            // The value is read from the proxy on every get and not cached here. The setter raises
            // no notification itself; the refresh arrives through the proxy's value change
            // handler.
            get { return _craneOffsetX.GetValue(); }
            set { _craneOffsetX.SetValue(value); }
        }

        /// <summary>
        ///     Gets or set the CraneOffset for the Y axis
        /// </summary>
        public double CraneYoffset
        {
            get { return _craneOffsetY.GetValue(); }
            set { _craneOffsetY.SetValue(value); }
        }

        /// <summary>
        ///     Gets or set the CraneOffset for the Z axis
        /// </summary>
        public double CraneZoffset
        {
            get { return _craneOffsetZ.GetValue(); }
            set { _craneOffsetZ.SetValue(value); }
        }

        /// <summary>
        ///     Gets or set the Gps Offset for the X axis
        /// </summary>
        public double GpsXoffset
        {
            get { return _gpsOffsetX.GetValue(); }
            set { _gpsOffsetX.SetValue(value); }
        }

        /// <summary>
        ///     Gets or set the Gps Offset for the Y axis
        /// </summary>
        public double GpsYoffset
        {
            get { return _gpsOffsetY.GetValue(); }
            set { _gpsOffsetY.SetValue(value); }
        }

        /// <summary>
        ///     Gets or set the Gps Offset for the Z axis
        /// </summary>
        public double GpsZoffset
        {
            get { return _gpsOffsetZ.GetValue(); }
            set { _gpsOffsetZ.SetValue(value); }
        }

        /// <summary>
        /// Gets the OffsetMaximum value
        /// </summary>
        public Double OffsetMaximum
        {
            get { return _offsetMaximum; }
        }

        /// <summary>
        /// Gets the OffsetMinimum value
        /// </summary>
        public Double OffsetMinimum
        {
            get { return _offsetMinimum; }
        }

        /// <summary>
        /// Gets the RotationMaximum value
        /// </summary>
        public Double RotationMaximum
        {
            get { return _rotationMaximum; }
        }

        /// <summary>
        /// Gets the RotationMinimum value
        /// </summary>
        public Double RotationMinimum
        {
            get { return _rotationMinimum; }
        }
    }
}
