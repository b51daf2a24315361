namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.FormsAndControls.CommonWpfForms.Properties;
    using Lornevia.TopsideApiDataTypes.OnOff;

    /// <summary>
    /// Holds an ordered row of on/off lamps with a localized caption chosen by its LampGroup.
    /// </summary>
    public class TruLampGroup
        : ITruLampGroup, INotifyPropertyChanged
    {
        private readonly ILanguageManager _languageManager;
        private LampGroup _lampGroup;
        /// <summary>
        /// Captions for the five known groups. A group missing from this map leaves the caption
        /// unchanged.
        /// </summary>
        private readonly Dictionary<LampGroup, string> _convertGroupToString = new Dictionary<LampGroup, string>(5);
        private readonly List<ITruLampState> _lamps = new List<ITruLampState>();
        private ObservableCollection<UIElement> _lampGroupList = new ObservableCollection<UIElement>();
        private string _groupName = "";

        public TruLampGroup(ILanguageManager languageManager)
        {
            _languageManager = languageManager;
            _convertGroupToString.Add(LampGroup.Beamformer, Resources.TruLampGroup_WakeUp_Beamformer_PC_);
            _convertGroupToString.Add(LampGroup.BeamformerRunning, Resources.TruLampGroup_Beamformer_PC_s_Online_);
            _convertGroupToString.Add(LampGroup.BeamformerServiceConnected, Resources.TruLampGroup_Beamformer_Service_Connected);
            _convertGroupToString.Add(LampGroup.TruRackOn, Resources.TruLampGroup_Power_Switches_for_TRU_Rack_);
            _convertGroupToString.Add(LampGroup.TruRunning, Resources.TruLampGroup_TRU_Init_States_);
        }

        public void TurnOnBelowOrEqual(int lampIndex, bool actualIdOn)
        {
            // An out-of-range index changes nothing. Otherwise, every lamp before the index is
            // turned on, the lamp at the index gets actualIdOn, and every later lamp is turned
            // off. Example with 4 lamps and (2, false): lamps 0 and 1 are on, and lamps 2 and 3
            // are off.
            if ((lampIndex >= 0) && (lampIndex < _lamps.Count))
            {
                for (int n = 0; n < lampIndex; ++n)
                {
                    _lamps[n].IsOn = true;
                }
                _lamps[lampIndex].IsOn = actualIdOn;
                for (int n = lampIndex + 1; n < _lamps.Count; ++n)
                {
                    _lamps[n].IsOn = false;
                }
            }
        }

        public LampGroup LampGroup 
        {
            get { return _lampGroup; }
            internal set 
            { 
                _lampGroup = value;
                // An unmapped group keeps the previous GroupName, which is "" initially.
                if (_convertGroupToString.ContainsKey(_lampGroup))
                {
                    GroupName = _convertGroupToString[_lampGroup];
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the group
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                Notify("GroupName");
            }
        }

        /// <summary>
        /// Adds element to the set of lamps
        /// </summary>
        /// <param name="truLampState">The lamp state control to add</param>
        public void AddLamp(ITruLampState truLampState)
        {
            // The lamp must be a UIElement, or the cast throws after it has already joined _lamps.
            // Both lists grow together, so index n addresses the same lamp in each.
            _lamps.Add(truLampState);
            LampGroupList.Add((UIElement)truLampState);
        }

        /// <summary>
        /// Gets or sets the lamp group list
        /// </summary>
        public ObservableCollection<UIElement> LampGroupList
        {
            get { return _lampGroupList; }
            set
            {
                _lampGroupList = value;
                Notify("LampGroupList");
            }
        }

        /// <summary>
        /// Turns the lamp on for the given index
        /// </summary>
        /// <param name="lampIndex">Index of the lamp</param>
        /// <param name="on">true to turn the lamp on, otherwise off</param>
        public void TurnOnLamp(int lampIndex, bool on)
        {
            // The bound is checked on LampGroupList but _lamps is indexed, so this relies on both
            // holding the same count.
            if ((lampIndex >= 0) && (lampIndex < LampGroupList.Count))
            {
                _lamps[lampIndex].IsOn = on;
            }
        }

        /// <summary>
        /// Turns all lamps on
        /// </summary>
        /// <param name="on">true, otherwise set lamps off.</param>
        public void TurnOnAll(bool on)
        {
            // Null entries are skipped.
            foreach (ITruLampState lampState in _lamps.Where(lampState => lampState != null))
            {
                lampState.IsOn = on;
            }
        }

        /// <summary>
        /// Event triggered when a property is changed in the view model
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies the binder that a property value has been changed
        /// </summary>
        /// <param name="property">Name of type property that has changed.</param>
        public void Notify(string property)
        {
            // Nothing is raised while no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
