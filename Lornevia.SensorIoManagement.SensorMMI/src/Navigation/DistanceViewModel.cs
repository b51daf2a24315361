/*
 * Configures where own-ship distance comes from, its NMEA sentence, talker id and port, and shows
 * the current distance value. On acquire, parameters for the installed transceivers, distance
 * source, distance sentence and distance value are added to ParameterSet and given change
 * handlers, which release removes. A change to the transceiver list rebuilds the hardware port
 * list from non-Lan ports plus transceiver channels. A source change toggles port and talker-id
 * availability, and a sentence change refreshes the Telegram list. On accept, a changed source
 * clears the transceiver distance sensor source, and a Hardware source sets it from the chosen
 * port.
 */
using System.Collections.Generic;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using System;
using System.Collections.ObjectModel;

namespace Lornevia.SensorIoManagement.SensorMMI.Navigation
{
    internal class DistanceViewModel : NavigationBaseViewModel
    {
        /// <summary>
        /// Display names offered as ports when the source is hardware.
        /// </summary>
        private readonly ObservableCollection<string> _distancePorts = new ObservableCollection<string>();
        /// <summary>
        /// Maps each display name to the port value or transceiver channel it stands for; accept
        /// uses it to turn the selected port back into a channel.
        /// </summary>
        private readonly Dictionary<string, string> _distancePortDictionary = new Dictionary<string, string>();
        private readonly StringParameterProxy _installedTransceivers = new StringParameterProxy();
        private readonly WpfStringParameter _distanceSourceOwnship = new WpfStringParameter();
        private readonly WpfStringParameter _distanceSentenceOwnship = new WpfStringParameter();
        private readonly DoubleParameterProxy _distance = new DoubleParameterProxy();
        /// <summary>
        /// Used until a value change supplies the parameter's Maximum attribute.
        /// </summary>
        private double _distanceMaximum = 100000;
        public DistanceViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "navigation_distance.html";
            ManualValueVisibility = Visibility.Collapsed;
            TelegramVisibility = Visibility.Visible;
            ProtocolVisibility = System.Windows.Visibility.Collapsed;
            DistanceVisibility = Visibility.Visible;
            UseKeyboard = true;
            string commandPath = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/";
            TalkerIdPath = commandPath + "DistanceLog/PreferedTalkerID";
            NmeaSentencePath = EKText.OwnShipString + "/" + OwnShipParam.VesselDistanceSentenceString;
            SourcePath = EKText.OwnShipString + "/" + OwnShipParam.VesselDistanceSourceString;
            // This is subscribed once in the constructor, not in acquire, so it stays attached
            // across acquire and release cycles.
            Source.ValueChangeEvent += Source_ValueChangeEvent;
        }

