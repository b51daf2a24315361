/*
 * Presents the own-ship environment parameters (salinity, sound speed and temperature), the
 * transceiver temperature sensor source, the available transceivers and the depth used for
 * calculations on a form. Each parameter is wrapped in a proxy, added to the parameter set and
 * then subscribed under the server prefix. When the user changes a parameter, Apply is enabled.
 * Any other change raises a property notification so that the view refreshes. Temperature updates
 * are passed to the window's dispatcher and added to the front of a readable log, which is cleared
 * when changes are accepted while Apply is enabled. The mean temperature is persisted through the
 * state methods, and option flags are read from the options manager that this view model registers
 * with.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.Interop.OwnShip;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using InteropEKDefinitions = Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class EnvironmentFormViewModel : FormViewModel, IDataErrorInfo, IOptionProvider
    {
        /// <summary>
        /// Used only for its Dispatcher, so that temperature log entries are added on the UI
        /// thread; when it is null, temperature updates are ignored.
        /// </summary>
        Window parent;
        /// <summary>
        /// Persisted under the key "meanTemperature". LoadState passes 11.6 as the second argument
        /// when reading it.
        /// </summary>
        private double meanTemperature;

        /// <summary>
        /// Either service can be null if the provider does not supply it. A null calculations
        /// service skips the sound speed recalculation, and a null options manager makes
        /// VerifyOptionState do nothing.
        /// </summary>
        private IEnvironmentCalculations environmentCalculations;
        private IOptionsManager optionManager;

        public EnvironmentFormViewModel(Window parent)
        {
            this.parent = parent;

            HelpId = "EnvironmentForm";

            // These bounds are checked only by the IDataErrorInfo indexer; SoundSpeed itself
            // accepts any value.
            this.MinimumSoundSpeed = 1400.0;
            this.MaximumSoundSpeed = 1700.0;
        }

        /// <summary>
        /// Fetches both services before the base class acquires its own. The view model registers
        /// as an option provider only when an options manager is present.
        /// </summary>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            environmentCalculations = serviceProvider.GetService(typeof(IEnvironmentCalculations)) as IEnvironmentCalculations;

            optionManager = serviceProvider.GetService(typeof(IOptionsManager)) as IOptionsManager;

            if (optionManager != null)
            {
                optionManager.RegisterOptionProvider(this);
            }
            base.AcquireServices(serviceProvider, parameters);
        }


        /// <summary>
        /// Unregisters before the base release. Setting the field to null makes a second release
        /// skip the unregister and makes VerifyOptionState a no-op.
        /// </summary>
        protected override void ReleaseServices()
        {
            if (optionManager != null)
            {
                optionManager.UnRegisterOptionProvider(this);
                optionManager = null;
            }
            base.ReleaseServices();
        }
        /// <summary>
        /// Clears the temperature log only when Apply is enabled, that is, when changes are
        /// pending, and notifies so the bound list empties. The base class decides the result.
        /// </summary>
        protected override bool AcceptChanges()
        {
            if (this.ApplyIsEnabled)
            {
                temperatures.Clear();
                Notify("Temperatures");
            }
            return base.AcceptChanges();
        }

        /// <summary>
        /// Only a ParamStg context updates meanTemperature; other context types leave it unchanged.
        /// Any exception, including one from base.LoadState, is swallowed, so a failed load keeps
        /// the previous values.
        /// </summary>
        public override void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            try
            {
                ParamStg psg = pUnkStateContext as ParamStg;
                if (psg != null)
                {
                    meanTemperature = psg.GetDoubleValue("meanTemperature", 11.6);
                }

                base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors LoadState: it writes meanTemperature under the same key, then lets the base
        /// class save, and swallows any exception.
        /// </summary>
        public override void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            try
            {
                ParamStg psg = pUnkStateContext as ParamStg;
                if (psg != null)
                {
                    psg.SetDoubleValue("meanTemperature", meanTemperature);
                }

                base.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each proxy is initialized with its path, added to ParameterSet and given a change
        /// handler. The environment parameters share the prefix OwnShip/EnvironmentData/, built
        /// from the EK text constants, while the two transceiver parameters live under the
        /// transceiver manager path instead.
        /// </summary>
        protected override void InitializeParameters()
        {
            string sensorPath = InteropEKDefinitions.EKText.OwnShipString + "/" + InteropEKDefinitions.EKText.EnvironmentDataString + "/";

            ParameterSet.Add(salinity.Initialize(sensorPath + InteropEKDefinitions.EKText.SalinityString));
            salinity.ValueChangeEvent += new ValueChangeEventHandler(salinity_ValueChangeEvent);

            ParameterSet.Add(soundSpeed.Initialize(sensorPath + InteropEKDefinitions.EKText.SoundVelocityString));
            soundSpeed.ValueChangeEvent += new ValueChangeEventHandler(soundSpeed_ValueChangeEvent);

            ParameterSet.Add(temperature.Initialize(sensorPath + InteropEKDefinitions.EKText.TemperatureString));
            temperature.ValueChangeEvent += new ValueChangeEventHandler(temperature_ValueChangeEvent);

            ParameterSet.Add(transceiver.Initialize(InteropEKDefinitions.EKText.TransceiverMgrString + "/" + InteropEKDefinitions.EKText.TransceiverTemperatureSensorSourceString));
            transceiver.ValueChangeEvent += new ValueChangeEventHandler(transceiver_ValueChangeEvent);

            ParameterSet.Add(availableTransceivers.Initialize(InteropEKDefinitions.EKText.TransceiverMgrString + "/TransceiverList"));
            availableTransceivers.ValueChangeEvent += new ValueChangeEventHandler(availableTransceivers_ValueChangeEvent);
            
            ParameterSet.Add(depthForCalculations.Initialize(sensorPath + InteropEKDefinitions.EKText.DepthForCalculationsString));
            depthForCalculations.ValueChangeEvent += new ValueChangeEventHandler(depthForCalculations_ValueChangeEvent);

            // Subscribing happens after every proxy has been added, so all six are included in one
            // subscription.
            ParameterSet.Subscribe(ServerApplicationPrefix);
            base.InitializeParameters();
        }

        /// <summary>
        /// Writing true sets salinity to 0.0 and writing false sets it to 35.0. The salinity change
        /// handler then derives freshWater again from the parameter value, so any nonzero salinity
        /// reads back as false.
        /// </summary>
        public bool FreshWater
        {
            set
            {
                if (value)
                {
                    freshWater = true;
                    salinity.SetValue(0.0);
                }
                else
                {
                    freshWater = false;
                    salinity.SetValue(35.0);
                }

                Notify("FreshWater");
            }
            get { return freshWater; }
        }

        private bool freshWater = false;

        /// <summary>
        /// Reads and writes the proxy directly, with no clamping; values out of range are only
        /// reported through the indexer.
        /// </summary>
        public double SoundSpeed
        {
            set
            {
                soundSpeed.SetValue(value);

                Notify("SoundSpeed");
            }
            get
            {
                return soundSpeed.GetValue();
            }
        }

        public double MinimumSoundSpeed
        {
            set;
            get;
        }

        public double MaximumSoundSpeed
        {
            set;
            get;
        }

        /// <summary>
        /// Log entries appear newest first, because temperature_ValueChangeEvent inserts at index
        /// 0.
        /// </summary>
        public ObservableCollection<string> Temperatures
        {
            get { return temperatures; }
        }

        /// <summary>
        /// Starts with the single item "None"; further names are appended when the transceiver list
        /// parameter changes.
        /// </summary>
        public ObservableCollection<string> Transceivers
        {
            get { return transceivers; }
        }

        public string Transceiver
        {
            set
            {
                transceiver.SetValue(value);

                Notify("Transceiver");
            }
            get
            {
                return transceiver.GetValue();
            }
        }
        
        /// <summary>
        /// These defaults (-2.0 and 30.0) are only stored and exposed here; nothing in this class
        /// enforces them.
        /// </summary>
        public double MinimumMeanTemperature
        {
            set { minimumMeanTemperature = value; }
            get { return minimumMeanTemperature; }
        }

        public double MaximumMeanTemperature
        {
            set { maximumMeanTemperature = value; }
            get { return maximumMeanTemperature; }
        }

        /// <summary>
        /// The setter always stores the value. It recalculates sound speed only when the manual
        /// option is on and the calculations service exists. For example, with salinity 35 it calls
        /// CalculateSoundSpeed(true, 35, depth, value), because the first argument is salinity &gt;
        /// 0. The result goes through the SoundSpeed setter and so into the parameter.
        /// </summary>
        public double MeanTemperature
        {
            set
            {
                meanTemperature = value;
                if (ManualMeanWaterTemperatureOption)
                {
                    double salinityValue = salinity.GetValue();
                    if (environmentCalculations != null)
                        this.SoundSpeed = environmentCalculations.CalculateSoundSpeed((salinityValue > 0.0), salinityValue, depthForCalculations.GetValue(), meanTemperature);
                }
                Notify("MeanTemperature");
            }
            get
            {
                return meanTemperature;
            }
        }

        /// <summary>
        /// Set by VerifyOptionState from the "ManualMeanWaterTemperature" option. It gates the
        /// sound speed recalculation in MeanTemperature.
        /// </summary>
        public bool ManualMeanWaterTemperatureOption 
        {   
            get { return manualMeanWaterTemperatureOption; }
            set 
            { 
                manualMeanWaterTemperatureOption = value;
                Notify("ManualMeanWaterTemperatureOption");
            }
        }
        /// <summary>
        /// Always null; errors are reported per property through the indexer instead.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Unlike the manual option, setting this raises no change notification.
        /// </summary>
        public bool TemperatureSourceSelectionOption
        {
            get { return temperatureSourceSelectionOption; }
            set { temperatureSourceSelectionOption = value; }
        }

        /// <summary>
        /// Only "SoundSpeed" is validated; every other name returns null. With the bounds 1400 and
        /// 1700, a value of 1390 gives the "low" message, 1750 gives the "big" message, and both
        /// bounds themselves are valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                if (columnName == "SoundSpeed")

                {
                    if (SoundSpeed < MinimumSoundSpeed)
                        result = "SoundSpeed is to low!";
                    else if (SoundSpeed > MaximumSoundSpeed)
                        result = "SoundSpeed is to big!";
                }

                return result;
            }
        }

        /// <summary>
        /// Reads both option states from the options manager and does nothing when no manager is
        /// held.
        /// </summary>
        public void VerifyOptionState()
        {
            if (optionManager != null)
            {
                ManualMeanWaterTemperatureOption = optionManager.RequestOptionState("ManualMeanWaterTemperature");
                TemperatureSourceSelectionOption = optionManager.RequestOptionState("TemperatureSourceSelection");
            }
        }

        /// <summary>
        /// Exactly 0.0 counts as fresh water; any other value counts as salt water. The cast
        /// requires parameterValue to be a boxed double.
        /// </summary>
        private void salinity_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if ((double)args.parameterValue == 0.0d)
            {
                freshWater = true;
            }
            else
            {
                freshWater = false;
            }

            // Cause setting of new values
            if (args.changeType == ChangeType.UserControl)
            {
                this.ApplyIsEnabled = true;
            }
            else
            {
                Notify("FreshWater");
            }
        }

        /// <summary>
        /// The same rule as for salinity: a user change enables Apply, and any other change
        /// refreshes the bound SoundSpeed.
        /// </summary>
        private void soundSpeed_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Cause setting of new values
            if (args.changeType == ChangeType.UserControl)
            {
                this.ApplyIsEnabled = true;
            }
            else
            {
                Notify("SoundSpeed");
            }
        }

        /// <summary>
        /// The entry is added asynchronously at Input priority on the parent's dispatcher. Inside
        /// the callback, args and the current transceiver are read, and nothing is logged while
        /// either the value or the selected transceiver is null.
        /// </summary>
        private void temperature_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (parent != null)
            {
                parent.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate(object state)
                {
                    if (args.parameterValue != null && transceiver.GetValue() != null)
                    {
                        double value = (double)args.parameterValue;

                        // The cast requires parameterTime to be a boxed long.
                        long changetime = (long)args.parameterTime;
                        // FromFileTime yields local time; parameterTime is read as a Windows file
                        // time.
                        DateTime localChangeTime = DateTime.FromFileTime(changetime);

                        // Builds entries such as "14:05:09.37: 12.3 °C". The time uses the current
                        // culture's formatting, while the temperature uses one decimal in the
                        // invariant culture, so the decimal separator is always a dot.
                        temperatures.Insert(0, localChangeTime.ToString("HH:mm:ss.ff") + ": " + value.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + " °C");
                        Notify("Temperatures");
                    }
                    return null;
                }), null);
            }
        }

        /// <summary>
        /// The same rule for the selected transceiver: a user change enables Apply, and any other
        /// change notifies Transceiver.
        /// </summary>
        private void transceiver_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Cause setting of new values
            if (args.changeType == ChangeType.UserControl)
            {
                this.ApplyIsEnabled = true;
            }
            else
            {
                Notify("Transceiver");
            }
        }

        /// <summary>
        /// Splits the comma-separated value and skips empty pieces, so "T1,,T2," adds T1 and T2.
        /// The names are appended after the items already in the list, which starts with "None".
        /// </summary>
        private void availableTransceivers_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            string[] split = args.parameterValue.ToString().Split(',');
            foreach (string s in split)
            {
                if (s.Length > 0)
                {
                    transceivers.Add(s);
                }
            }
            
            // Cause setting of new values
            if (args.changeType == ChangeType.UserControl)
            {
                this.ApplyIsEnabled = true;
            }
            else
            {
                Notify("Transceivers");
            }
        }

        /// <summary>
        /// Nothing is needed here, because MeanTemperature reads the depth from the proxy when it
        /// recalculates.
        /// </summary>
        private void depthForCalculations_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
        }

        private double minimumMeanTemperature = -2.0;
        private double maximumMeanTemperature = 30.0;
        private bool manualMeanWaterTemperatureOption = false;
        private bool temperatureSourceSelectionOption = false;

        private ObservableCollection<string> temperatures = new ObservableCollection<string>();
        private DoubleParameterProxy salinity = new DoubleParameterProxy();
        private DoubleParameterProxy soundSpeed = new DoubleParameterProxy();
        private DoubleParameterProxy temperature = new DoubleParameterProxy();
        private StringParameterProxy availableTransceivers = new StringParameterProxy();
        /// <summary>
        /// Seeded with "None" so that the list offers an entry even before the transceiver list
        /// parameter arrives.
        /// </summary>
        private ObservableCollection<string> transceivers = new ObservableCollection<string> { "None" };
        private StringParameterProxy transceiver = new StringParameterProxy();
        private DoubleParameterProxy depthForCalculations = new DoubleParameterProxy();
    }
}
