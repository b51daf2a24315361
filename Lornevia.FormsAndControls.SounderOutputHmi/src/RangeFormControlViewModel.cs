/*
 * Loads one range pair from an echogram output configuration into two double proxies, offers
 * preset choice lists for them, and writes the edited pair back on accept. OnAcquireServices takes
 * the range type and the configuration from its parameters. It reads either the bottom or the
 * surface fields, picks the matching tables by depth unit string, seeds the proxies, and only then
 * hooks up their change handlers. Those handlers mark the form changed on applied edits.
 * OnAcceptChanges writes the proxy values into the same configuration object it was given, so
 * whoever holds that object sees the new values.
 */
#region Using Directives

using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.LanguageManagement.LanguageTexts;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Properties = Lornevia.LanguageManagement.LanguageTexts.Properties;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    /// <summary>
    /// Range and start-range editor for an echogram output. The choice lists depend on the range
    /// type and the depth unit.
    /// </summary>
    public class RangeFormControlViewModel : FormControlViewModel
    {
        #region Fields
        /// <summary>
        /// The entries in each table are in the depth unit chosen below; nothing converts them
        /// between units. Bottom start tables contain negative values, for starts above the bottom.
        /// </summary>
        readonly double[] _rangeSurfaceTableMeter = new double[] { 1, 2, 5, 10, 15, 25, 50, 75, 100, 150, 200, 250, 300, 400, 500, 750, 1000, 1500, 2500, 5000, 7500, 10000 };
        /// <summary>
        /// The feet and fathom tables hold 20 entries against 22 for metres, so positions do not
        /// line up between units.
        /// </summary>
        readonly double[] _rangeSurfaceTableFeet = new double[] { 15, 25, 50, 75, 100, 150, 250, 400, 600, 800, 1000, 1200, 1500, 2500, 5000, 7500, 10000, 15000, 25000, 50000 };
        readonly double[] _rangeSurfaceTableFathom = new double[] { 2, 5, 7, 10, 15, 25, 50, 75, 100, 125, 150, 200, 250, 500, 750, 1000, 1500, 2500, 5000, 7500 };

        /// <summary>
        /// Surface start tables hold 19 entries each and begin at 0, so the lowest listed start is
        /// the surface itself.
        /// </summary>
        readonly double[] _rangeStartSurfaceTableMeter = new double[] { 0, 2, 5, 7, 10, 15, 25, 50, 75, 100, 150, 250, 500, 750, 1000, 1500, 2500, 5000, 7500 };
        readonly double[] _rangeStartSurfaceTableFeet = new double[] { 0, 10, 15, 25, 50, 75, 100, 150, 250, 500, 750, 1000, 1500, 2500, 5000, 7500, 10000, 15000, 25000 };
        readonly double[] _rangeStartSurfaceTableFathom = new double[] { 0, 1, 2, 5, 7, 10, 15, 25, 50, 75, 100, 150, 250, 500, 750, 1000, 1500, 2500, 5000 };

        /// <summary>
        /// Bottom range tables hold 17 entries each, fewer than their surface counterparts.
        /// </summary>
        readonly double[] _rangeBottomTableMeter = new double[] { 2, 5, 10, 15, 25, 50, 75, 100, 150, 200, 250, 300, 400, 500, 750, 1000, 1500 };
        readonly double[] _rangeBottomTableFeet = new double[] { 10, 15, 25, 50, 75, 100, 150, 250, 400, 600, 800, 1000, 1200, 1500, 2500, 5000, 7500 };
        readonly double[] _rangeBottomTableFathom = new double[] { 1, 2, 5, 7, 10, 15, 25, 50, 75, 100, 125, 150, 200, 250, 500, 750, 1000 };

        /// <summary>
        /// Each bottom start table has 19 entries with 0 at index 10: ten negative values come
        /// before it and eight positive values after.
        /// </summary>
        readonly double[] _rangeStartBottomTableMeter = new double[] { -75, -50, -20, -15, -10, -7, -5, -3, -2, -1, 0, 1, 2, 3, 5, 7, 10, 15, 20 };
        readonly double[] _rangeStartBottomTableFeet = new double[] { -150, -100, -50, -25, -15, -10, -8, -6, -4, -2, 0, 2, 4, 6, 8, 10, 15, 25, 50 };
        readonly double[] _rangeStartBottomTableFathom = new double[] { -30, -20, -10, -8, -6, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6, 8, 10 };

        /// <summary>
        /// These point at one of the readonly tables once OnAcquireServices has picked them. They
        /// stay null for any other range type or when acquire returns early.
        /// </summary>
        double[] _startRangeValues;
        double[] _rangeValues;
        IEngineeringUnit _depthUnit;
        private DoubleParameterProxy _startRange;
        private DoubleParameterProxy _range;
        /// <summary>
        /// These hold the values loaded from the configuration at acquire time. Edits go to the
        /// proxies and OnAcceptChanges reads the proxies, so editing does not update these fields.
        /// </summary>
        public double StartRange;
        public double Range;
        string _startRangeHeader;
        string _rangeHeader;

        /// <summary>
        /// Set from parameters[2] and written to in OnAcceptChanges. While it is null, accept
        /// writes nothing.
        /// </summary>
        EchogramOutputConfiguration _echogramOutput = null;
        private EchogramElementViewModel.EnumRangeType _rangeType;
        #endregion

        public RangeFormControlViewModel(IFormService formService) 
            : base(formService)
        {
            Name = "RangeFormControlViewModel";
            // The proxies exist from construction, so OnAcquireServices can seed them. A proxy
            // assigned through RangeProxy or StartRangeProxy after acquire has no change handler,
            // so its applied edits do not set HasChanges.
            StartRangeProxy = new DoubleParameterProxy();
            RangeProxy = new DoubleParameterProxy();
        }

        #region FormControlViewModel members

        public override void OnAcquireServices(object[] parameters)
        {
            // A null parameter array returns before any field is set, so base.OnAcquireServices
            // does not run and the proxies stay unseeded. Otherwise the array needs at least three
            // entries.
            if (parameters == null) return;
            // Expected parameters: [0] is the range type, and [2] is the
            // EchogramOutputConfiguration. A wrong type there throws an invalid cast.
            _rangeType = (EchogramElementViewModel.EnumRangeType)parameters[0];
            _echogramOutput = (EchogramOutputConfiguration)parameters[2];
            // A null configuration also returns early, with no tables, no seeding, no handlers and
            // no base call.
            if (_echogramOutput == null) return;

            // The unit string decides the table set. Any unit other than "ft" or "fath" falls back
            // to the metre tables.
            _depthUnit = new EngineeringUnit(ParameterText.General.DepthString, ServiceProvider, "F0");

            // The range header is set for every range type. The start header is set only in the
            // Bottom and Surface branches below.
            RangeHeader = Properties.Resources.Range_Generic;

            // Any range type other than Bottom or Surface leaves the choice lists unset and Range
            // at 0.
            if (_rangeType == EchogramElementViewModel.EnumRangeType.Bottom)
            {
                Range = _echogramOutput.RangeBottom;
                StartRange = _echogramOutput.RangeBottomStart;
                StartRangeHeader = Properties.Resources.StartRelativeBottom;
                // Example: unit "fath" with Bottom gives 17 range choices from 1 to 1000 and start
                // choices from -30 to 10. Nothing here checks that the stored Range is one of the
                // listed values; it is seeded into the proxy as it is.
                if (_depthUnit.Unit == "ft")
                {
                    RangeValues = _rangeBottomTableFeet;
                    StartRangeValues = _rangeStartBottomTableFeet;
                }
                else if (_depthUnit.Unit == "fath")
                {
                    RangeValues = _rangeBottomTableFathom;
                    StartRangeValues = _rangeStartBottomTableFathom;
                }
                else
                {
                    RangeValues = _rangeBottomTableMeter;
                    StartRangeValues = _rangeStartBottomTableMeter;
                }
            }
            else if (_rangeType == EchogramElementViewModel.EnumRangeType.Surface)
            {
                // Surface reads only the surface fields, so this form neither shows nor changes
                // the bottom fields.
                Range = _echogramOutput.RangeSurface;
                StartRange = _echogramOutput.RangeSurfaceStart;
                StartRangeHeader = Properties.Resources.StartRelativeSurface;
                if (_depthUnit.Unit == "ft")
                {
                    RangeValues = _rangeSurfaceTableFeet;
                    StartRangeValues = _rangeStartSurfaceTableFeet;
                }
                else if (_depthUnit.Unit == "fath")
                {
                    RangeValues = _rangeSurfaceTableFathom;
                    StartRangeValues = _rangeStartSurfaceTableFathom;
                }
                else
                {
                    RangeValues = _rangeSurfaceTableMeter;
                    StartRangeValues = _rangeStartSurfaceTableMeter;
                }
            }

            // The proxies are seeded before the change handlers are hooked up, so loading the
            // stored values does not set HasChanges.
            _range.SetValue(Range);
            _startRange.SetValue(StartRange);

            _startRange.ValueChangeEvent += StartRange_ValueChangeEvent;
            _range.ValueChangeEvent += Range_ValueChangeEvent;

            // The base call comes last, after the proxies hold the stored values and the handlers
            // are attached.
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            base.OnReleaseServices();
        }

        /// <summary>
        /// Writes the edited values back into the shared configuration object, but only for the
        /// current range type.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            // With no configuration, as after an early return from acquire, accept runs only the
            // base logic.
            if (_echogramOutput == null) return base.OnAcceptChanges();

            if (_rangeType == EchogramElementViewModel.EnumRangeType.Bottom)
            {
                // Values come from the proxies, not from the Range and StartRange fields.
                _echogramOutput.RangeBottom = _range.GetValue();
                _echogramOutput.RangeBottomStart = _startRange.GetValue();
            }
            else if (_rangeType == EchogramElementViewModel.EnumRangeType.Surface)
            {
                // Example: a Surface form accepting 250 and 10 sets RangeSurface to 250 and
                // RangeSurfaceStart to 10, and leaves RangeBottom and RangeBottomStart as they
                // were.
                _echogramOutput.RangeSurface = _range.GetValue();
                _echogramOutput.RangeSurfaceStart = _startRange.GetValue();                
            }

            return base.OnAcceptChanges();
        }

        void Range_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only an applied change counts as an edit. Other change types leave HasChanges as it
            // is.
            if (ChangeType.Applied == args.changeType)
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// This follows the same rule as the range handler, so an applied edit in either proxy
        /// alone marks the form changed.
        /// </summary>
        void StartRange_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (ChangeType.Applied == args.changeType)
            {
                HasChanges = true;
            }
        }

        #endregion FormControlViewModel members

        #region Bindable Properties

        /// <summary>
        /// Arrays are assigned by reference, so the bound list is the table array itself, not a
        /// copy.
        /// </summary>
        public double[] StartRangeValues
        {
            get { return _startRangeValues; }
            set
            {
                _startRangeValues = value;
                OnPropertyChanged("StartRangeValues");
            }
        }

        public double[] RangeValues
        {
            get { return _rangeValues; }
            set
            {
                _rangeValues = value;
                OnPropertyChanged("RangeValues");
            }
        }

        public string StartRangeHeader
        {
            get { return _startRangeHeader; }
            set
            {
                _startRangeHeader = value;
                OnPropertyChanged("StartRangeHeader");
            }
        }        
        
        public string RangeHeader
        {
            get { return _rangeHeader; }
            set
            {
                _rangeHeader = value;
                OnPropertyChanged("RangeHeader");
            }
        }

        /// <summary>
        /// Tables are chosen from the unit only in OnAcquireServices, so a unit set here later does
        /// not change RangeValues or StartRangeValues.
        /// </summary>
        public IEngineeringUnit DepthUnit
        {
            get { return _depthUnit; }
            set
            {
                _depthUnit = value;
                OnPropertyChanged("DepthUnit");
            }
        }

        public DoubleParameterProxy StartRangeProxy
        {
            get { return _startRange; }
            set
            {
                _startRange = value;
                OnPropertyChanged("StartRangeProxy");
            }
        }

        public DoubleParameterProxy RangeProxy
        {
            get { return _range; }
            set
            {
                _range = value;
                OnPropertyChanged("RangeProxy");
            }
        }    

        #endregion Bindable Properties
    }
}
