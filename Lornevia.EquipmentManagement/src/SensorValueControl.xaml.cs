/*
 * Backs a WPF sensor-configuration panel whose properties feed XAML bindings through
 * PropertyChanged and switch named controls between shown, hidden and read-only states. The host
 * must call AcquireServices first: it stores the service provider, fetches the language manager
 * and only then builds the XAML tree, so setters that touch controls before that find them null
 * and skip them. Display names and sensor text are translated through the language manager, while
 * MeasurementUnit picks an engineering unit that converts ranges and manual values between display
 * and internal form. Raw external sensor values are mapped to readable labels through two lists
 * paired by index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.EquipmentManagement
{
    public partial class SensorValueControl : UserControl, INotifyPropertyChanged, IComponentRunControl
    {
        private IServiceProvider Integrator;
        /// <summary>
        /// Returns default(T) when no provider has been acquired, so callers before AcquireServices
        /// or after ReleaseServices get null for reference types.
        /// </summary>
        public T LocateService<T>()
        {
            if (Integrator != null)
                return (T)Integrator.GetService(typeof(T));
            return default(T);
        }

        /// <summary>
        /// Defaults to internal-sensor mode, which is the only mode that leaves channel, offset and
        /// installation-side controls untouched by the MeasurementType setter.
        /// </summary>
        private string measurementType = "IntSensorVal";
        public string SensorType { get; set; }
        public string MeasurementType
        {
            get
            {
                return measurementType;
            }
            set
            {
                try
                {
                    // The field is stored before any control is touched, so it keeps the new mode
                    // even if a later visibility change throws.
                    measurementType = value;

                    // Any mode other than IntSensorVal collapses the channel, offset and
                    // installation-side boxes; the mode-specific blocks below then adjust the
                    // rest.
                    if (measurementType != "IntSensorVal")
                    {
                        if (ChannelBox != null) ChannelBox.Visibility = Visibility.Collapsed;
                        if (OffsetBox != null) OffsetBox.Visibility = Visibility.Collapsed;
                        if (InstallationSideBox != null) InstallationSideBox.Visibility = Visibility.Collapsed;
                        
                    }
                    if (measurementType == "IntSensorVal")
                    {   
                        if (SensorTextBox != null) SensorTextBox.Visibility = Visibility.Collapsed;
                        if (ManualValueBox != null) ManualValueBox.Visibility = Visibility.Collapsed;
                        if (ExtSensorValueBox != null) ExtSensorValueBox.Visibility = Visibility.Collapsed;
                        // The installation side is shown only when SelectInstallationSide is 1 at
                        // this moment, so SelectInstallationSide must be set before
                        // MeasurementType for it to take effect.
                        if (InstallationSideBox!= null && SelectInstallationSide == 1) InstallationSideBox.Visibility = Visibility.Visible;
                    }
                    // External and manual modes both show the sensor text read-only and lock the
                    // name box; they differ only in which value box is visible.
                    if (measurementType == "ExtSensorVal")
                    {
                        if (SensorValueNameBox != null) SensorValueNameBox.IsEnabled = false;
                        
                        if (SensorTextBox != null) SensorTextBox.Visibility = Visibility.Visible;
                        if (SensorTextBox != null) SensorTextBox.IsReadOnly = true;
                        
                        if (ManualValueBox != null) ManualValueBox.Visibility = Visibility.Collapsed;
                        if (ExtSensorValueBox != null) ExtSensorValueBox.Visibility = Visibility.Visible;
                    }
                    if (measurementType == "ManInput")
                    {
                        if (SensorValueNameBox != null) SensorValueNameBox.IsEnabled = false;
                       
                        if (SensorTextBox != null) SensorTextBox.Visibility = Visibility.Visible;
                        if (SensorTextBox != null) SensorTextBox.IsReadOnly = true;
                        
                       
                       
                        if (ManualValueBox != null) ManualValueBox.Visibility = Visibility.Visible;
                        if (ExtSensorValueBox != null) ExtSensorValueBox.Visibility = Visibility.Collapsed;
                    }
                    // Derived mode locks the name and hides both value boxes but leaves
                    // SensorTextBox as the earlier branches left it.
                    if (measurementType == "Derived")
                    {
                        if (SensorValueNameBox != null) SensorValueNameBox.IsEnabled = false;
                        

                        if (ManualValueBox != null) ManualValueBox.Visibility = Visibility.Collapsed;
                        if (ExtSensorValueBox != null) ExtSensorValueBox.Visibility = Visibility.Collapsed;
                    }

                }
                catch
                { }
            }
        }

        private ILanguageManager languageManager;
        private string sensorValueNameUser = "";
        /// <summary>
        /// User-entered name override; an empty string means the translated key is used instead.
        /// </summary>
        public string SensorValueNameUser
        {
            get
            {
                return sensorValueNameUser;
            }
            set
            {
                sensorValueNameUser = value;
                if (sensorValueNameUser.Length > 0)
                {
                    // A non-empty override is pushed through SensorValueNameTranslated, whose
                    // setter compares it with the key's translation again before keeping it as the
                    // override.
                    SensorValueNameTranslated = sensorValueNameUser;
                }
            }
        }
        /// <summary>
        /// Text actually shown for the sensor name, and what ToString returns.
        /// </summary>
        public string SensorValueNameTranslated
        {
            get
            {
                return sensorValueNameTranslated;
            }
            set
            {
                sensorValueNameTranslated = value;

                // A shown name that differs from the translation of SensorValueName is kept as a
                // user override; one equal to the translation clears it. Example: if "None"
                // translates to "Ingen", setting "Pump" stores "Pump" as override, while setting
                // "Ingen" clears the override.
                if (languageManager != null && sensorValueNameTranslated != (languageManager.GetString(sensorValueName)))
                {
                    sensorValueNameUser = sensorValueNameTranslated;
                }
                else
                {
                    // Also reached whenever no language manager is present, so without one any
                    // override is cleared.
                    sensorValueNameUser = "";
                }

                Notify("SensorValueNameTranslated");
            }
        }

        private string sensorValueNameTranslated;

        private string sensorValueName;
        /// <summary>
        /// Translation key for the sensor name; setting it recomputes the shown name unless a user
        /// override exists.
        /// </summary>
        public string SensorValueName
        {
            get
            {
                return sensorValueName;
            }
            set
            {
                sensorValueName = value;

                if (languageManager != null && SensorValueNameUser.Length == 0) 
                {
                    // With a language manager and no override, the shown name is the key's
                    // translation.
                    SensorValueNameTranslated = languageManager.GetString(sensorValueName);
                }
                else
                {
                    if (SensorValueNameUser.Length > 0)
                    {
                        SensorValueNameTranslated = sensorValueNameUser;
                    }
                    else
                    {
                        // Reached from the constructor: with no language manager yet and no
                        // override, "None" is shown as-is, and the Translated setter then leaves
                        // the override empty.
                        SensorValueNameTranslated = sensorValueName;
                    } 
                }
            }
        }

        private string measurementUnit = "[mm]";
        /// <summary>
        /// Bracketed unit suffix that SensorTextTranslated appends in ManInput mode; it stays "[m]"
        /// unless one of the known unit codes is applied.
        /// </summary>
        private string unit = "[m]";
        /// <summary>
        /// Stays null for unknown unit codes, in which case the range and manual-value pairs treat
        /// display and internal values as equal.
        /// </summary>
        protected IEngineeringUnit engUnit; 
        public string MeasurementUnit
        {
            get
            {
                return measurementUnit;
            }
            set
            {
                measurementUnit = value;

                // The engineering unit is chosen only once and only after AcquireServices has
                // supplied a provider, so MeasurementUnit must be set after that call and later
                // changes do not replace the unit.
                if (engUnit == null && Integrator != null)
                {
                    // Codes "C", "E" and "M" select the temperature, equipment-dimension and depth
                    // unit categories, each formatted with one decimal place ("F1").
                    if (measurementUnit == "C")
                    {
                        engUnit = new EngineeringUnit("Temperature", Integrator, "F1");
                        unit = "[" + engUnit.Unit + "]";
                    }
                    else if (measurementUnit == "E")
                    {
                        engUnit = new EngineeringUnit("EquipDim", Integrator, "F1");
                        unit = "[" + engUnit.Unit + "]";
                    }
                    else if (measurementUnit == "M")
                    {
                        engUnit = new EngineeringUnit("Depth", Integrator, "F1");
                        unit = "[" + engUnit.Unit + "]";
                    }
                }
            }
        }

        public string SensorGroupType { get; set; }

        private int calibration = 1;
        /// <summary>
        /// Defaults to 1; any non-zero value enables the offset box, and zero disables and
        /// collapses it.
        /// </summary>
        public int Calibration
        {
            get
            {
                return calibration;
            }
            set
            {
                calibration = value;
                // Has an effect only once the XAML controls exist, that is after AcquireServices.
                if (OffsetBox != null) { 
                    if (calibration != 0)
                    {
                        OffsetBox.IsEnabled = true;
                    }
                    else
                    {
                        OffsetBox.IsEnabled = false;
                        OffsetBox.Visibility = Visibility.Collapsed;
                    }
                }
            }
            
        }

        public double Offset { get; set; }

        private int _channel;
        public int Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
            }
        }

        private int chMin;
        /// <summary>
        /// Each change to either bound rebuilds the channel list.
        /// </summary>
        public int ChannelMin
        {
            get
            {
                return chMin;
            }
            set
            {
                chMin = value;
                UpdateChannelAlternatives();
            }
        }
        private int chMax = 30;
        public int ChannelMax
        {
            get
            {
                return chMax;
            }
            set
            {
                chMax = value;
                UpdateChannelAlternatives();
            }
        }
        /// <summary>
        /// The same list instance is cleared and refilled on rebuild, so the getter always returns
        /// one object.
        /// </summary>
        private List<int> channelAlternatives = new List<int>();
        public List<int> ChannelAlternatives
        { 
            get
            {
                return channelAlternatives;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Fixed choices offered for the installation side; the default InstallationSide value is
        /// the first of them.
        /// </summary>
        private List<string> installationSideAlternatives = new List<string> { "Port", "Starboard" };
        public List<string> InstallationSideAlternatives
        {
            get
            {
                return installationSideAlternatives;
            }
        }

        private string installationSide = "Port";
        public string InstallationSide
        {
            get
            {
                return installationSide;
            }
            set
            {
                installationSide = value;
            }
        }
        public double AlarmLimitHi { get; set; }
        public double AlarmLimitLo { get; set; }
        public int AlarmMessage { get; set; }
        public int AlarmAudio { get; set; }

        private string sensorTextTranslated;
        private string sensorText;

        /// <summary>
        /// In ManInput mode the unit suffix is appended on read, so "Depth" with unit "[m]" reads
        /// as "Depth [m]"; the stored value keeps no suffix.
        /// </summary>
        public string SensorTextTranslated
        {
            get
            {
                if(measurementType == "ManInput")
                {
                    return sensorTextTranslated + " " + unit;
                }
                else
                {
                    return sensorTextTranslated;
                }
            }
            set
            {
                sensorTextTranslated = value;
                Notify("SensorTextTranslated");
            }
        }

        // You need to enter a Text (source for translation
        public string SensorText
        {
            get
            {
                return sensorText;
            }
            set
            {
                sensorText = value;
                if (languageManager != null)
                {
                    // Without a language manager the translated text is left unchanged when
                    // SensorText is set.
                    SensorTextTranslated = languageManager.GetString(sensorText);
                }
            }
        }

        public string ExtSensorVal
        {
            get
            {
                return extSensorVal;
            }
            set
            {
                // Also re-runs with an unchanged value while no readable label has been resolved
                // yet, which is how the alternatives setters force a resync.
                if (extSensorVal != value || readableExtSensorVal == null)
                {
                    extSensorVal = value;
                    // ExtSensorValAlternatives and ReadableExtSensorValAlternatives are parallel
                    // lists: index i pairs a raw value with its display text. Both must be
                    // of equal length, or the indexing below throws.
                    if (readableExtSensorValAlternatives.Count > 0 && extSensorValAlternatives.Count > 0)
                    {
                        // Example: raw ["A","B"] with labels ["Alpha","Beta"]; setting "B" gives
                        // label "Beta", while an unknown "Z" is replaced by "A" with label
                        // "Alpha".
                        int extSenValIdx = extSensorValAlternatives.IndexOf(extSensorVal);
                        if (extSenValIdx >= 0)
                        {
                            readableExtSensorVal = readableExtSensorValAlternatives[extSenValIdx];
                        }
                        else
                        {
                            extSenValIdx = 0;
                            readableExtSensorVal = readableExtSensorValAlternatives[extSenValIdx];
                            extSensorVal = extSensorValAlternatives[0];
                        }
                    }

                    // Only the readable label is announced, since that is what the bound view
                    // shows.
                    Notify("ReadableExtSensorVal");
                }
            }
        }
        public string ReadableExtSensorVal
        {
            get
            {
                return readableExtSensorVal;
            }
            // Reverse lookup from label to raw value; a null value or an empty raw list leaves
            // both fields as they were, yet the change notification still fires.
            set
            {
                if (readableExtSensorVal != value)
                {
                    if (value != null)
                    {
                        if (extSensorValAlternatives.Count > 0)
                        {
                            int readExtSenValIdx = readableExtSensorValAlternatives.IndexOf(value);
                            
                            
                            if (readExtSenValIdx >= 0)
                            {
                                extSensorVal = extSensorValAlternatives[readExtSenValIdx];
                                readableExtSensorVal = value;
                            }
                            else
                            {
                                // An unknown label falls back to the first pair, so the raw and
                                // readable values always stay a matching pair.
                                readExtSenValIdx = 0;
                                extSensorVal = extSensorValAlternatives[readExtSenValIdx];
                                readableExtSensorVal = readableExtSensorValAlternatives[0];
                                
                            }
                        }
                    }

                    
                }
                Notify("ReadableExtSensorVal");

            }
        }

        private string extSensorVal;
        private string readableExtSensorVal;
        private ObservableCollection<string> extSensorValAlternatives = new ObservableCollection<string>();
        public ObservableCollection<string> ExtSensorValAlternatives
        {
            get
            {
                return extSensorValAlternatives;
            }
            // Re-applying the current raw value revalidates it against the new list and may
            // replace it with the first entry.
            set
            {
                extSensorValAlternatives = value;
                if (extSensorVal != null)
                {
                    ExtSensorVal = extSensorVal;
                }
            }
        }
        private ObservableCollection<string> readableExtSensorValAlternatives = new ObservableCollection<string>();
        public ObservableCollection<string> ReadableExtSensorValAlternatives
        {
            get
            {
                return readableExtSensorValAlternatives;
            }
            // When no label is resolved yet but a raw value exists, the setter re-applies the raw
            // value to derive the label from the new lists.
            set
            {
                readableExtSensorValAlternatives = value;
                Notify("ReadableExtSensorValAlternatives");
                if (readableExtSensorVal != null)
                {
                    Notify("ReadableExtSensorVal");
                }
                else if (extSensorVal != null)
                {
                    ExtSensorVal = extSensorVal;
                }

            }
        }
        /// <summary>
        /// Copies the raw value matching the current label without falling back and without raising
        /// any notification; out-of-range or unmatched labels leave the raw value unchanged.
        /// </summary>
        public void SetExtSensorValFromReadableExtSensorVal()
        {
            if (readableExtSensorVal != null && readableExtSensorValAlternatives.Count > 0)
            {
                int extSenValIdx = readableExtSensorValAlternatives.IndexOf(readableExtSensorVal);
                if (extSenValIdx >= 0 && extSenValIdx < extSensorValAlternatives.Count)
                {
                    extSensorVal = extSensorValAlternatives[extSenValIdx];
                }
            }
        }
        /// <summary>
        /// Goes through the ReadableExtSensorVal setter, so views are notified; the index check
        /// keeps the lookup inside the readable list.
        /// </summary>
        public void SetReadableExtSensorValFromExtSensorVal()
        {
            if (extSensorVal != null && extSensorValAlternatives.Count > 0)
            {
                int extSenValIdx = extSensorValAlternatives.IndexOf(extSensorVal);
                if (extSenValIdx >= 0 && extSenValIdx < readableExtSensorValAlternatives.Count)
                {
                    ReadableExtSensorVal = readableExtSensorValAlternatives[extSenValIdx];
                }
            }
        }

        private double minRangeDispVal = 0;
        /// <summary>
        /// Display-unit value; setting it stores the converted internal value in minRange directly,
        /// which also ends the mutual call with MinRange.
        /// </summary>
        public double MinRangeDispVal
        {
            get
            {
                return minRangeDispVal;
            }
            set
            {
                minRangeDispVal = value;
                if (engUnit != null)
                {
                    minRange = engUnit.InternalValue(value);
                }
                else
                {
                    minRange = value;
                }
                Notify("MinRangeDispVal");
            }
        }
        private double minRange = 0;
        public double MinRange
        {
            get
            {
                return minRange;
            }
            // Setting the internal value converts it to display units and back, so minRange ends
            // as InternalValue(DisplayValue(value)) and both names are notified.
            set
            {
                minRange = value;
                if (engUnit != null)
                {
                    MinRangeDispVal = engUnit.DisplayValue(value);
                }
                else
                {
                    MinRangeDispVal = value;
                }
                Notify("MinRange");
            }
        }

        /// <summary>
        /// Same display/internal pairing as the minimum, with a default of 50 on both sides.
        /// </summary>
        private double maxRangeDispVal = 50;
        public double MaxRangeDispVal
        {
            get
            {
                return maxRangeDispVal;
            }
            set
            {
                maxRangeDispVal = value;
                if (engUnit != null)
                {
                    maxRange = engUnit.InternalValue(value);
                }
                else
                {
                    maxRange = value;
                }
                Notify("MaxRangeDispVal");
            }
        }

        private double maxRange = 50;
        public double MaxRange
        {
            get
            {
                return maxRange;
            }
            set
            {
                // Without an engineering unit, MaxRange = 40 sets the display value 40, which
                // writes 40 back into maxRange.
                maxRange = value;
                if (engUnit != null)
                {
                    MaxRangeDispVal = engUnit.DisplayValue(value);
                }
                else
                {
                    MaxRangeDispVal = value;
                }
                Notify("MaxRange");
            }
        }
        public double RangeStep { get; set; }

        private double manualValueDispVal = 0;
        /// <summary>
        /// Display-unit manual reading, converted to internal units in the same way as the range
        /// values.
        /// </summary>
        public double ManualValueDispVal
        {
            get
            {
                return manualValueDispVal;
                    
            }
            set
            {
                manualValueDispVal = value;
                if (engUnit != null)
                {
                    manualValue = engUnit.InternalValue(value);
                }
                else
                {
                    manualValue = value;
                }
                Notify("ManualValueDispVal");
            }
        }
        private double manualValue = 0;
        public double ManualValue
        {
            get
            {
                return manualValue;
            }
            set
            {
                manualValue = value;
                if (engUnit != null)
                {
                    // As with the ranges, the internal value is round-tripped through the display
                    // setter.
                    ManualValueDispVal = engUnit.DisplayValue(value);
                }
                else
                {
                    ManualValueDispVal = value;
                }
                Notify("ManualValueDispVal");
            }
        }

        private double screenCurtainOpacity;
        /// <summary>
        /// Raises change notification so a bound overlay can fade when the host changes it.
        /// </summary>
        public double ScreenCurtainOpacity
        {
            get
            {
                return screenCurtainOpacity;
            }
            set
            {
                screenCurtainOpacity = value;
                Notify("ScreenCurtainOpacity");
            }
        }

        private int selectInstallationSide;
        /// <summary>
        /// Read by the MeasurementType setter; a value of 1 allows the installation-side box in
        /// internal-sensor mode.
        /// </summary>
        public int SelectInstallationSide
        {
            get
            {
                return selectInstallationSide;
            }
            set
            {
                selectInstallationSide = value;
            }
        }
        public SensorValueControl()
        {
            // InitializeComponent is not called here, so these defaults are set before any XAML
            // control exists and touch only fields.
            SensorType = "N1";
            Offset = 0.0;
            Channel = 0;
            SensorValueName = "None";
            UpdateChannelAlternatives();
        }

        /// <summary>
        /// Lets lists and combo boxes that display this control show its current name.
        /// </summary>
        public override string ToString()
        {
            return this.SensorValueNameTranslated;
        }

        private void UpdateChannelAlternatives()
        {
            channelAlternatives.Clear();
            // Inclusive range: the defaults 0 and 30 give 31 entries, and a minimum above the
            // maximum gives an empty list.
            for( int ch = chMin; ch <= chMax; ch++ )
            {
                channelAlternatives.Add(ch);
            }
        }

        protected void Notify(string propName)
        {
            // Raises only when a listener is attached, so setters can call it before any binding
            // exists.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Accepts any configuration without reading it; Start and Stop below likewise report
        /// success without doing anything.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            return true;
        }

        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Order matters: the language manager must be in place before InitializeComponent so
        /// bindings created there read translated values, and the control tree exists only from
        /// this call on.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            if (integrator != null)
            {
                Integrator = integrator;
                languageManager = LocateService<ILanguageManager>();
                InitializeComponent();
                return true;

            }
            // A null provider clears both references and reports failure without building the
            // control tree.
            Integrator = null;
            languageManager = null;
            return false;
        }

        /// <summary>
        /// Drops the provider and language manager but keeps engUnit, so the unit chosen earlier
        /// stays in use for conversions.
        /// </summary>
        public bool ReleaseServices()
        {
            Integrator = null;
            languageManager = null;
            return true;
        }
    }
}
