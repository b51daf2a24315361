/*
 * Binds the receiver setup form to server parameters under the fishing gear manager path.
 * InitializeParameters wraps each parameter in a proxy, registers it in a ParameterProxySet,
 * attaches change handlers, then subscribes the set with the server application prefix. A local
 * change only enables Apply. A remote change refreshes the bound properties, and for the three
 * integer parameters it first builds the list of choices from the Minimum and Maximum attributes.
 * reset_Click bypasses the proxy set and writes straight to the parameter server.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;


namespace Lornevia.EquipmentManagement
{
    public class ReceiverSetupFormViewModel: FormViewModel
    {
        /// <summary>
        /// These choice lists start empty and are filled in place by the first non-local change
        /// event of their parameter. After that they are never rebuilt, so a later change of
        /// Minimum or Maximum on the server does not alter the choices.
        /// </summary>
        List<string> interferenceFilterLevelAlternatives = new List<string>();
        List<string> detectionThresholdAlternatives = new List<string>();
        List<string> shootingSpeedAlternatives = new List<string>();

        /// <summary>
        /// The string proxies are handed to bindings as they are, while the three IntParameterProxy
        /// fields are wrapped by string properties that convert values in both directions.
        /// </summary>
        WpfStringParameter     interferenceFilterProxy = new WpfStringParameter();
        IntParameterProxy      interferenceFilterLevelProxy = new IntParameterProxy();
        WpfStringParameter     sensorFilterProxy = new WpfStringParameter();
        WpfStringParameter     catchFilterProxy = new WpfStringParameter();
        WpfStringParameter     agcProxy = new WpfStringParameter();
        WpfStringParameter     manualGainProxy = new WpfStringParameter();
        WpfStringParameter     multipathFilterProxy = new WpfStringParameter();
        WpfStringParameter     waterProfileProxy = new WpfStringParameter();
        IntParameterProxy      detectionThresholdProxy = new IntParameterProxy();
        IntParameterProxy      shootingSpeedProxy = new IntParameterProxy();

        public ReceiverSetupFormViewModel()
            : base()
        {
            HelpId = "ReceiverSetup";
        }

        protected override void InitializeParameters()
        {
            ParameterSet = new ParameterProxySet(ParameterServer);
            // The prefix ends in "/", so each parameter name is simply appended, giving paths such
            // as FishingGearManager/Name. ServerApplicationPrefix is not part of these paths; it
            // is passed separately to Subscribe.
            string pathPrefix = ""; 
            pathPrefix += EKText.FishingGearManagerString + "/";
            
            ParameterSet.Add(interferenceFilterProxy.Initialize(pathPrefix + EKText.InterferenceFilterString));
            ParameterSet.Add(interferenceFilterLevelProxy.Initialize(pathPrefix + EKText.InterferenceFilterLevelString));
            ParameterSet.Add(sensorFilterProxy.Initialize(pathPrefix + EKText.AnalogFilterString));
            ParameterSet.Add(catchFilterProxy.Initialize(pathPrefix + EKText.DigitalFilterString));
            ParameterSet.Add(agcProxy.Initialize(pathPrefix + EKText.AGCString));
            ParameterSet.Add(manualGainProxy.Initialize(pathPrefix + EKText.ManualGainString));
            ParameterSet.Add(multipathFilterProxy.Initialize(pathPrefix +  EKText.MultiPathFilterString));
            ParameterSet.Add(waterProfileProxy.Initialize(pathPrefix + EKText.WaterTypeString));
            ParameterSet.Add(detectionThresholdProxy.Initialize(pathPrefix + EKText.ReceiverDetectionThresholdString));
            ParameterSet.Add(shootingSpeedProxy.Initialize(pathPrefix + EKText.MaxVesselSpeedString));

            // Seven string proxies share one handler, and each integer proxy has its own handler
            // because it must also fill its choice list.
            interferenceFilterProxy.ValueChangeEvent += parameter_ValueChangeEvent;
            interferenceFilterLevelProxy.ValueChangeEvent += interferenceFilterLevelProxy_ValueChangeEvent;
            sensorFilterProxy.ValueChangeEvent += parameter_ValueChangeEvent;
            catchFilterProxy.ValueChangeEvent += parameter_ValueChangeEvent;
            agcProxy.ValueChangeEvent += parameter_ValueChangeEvent;
            manualGainProxy.ValueChangeEvent += parameter_ValueChangeEvent;
            multipathFilterProxy.ValueChangeEvent += parameter_ValueChangeEvent;
            waterProfileProxy.ValueChangeEvent += parameter_ValueChangeEvent;
            detectionThresholdProxy.ValueChangeEvent += detectionThresholdProxy_ValueChangeEvent;
            shootingSpeedProxy.ValueChangeEvent += shootingSpeedProxy_ValueChangeEvent;

            // Handlers are attached before Subscribe, so change events raised once the set is
            // subscribed reach them.
            ParameterSet.Subscribe(ServerApplicationPrefix);
        }

        void parameter_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Local means the user edited a value in the form, so the only effect is to let the
            // user apply it.
            if (args.changeType == ChangeType.Local)
            {
                ApplyIsEnabled = true;
            }
            else if (args.changeType == ChangeType.Remote)
            {
                // Whichever shared proxy changed remotely, the same fixed set of property names is
                // notified, so bindings re-read all of them.
                Notify("InterferenceFilter");
                Notify("SensorFilter");
                Notify("CatchFilter");
                Notify("SelectedAGC");
                Notify("ManualGain");
                Notify("WaterProfile");
                Notify("DetectionThresholdAlternatives");
            }
        }

        void interferenceFilterLevelProxy_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Local)
            {
                ApplyIsEnabled = true;
            }
            else
            {
                if (interferenceFilterLevelAlternatives.Count == 0)
                {
                    // Both bounds are inclusive. For example, Minimum 1 and Maximum 5 give the
                    // entries "1" to "5", five in all. If Maximum is below Minimum, nothing is
                    // added, the list stays empty and the fill is tried again on the next event.
                    for (int i = (int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value; i <= (int)args.Attributes[ParameterText.ParamAttributes.Maximum].Value; i++)
                    {
                        interferenceFilterLevelAlternatives.Add(i.ToString());
                    }
                    Notify("InterferenceFilterLevelAlternatives");
                }
                // Goes through the property setter, which writes the value back into the proxy and
                // notifies the binding.
                InterferenceFilterLevel = args.parameterValue.ToString();
            }
        }

        void detectionThresholdProxy_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Local)
            {
                ApplyIsEnabled = true;
            }
            else
            {
                if (detectionThresholdAlternatives.Count == 0)
                {
                    for (int i = (int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value; i <= (int)args.Attributes[ParameterText.ParamAttributes.Maximum].Value; i++)
                    {
                        detectionThresholdAlternatives.Add(i.ToString());
                    }
                    Notify("DetectionThresholdAlternatives");
                }
                DetectionThreshold = args.parameterValue.ToString();
            }
        }

        void shootingSpeedProxy_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Local)
            {
                ApplyIsEnabled = true;
            }
            else
            {
                if (shootingSpeedAlternatives.Count == 0)
                {
                    for (int i = (int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value; i <= (int)args.Attributes[ParameterText.ParamAttributes.Maximum].Value; i++)
                    {
                        shootingSpeedAlternatives.Add(i.ToString());
                    }
                    Notify("ShootingSpeedAlternatives");
                }
                ShootingSpeed = args.parameterValue.ToString();
            }
        }

        internal void reset_Click(object sender, RoutedEventArgs e)
        {
            int result = 0;
            // Builds the full path by hand, with the server prefix and separators included,
            // because this parameter is not in the proxy set. It writes true directly, and result
            // is passed by reference for the call to fill.
            ParameterServer.SetParameterNC_r(ServerApplicationPrefix + "/" + EKText.FishingGearManagerString + "/" + EKText.SensorNumber4TimeResetString,
                true, ref result);
        }
        public WpfStringParameter InterferenceFilter
        {
            get
            {
                return interferenceFilterProxy;
            }
        }

        /// <summary>
        /// The getter formats the proxy's value as text for the combo box. The setter parses with
        /// Convert.ToInt32, so non-numeric text throws FormatException and null becomes 0.
        /// </summary>
        public string InterferenceFilterLevel
        {
            get
            {
                return interferenceFilterLevelProxy.GetValue().ToString();
            }
            set
            {
                interferenceFilterLevelProxy.SetValue(Convert.ToInt32(value));
                Notify("InterferenceFilterLevel");
            }
        }

        /// <summary>
        /// Returns the live list instance. Because entries are added in place, bindings see them
        /// only after the InterferenceFilterLevelAlternatives notification raised in the handler.
        /// </summary>
        public List<string> InterferenceFilterLevelAlternatives
        {
            get { return interferenceFilterLevelAlternatives;}
        }

        public WpfStringParameter SensorFilter
        {
            get
            {
                return sensorFilterProxy;
            }
        }

        public WpfStringParameter CatchFilter
        {
            get
            {
                return catchFilterProxy;
            }
        }

        public WpfStringParameter SelectedAGC
        {
            get
            {
                return agcProxy;
            }
        }

        public WpfStringParameter ManualGain
        {
            get
            {
                return manualGainProxy;
            }
        }

        public WpfStringParameter MultipathFilter
        {
            get
            {
                return multipathFilterProxy;
            }
        }

        public WpfStringParameter WaterProfile
        {
            get
            {
                return waterProfileProxy;
            }
        }

        /// <summary>
        /// Same conversion rules as InterferenceFilterLevel: text is parsed to an int on set and
        /// formatted back on get.
        /// </summary>
        public string DetectionThreshold
        {
            get
            {
                return detectionThresholdProxy.GetValue().ToString();
            }
            set
            {
                detectionThresholdProxy.SetValue(Convert.ToInt32(value));
                Notify("DetectionThreshold");
            }
        }

        /// <summary>
        /// Filled once from the detection threshold's Minimum and Maximum attributes, and also
        /// renotified on every remote change of a shared string proxy.
        /// </summary>
        public List<string> DetectionThresholdAlternatives
        {
            get { return this.detectionThresholdAlternatives; }
        }

        /// <summary>
        /// Same conversion rules as InterferenceFilterLevel. The value is stored on the proxy as an
        /// int and shown as text.
        /// </summary>
        public string ShootingSpeed
        {
            get
            {
                return shootingSpeedProxy.GetValue().ToString();
            }
            set
            {
                shootingSpeedProxy.SetValue(Convert.ToInt32(value));
                Notify("ShootingSpeed");
            }
        }

        /// <summary>
        /// Live list filled in place by shootingSpeedProxy_ValueChangeEvent, and empty until that
        /// handler first runs for a non-local change.
        /// </summary>
        public List<string> ShootingSpeedAlternatives
        {
            get { return this.shootingSpeedAlternatives; }
        }
    }
}
