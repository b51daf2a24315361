/*
 * Edits the hull unit's speed alarm limit, inhibit limit, inhibit overrule and hull unit type in a
 * form. It converts between the internal units of the hull unit configuration service and the
 * user's display units. On service acquisition the length and speed engineering units are created
 * and subscribed first; then the configuration is fetched and its values and limits are converted
 * for display. Accepting converts the edited values back and sends them in one update. A unit
 * change refreshes the unit labels and reloads the configuration, so the displayed values and
 * ranges follow the new unit.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.HullUnit
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using CommonAndInterfaces;
    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.Utility;
    using CommonWpfControls.FormBase;
    using LanguageManagement.LanguageTexts.Properties;
    using TopsideApiInterfaces.HullUnitControl;

    /// <summary>
    /// Holds the lower and upper bound of an editable value, already converted to display units,
    /// for binding.
    /// </summary>
    public struct MinMaxAttributes
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
    }
    
    public class HullUnitSettingsViewModel : FormControlViewModel
    {
        #region Data members

         /// <summary>
         /// Fetched from the service provider on first load and kept afterwards. It stays null
         /// until a load finds the service, and OnAcceptChanges requires it.
         /// </summary>
         private IHullUnitConfiguration _hullUnitConfiguration;
         
         private double _speedAlarmLimit;
         private double _inhibitLimit;
         private bool _inhibitOverrule;
         private List<string> _hullUnitTypes;
         private string _selectedHullUnitType;

         /// <summary>
         /// These are the starting labels, replaced by the engineering unit names once services are
         /// acquired.
         /// </summary>
         private string _lengthUnit = "m";
         private string _speedUnit = "m/s";
         /// <summary>
         /// These convert between internal and display values. They are created in
         /// ConfigureEngineeringUnit and used by every load and accept, so they must exist before
         /// either runs.
         /// </summary>
         protected EngineeringUnit LengthEngineeringUnit;
         protected EngineeringUnit SpeedEngineeringUnit;

         /// <summary>
         /// Held in a field so the same delegate instance is passed to both subscriptions and stays
         /// referenced for the view model's lifetime.
         /// </summary>
         private SubscriptionDataChanged _unitChangeSubscription;

         private MinMaxAttributes _inhibitLimitAttributes;
         private MinMaxAttributes _speedAlarmLimitAttributes;
         #endregion

         #region Constructors
         /// <summary>
         /// Initializes a new instance of the <see cref="HullUnitSettingsViewModel"/> class.
         /// </summary>
         public HullUnitSettingsViewModel(IFormService formService)
             : base(formService)
         {
             // The help id must correspond with a HTML file in \WhatsUp\Help\HTML. The HTML file has the form helpid.HTML.
             HelpId = "HullUnitDialog";

             Name = "HullUnitSettingsViewModel";
         }
         #endregion

         #region Service provider

         public override void OnAcquireServices(object[] parameters)
         {
             // Without a service provider nothing is loaded, and the form keeps its starting
             // values.
             if (ServiceProvider != null)
             {
                 // Units are configured before the configuration is read, because
                 // GetHullUnitConfiguration converts through them.
                 ConfigureEngineeringUnit();
                 GetHullUnitConfiguration();
             }
         }

         private void GetHullUnitConfiguration()
         {
             // The service is looked up only while the field is null; later calls, such as after a
             // unit change, reuse it. If the provider has no such service, every step below is
             // skipped.
             if (_hullUnitConfiguration == null)
             {
                 _hullUnitConfiguration = ServiceProvider.GetService(typeof(IHullUnitConfiguration)) as IHullUnitConfiguration;
             }
             if (_hullUnitConfiguration != null)
             {
                 var hullUnitConfiguration = _hullUnitConfiguration.GetHullUnitConfiguration();

                 // Each limit is converted with the same unit as its value, so bounds and value
                 // stay comparable on screen.
                 SpeedAlarmLimitAttributes =
                     new MinMaxAttributes
                     {
                         Maximum = SpeedEngineeringUnit.DisplayValue(hullUnitConfiguration.SpeedAlarmLimit.Maximum),
                         Minimum = SpeedEngineeringUnit.DisplayValue(hullUnitConfiguration.SpeedAlarmLimit.Minimum)
                     };

                 InhibitLimitAttributes =
                     new MinMaxAttributes
                     {
                         Maximum = LengthEngineeringUnit.DisplayValue(hullUnitConfiguration.InhibitLimit.Maximum),
                         Minimum = LengthEngineeringUnit.DisplayValue(hullUnitConfiguration.InhibitLimit.Minimum)
                     };

                 // The property setters set HasChanges, so it is cleared after loading or
                 // refreshing.
                 SpeedAlarmLimit = SpeedEngineeringUnit.DisplayValue(hullUnitConfiguration.SpeedAlarmLimit.Value);
                 InhibitLimit = LengthEngineeringUnit.DisplayValue(hullUnitConfiguration.InhibitLimit.Value);
                 InhibitOverrule = hullUnitConfiguration.InhibitOverrule;
                 // The type list is assigned before the selection, so the selected entry is set
                 // against the current list; assigning the list does not mark changes.
                 HullUnitTypes = hullUnitConfiguration.HullUnitTypes;
                 SelectedHullUnitType = hullUnitConfiguration.SelectedHullUnitType;
                 HasChanges = false;
             }
         }

        

        private void ConfigureEngineeringUnit()
        {
            // New unit objects are made on each call; Unit gives the display name shown next to
            // the value fields.
            LengthEngineeringUnit = new EngineeringUnit("Length", ServiceProvider);
            SpeedEngineeringUnit = new EngineeringUnit("Speed", ServiceProvider);

            LengthUnit = LengthEngineeringUnit.Unit;
            SpeedUnit = SpeedEngineeringUnit.Unit;

            _unitChangeSubscription = OnUnitChange;

            // A unit is subscribed only if it implements ISubscriptionServer; otherwise its unit
            // changes do not reach OnUnitChange.
            var service = LengthEngineeringUnit as ISubscriptionServer;
            if (service != null)
            {
                service.Subscribe(_unitChangeSubscription);
            }
            service = SpeedEngineeringUnit as ISubscriptionServer;
            if (service != null)
            {
                service.Subscribe(_unitChangeSubscription);
            }
        }
        #endregion

        #region Happenings...

        /// <summary>
        /// Sends the edited hull unit settings to the hull unit configuration.
        /// </summary>
        /// <returns>Always true.</returns>
        public override bool OnAcceptChanges()
        {
            // Display values are converted back to internal units. This requires OnAcquireServices
            // to have created the units and found the configuration service.
            var scaledSpeedAlarmValue = SpeedEngineeringUnit.InternalValue(SpeedAlarmLimit);
            var scaledInhibitValue = LengthEngineeringUnit.InternalValue(InhibitLimit);

            _hullUnitConfiguration.UpdateHullUnitConfiguration(new HullUnitConfigurationUpdate
                {
                    SpeedAlarmLimit = scaledSpeedAlarmValue, 
                    InhibitLimit = scaledInhibitValue, 
                    InhibitOverrule = InhibitOverrule, 
                    SelectedHullUnitType = SelectedHullUnitType
                });

            // Cleared after sending, as after a load.
            HasChanges = false;
            return true;
        }

         private void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
         {
             // Labels are refreshed first, then the configuration is reloaded and converted with
             // the new unit. This overwrites any unsaved edits and clears HasChanges.
             LengthUnit = LengthEngineeringUnit.Unit;
             SpeedUnit = SpeedEngineeringUnit.Unit;
             GetHullUnitConfiguration();
         }
         #endregion

         #region Bindings...

         public MinMaxAttributes InhibitLimitAttributes
         {
             get { return _inhibitLimitAttributes; }
             set
             {
                 _inhibitLimitAttributes = value;
                 OnPropertyChanged("InhibitLimitAttributes");
             }
         }

         public MinMaxAttributes SpeedAlarmLimitAttributes
         {
             get { return _speedAlarmLimitAttributes; }
             set
             {
                 _speedAlarmLimitAttributes = value;
                 OnPropertyChanged("SpeedAlarmLimitAttributes");
             }
         }

         /// <summary>
         /// Gets or sets the speed alarm limit.
         /// </summary>
         /// <value>
         /// The speed alarm limit.
         /// </value>
         public double SpeedAlarmLimit
         {
             get
             {
                 return _speedAlarmLimit;
             }
             set
             {
                 _speedAlarmLimit = value;
                 OnPropertyChanged("SpeedAlarmLimit");
                 // Any assignment, including an unchanged value, marks the form changed; a
                 // reload clears the mark afterwards.
                 HasChanges = true;
             }
         }

         /// <summary>
         /// Gets or sets the length unit.
         /// </summary>
         /// <value>
         /// The length unit.
         /// </value>
         public string LengthUnit
         {
             get
             {
                 return _lengthUnit;
             }
             // Only the view model sets the length label; it follows LengthEngineeringUnit.Unit.
             private set
             {
                 _lengthUnit = value;
                 OnPropertyChanged("LengthUnit");
             }
         }

         /// <summary>
         /// Gets or sets the speed unit.
         /// </summary>
         /// <value>
         /// The speed unit.
         /// </value>
         public string SpeedUnit
         {
             get
             {
                 return _speedUnit;
             }
             set
             {
                 _speedUnit = value;
                 OnPropertyChanged("SpeedUnit");
             }
         }

         /// <summary>
         /// Gets or sets the inhibit limit.
         /// </summary>
         /// <value>
         /// The inhibit limit.
         /// </value>
         public double InhibitLimit
         {
             get
             {
                 return _inhibitLimit;
             }
             set
             {
                 _inhibitLimit = value;
                 OnPropertyChanged("InhibitLimit");
                 // As with SpeedAlarmLimit, every assignment marks the form changed, including
                 // those made while loading.
                 HasChanges = true;
             }
         }

         /// <summary>
         /// Gets or sets a value indicating whether [inhibit overrule].
         /// </summary>
         /// <value>
         ///   <c>true</c> if [inhibit overrule]; otherwise, <c>false</c>.
         /// </value>
         public bool InhibitOverrule
         {
             get
             {
                 return _inhibitOverrule;
             }
             set
             {
                 _inhibitOverrule = value;
                 OnPropertyChanged("InhibitOverrule");
                 HasChanges = true;
             }
         }
         
         /// <summary>
         /// Gets or sets the hull unit types.
         /// </summary>
         /// <value>
         /// The hull unit types.
         /// </value>
         public List<string> HullUnitTypes
         {
             get
             {
                 return _hullUnitTypes;
             }
             // Replacing the list does not set HasChanges, unlike the edited values.
             set
             {
                 _hullUnitTypes = value;
                 OnPropertyChanged("HullUnitTypes");
             }
         }

         /// <summary>
         /// Gets or sets the selected hull unit type.
         /// </summary>
         /// <value>
         /// The selected hull unit type.
         /// </value>
         public string SelectedHullUnitType
         {
             get { return _selectedHullUnitType; }
             set
             {
                 _selectedHullUnitType = value;
                 OnPropertyChanged("SelectedHullUnitType");
                 // Marks changes on every assignment; a load clears the mark afterwards.
                 HasChanges = true;
             }
         }


         #endregion
     }
}