        private void Source_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only "SensorInput" enables the port and talker id here; any other value, including
            // "Hardware", turns both off.
            HasConfiguredPort = (string)args.parameterValue == "SensorInput";
            HasTalkerId = (string)args.parameterValue == "SensorInput";
        }

        public override void OnAcquireServices(object[] parameters)
        {
            if (LanguageManager != null)
                Title = LanguageManager.GetString("Distance_Generic");
            //VesselDistance
            ParameterSet.Add(_installedTransceivers.Initialize(EKText.TransceiverMgrString + @"/TransceiverList"));
            ParameterSet.Add(_distanceSourceOwnship.Initialize(EKText.OwnShipString + "/" + OwnShipParam.VesselDistanceSourceString));
            ParameterSet.Add(_distanceSentenceOwnship.Initialize(EKText.OwnShipString + "/" + OwnShipParam.VesselDistanceSentenceString));
            ParameterSet.Add(_distance.Initialize(EKText.OwnShipString + "/" + EKText.VesselDistanceString));
            _installedTransceivers.ValueChangeEvent += InstalledTransceiversValueChangeEvent;
            _distanceSourceOwnship.ValueChangeEvent += DistanceSourceOwnshipValueChangeEvent;
            _distanceSentenceOwnship.ValueChangeEvent += DistanceSentenceOwnshipValueChangeEvent;
            _distance.ValueChangeEvent += DistanceValueChangeEvent;

            // The data source is set before PollValue, so the poll reads from the active source.
            _distance.DataSource = ActiveDataSource;
            _distance.PollValue();

            base.OnAcquireServices(parameters);
            // The talker id is read after the base acquire and uses the "DistanceLog" key,
            // matching TalkerIdPath.
            TalkerID = GetTalkerId("DistanceLog");
        }

        public override void OnReleaseServices()
        {
            // These are the four handlers added in acquire, so acquiring again does not stack
            // duplicate handlers.
            _installedTransceivers.ValueChangeEvent -= InstalledTransceiversValueChangeEvent;
            _distanceSourceOwnship.ValueChangeEvent -= DistanceSourceOwnshipValueChangeEvent;
            _distanceSentenceOwnship.ValueChangeEvent -= DistanceSentenceOwnshipValueChangeEvent;
            _distance.ValueChangeEvent -= DistanceValueChangeEvent;
            base.OnReleaseServices();
        }

        public double Distance
        {
            // The value lives in the parameter proxy; the setter writes through to it and then
            // notifies the view.
            get { return _distance.GetValue(); }
            set
            {
                _distance.SetValue(value);
                OnPropertyChanged("Distance");
            }
        }
        public double DistanceMaximum
        {
            get { return _distanceMaximum; }
            set
            {
                _distanceMaximum = value;
                OnPropertyChanged("DistanceMaximum");
            }
        }
        public override bool OnAcceptChanges()
        {
            // The HasChanged check are needed since the UI does not display all parameters
            if (_distanceSourceOwnship.HasChanged())
            {
                //An empty string will disable (remove) the source for the ownship distance measurements
                string distanceSensorSourceString = EKText.TransceiverMgrString + "/" + EKText.TransceiverDistanceSensorSourceString;
                // This runs before the Hardware branch, so with a Hardware source the value
                // written below replaces this cleared one.
                ParameterSet.SetStr(distanceSensorSourceString, "");
            }

            // With a hardware source, the chosen port names the transceiver channel that measures
            // the distance (a serial port names none); the sentence edit does not apply and is
            // discarded before the base accept saves the rest.
            if (_distanceSourceOwnship.GetValue() == "Hardware")
            {
                string channel;
                // If the selected port has no mapping, nothing is written. A mapped value starting
                // with "Ser" (for example "Ser2") writes an empty string; any other mapped channel
                // is written as it is.
                if (_distancePortDictionary.TryGetValue(SensorPort.GetValue(), out channel))
                {
                    ParameterSet.SetStr(EKText.TransceiverMgrString + "/" + EKText.TransceiverDistanceSensorSourceString, channel.StartsWith("Ser") ? "" : channel);
                }
                _distanceSentenceOwnship.RejectChanges();
                
            }
            return base.OnAcceptChanges();
        }

        private void DistanceValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A readback only marks pending changes and leaves the shown value alone; every other
            // change type updates Distance and its maximum.
            if (args.changeType == ChangeType.ControlReadback)
            {
                HasChanges = true;
                return;
            }
            Distance = (double)args.parameterValue;
            // The parameter's Maximum attribute replaces the 100000 default.
            DistanceMaximum = (double)args.Attributes["Maximum"].Value;
            
        }

        private void InstalledTransceiversValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only the visible list is cleared; the dictionary keeps mappings from earlier lists,
            // so a name that has left the list can still be looked up in accept.
            _distancePorts.Clear();
            foreach (var pair in PortDictionary)
            {
                // Ports whose value starts with "Lan" are left out; the rest are keyed by their
                // PortDictionary key.
                if (!pair.Value.StartsWith("Lan"))
                {
                    _distancePortDictionary[pair.Key] = pair.Value;
                    _distancePorts.Add(pair.Key);
                }
            }
            if (args.parameterValue != null)
            {
                //This value is the combination of all enabled transceivers, a comma separated string.
                string channelString = args.parameterValue.ToString();
                // For example "A,B,ReplayTraX" gives A and B; the third entry is skipped because
                // it contains "ReplayTra".
                string [] channelList = channelString.Split(',');
                foreach (string val in channelList)
                {
                    if (!val.Contains("ReplayTra"))
                    {
                        string chName = val;
                        // Without a language manager the raw channel value is the display name. A
                        // name already listed, such as a port key, is not added again and keeps
                        // its earlier mapping.
                        if (LanguageManager != null)
                            chName = LanguageManager.GetString(val);
                        if (!_distancePorts.Contains(chName))
                        {
                            _distancePortDictionary[chName] = val;
                            _distancePorts.Add(chName);
                        }
                    }
                }
            }
            OnPropertyChanged("AvailablePorts");
            OnPropertyChanged("ChangePortAllowed");
        }

        private void DistanceSourceOwnshipValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Unlike the distance handler, a readback does not return early here, so the port and
            // talker flags are updated for every change type.
            if (args.changeType == ChangeType.ControlReadback)
            {
                HasChanges = true;
            }
               
            HasConfiguredPort = _distanceSourceOwnship.Value == "SensorInput";
            HasTalkerId = _distanceSourceOwnship.Value == "SensorInput";
            OnPropertyChanged("AvailablePorts");
            OnPropertyChanged("ChangePortAllowed");
        }

        private void DistanceSentenceOwnshipValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The sentence parameter's ValueList attribute is passed to the Telegram list as a
            // string, and the current sentence is then selected.
            Telegram.UpdateValueList(args.Attributes["ValueList"].Value.ToString());
            Telegram.Value = _distanceSentenceOwnship.Value;
        }

        protected override ObservableCollection<string>  GetAvailablePorts()
        {
            // Only the hardware source uses the list built from ports and transceiver channels;
            // every other source gets the base list.
            if (Source.GetValue() == OwnShipParam.VesseDistanceHardwareString)
            {
                return _distancePorts;
            }
            return base.GetAvailablePorts();
        }

        protected override bool GetChangePortAllowed()
        {
            // A port can be changed only for the SensorInput or Hardware sources, and only when
            // the base also allows it.
            return (Source.GetValue() == "SensorInput" || Source.GetValue() == "Hardware") && base.GetChangePortAllowed();
            }

     }
}
