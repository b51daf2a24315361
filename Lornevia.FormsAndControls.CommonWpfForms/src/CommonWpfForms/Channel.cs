/*
 * Models one transceiver channel in a transducer installation form: the transducer selected for
 * it, its operating frequency and licensed frequency range, and the transducer names offered in
 * its drop-down. Three constructors fill a channel from a stored channel's parameters, from a
 * scanned transceiver with optional chip data, or by copying another channel. Setting Transducer
 * runs CheckTransducer, which can set Frequency, which runs UpdateFrequencyDependantArrays to
 * rebuild Transducers and the pulse arrays, so these setters call into each other. Channels added
 * with AddRelatedChannel mirror the transducer, name, frequency and wide-mode settings, and their
 * offered lists narrow this channel's list through MergeTransducerLists. Changes are reported
 * through PropertyChanged and three events whose arguments are always null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using System;
using System.Windows;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class Channel : INotifyPropertyChanged, IChannelInternal
    {
        #region Private variables

        /// <summary>
        /// Channels that mirror this one's transducer, name, frequency and wide-mode settings; only
        /// AddRelatedChannel fills it, and the setters below push values to each entry.
        /// </summary>
        private readonly List<Channel> _relatedChannels = new List<Channel>(); 
        private readonly ITransceiverInternal _transceiver;
        /// <summary>
        /// Every known transducer description, filtered by UpdateFrequencyDependantArrays and
        /// searched by CustomName in CheckTransducer; a constructor must assign it before any
        /// non-none Transducer set, because validation iterates it.
        /// </summary>
        private List<TransducerDescription> _transducerList;
        /// <summary>
        /// CustomName of the selected transducer, or ParameterText.General.NoneString when nothing
        /// is selected.
        /// </summary>
        private string _transducer;
        /// <summary>
        /// Operating frequency in Hz; FrequencyKHz divides it by 1000.
        /// </summary>
        private double _frequency;
        private string _userDefinedChannelName;
        private int _transducerSerialNumber;
        private string _transducerName;
        /// <summary>
        /// Decides which transducer types and beam types are accepted; the stored-channel
        /// constructor replaces the passed value for a GPT split-beam channel.
        /// </summary>
        private readonly enumLicenseType _licenseType;
        /// <summary>
        /// True only when the scanning constructor found a description for the chip's article and
        /// serial numbers; it then restricts what the Transducers getter returns.
        /// </summary>
        private readonly bool _infoForChippedTransducerAvailable;
        private readonly string _transducerFromChip;
        private readonly IFormService _formService;
        /// <summary>
        /// Article and serial numbers read from the transducer chip; only the scanning constructor
        /// sets them, so in other channels they stay null and 0 and DropDownOpen shows no message.
        /// </summary>
        private readonly string _transducerArticelNoFromChip;
        private readonly int _transducerSerNoFromChip;
        /// <summary>
        /// Maps article numbers to model names for the operator messages.
        /// </summary>
        private readonly Dictionary<string, string> _transducerModelArticleNoDictionary;
        private bool _transducerWideMode;
        private bool _transducerSupportWideMode;
        /// <summary>
        /// Last list given to the Transducers setter; the getter may return a filtered view instead
        /// of it.
        /// </summary>
        private List<string> _transducers;
        private bool _dropDownOpen;

        #endregion

        #region Public fields

        public bool CanConnect2Transducer { get; set; }
        public bool IsRelated { get; set; }
        public bool TransducerWideMode
        {
            get
            {
                return _transducerWideMode;
            }
            set
            {
                // Acts only on a real change, then pushes the value through each related channel's
                // own setter, so each of them also raises its events.
                if (_transducerWideMode != value)
                {
                    _transducerWideMode = value;
                    foreach (Channel relatedChannel in _relatedChannels)
                    {
                        relatedChannel.TransducerWideMode = _transducerWideMode;
                    }
                    if (OnInstallationChanged != null)
                        OnInstallationChanged(this, null);
                    Notify("TransducerWideMode");
                }
            }
        }
        public bool TransducerSupportWideMode
        {
            get
            {
                return _transducerSupportWideMode;
            }
            set
            {
                _transducerSupportWideMode = value;
                // Writes the related channels' field directly, so they raise neither
                // OnInstallationChanged nor PropertyChanged for it; unlike TransducerWideMode,
                // this setter raises its events even for an unchanged value.
                foreach (Channel relatedChannel in _relatedChannels)
                {
                    relatedChannel._transducerSupportWideMode = _transducerSupportWideMode;
                }
                if (OnInstallationChanged != null)
                    OnInstallationChanged(this, null);
                Notify("TransducerSupportWideMode");
            }
        }

        /// <summary>
        /// Filled only by the stored-channel constructor from the channel's parameter; the copy
        /// constructor does not copy it.
        /// </summary>
        public double DirectivityDropAt2XBeamWidth;
        #endregion

        #region Properties

        public List<string> Transducers
        {
            get
            {
                // With chip data the choice is limited to none plus the chip's transducer, and
                // only while the stored list still contains it; if the list has filtered it out,
                // just the none entry is returned, which DropDownOpen reports to the operator.
                if (_infoForChippedTransducerAvailable)
                {
                    if (_transducers.Contains(_transducerFromChip))
                        return new List<string> { ParameterText.General.NoneString, _transducerFromChip };
                    return new List<string> { ParameterText.General.NoneString };
                }
                // Without chip data the stored list is returned as is; it is null until the setter
                // first runs.
                return _transducers;
            }
            set
            {
                _transducers = value;
                Notify("Transducers");
            }
        }

        public List<TransducerDescription> TransducerList
        {
            set
            {
                // A null list is ignored and the previous list is kept.
                if (value == null)
                    return;

                _transducerList = value;

                UpdateFrequencyDependantArrays(_frequency); // Always update dependent arrays when transducerList is changed

                // Only a channel that owns related channels narrows its own list against the first
                // related channel's list.
                if (_relatedChannels.Count > 0)
                {
                    MergeTransducerLists();
                }

                // Raised after the rebuild and merge; an owning channel subscribed through
                // AddRelatedChannel merges its list again in response.
                if (OnTransducerListChanged != null)
                    OnTransducerListChanged(this, null);
            }
            get
            {
                return _transducerList;
            }
        }

        public string ChannelId { get; set; }

        public string TransducerName
        {
            set
            {
                // An unchanged value returns at once, so it raises no notification and is not
                // propagated.
                if (_transducerName == value)
                    return;

                _transducerName = value;

                // Clearing the name to none also clears the selection through the Transducer
                // setter.
                if (_transducerName == ParameterText.General.NoneString)
                    Transducer = ParameterText.General.NoneString;

                Notify("TransducerName");

                foreach (Channel relatedChannel in _relatedChannels)
                {
                    relatedChannel.TransducerName = _transducerName;
                }
            }
            get
            {
                // An empty name, or a selected transducer absent from the stored offered list,
                // reads as none even when a name is stored.
                if (String.IsNullOrEmpty(_transducerName))
                    return ParameterText.General.NoneString;

                if (_transducers != null)
                {
                    if (!_transducers.Contains(_transducer))
                        return ParameterText.General.NoneString;
                }

                return _transducerName;
            }
        }

        public string Transducer
        {
            set
            {
                // Null is ignored and only a changed value does any work; when CheckTransducer
                // sets none from inside this setter, the nested call runs with that value, and any
                // further set to none returns here at once.
                if (value == null)
                    return;

                if (value != _transducer)
                {
                    string oldTransducer = _transducer;
                    // Cleared without notification so that CheckTransducer's match fills
                    // UserDefinedChannelName with the new transducer's CustomName.
                    _userDefinedChannelName = string.Empty;
                    _transducer = value;

                    // The field is updated first because CheckTransducer reads _transducer, not
                    // the argument.
                    TransducerSelected = CheckTransducer();

                    if (TransducerSelected == false)
                    {
                        TransducerName = ParameterText.General.NoneString;
                    }

                    Notify("TransducerSelected");
                    Notify("Transducer");

                    // With no subscriber, the change is only recorded in IsInstallChangePending,
                    // and only when a previous transducer existed, so a first assignment over a
                    // null or empty selection is not counted.
                    if (OnInstallationChanged != null)
                        OnInstallationChanged(this, null);
                    else if (!string.IsNullOrEmpty(oldTransducer))
                        IsInstallChangePending = true;

                    if (OnTransducerSelectionChanged != null)
                        OnTransducerSelectionChanged(this, null);

                    // Related channels receive the final value, which is already none if
                    // CheckTransducer rejected the request.
                    foreach (Channel relatedChannel in _relatedChannels)
                    {
                        relatedChannel.Transducer = _transducer;
                    }
                }
            }
            get
            {
                return _transducer;
            }
        }

        public double StopFrequency { get; set; }

        public double StartFrequency { get; set; }

        public double Frequency
        {
            set
            {
                // Zero and negative values are ignored.
                if (value <= 0)
                    return;

                _frequency = value;

                // Rebuilds the offered list and pulse arrays even when the value is unchanged.
                UpdateFrequencyDependantArrays(_frequency);

                // Related channels receive the same frequency here; when CheckTransducer matches a
                // description, it then gives each related channel the frequency of its own
                // parameter set.
                foreach (Channel relatedChannel in _relatedChannels)
                {
                    relatedChannel.Frequency = _frequency;
                }
            }
            get
            {
                return _frequency;
            }
        }

        public int FrequencyKHz
        {
            set
            {
                // Unlike Frequency, this accepts zero or negative values and does not update
                // related channels.
                _frequency = value * 1000;
                UpdateFrequencyDependantArrays(_frequency);
            }
            get
            {
                // Truncates toward zero, e.g. 38000.7 Hz reads as 38 kHz, which is the value the
                // pulse-duration bands use.
                return (int)(_frequency / 1000);
            }
        }

        public bool DropDownOpen
        {
            get
            {
                return _dropDownOpen;
            }
            set
            {
                // Chip data is present but no description matches it: the operator is asked to
                // install the transducer, and the drop-down state is left unchanged.
                if (_transducerSerNoFromChip > 0 && !string.IsNullOrEmpty(_transducerArticelNoFromChip) && _infoForChippedTransducerAvailable == false)
                {
                    TellOperatorToInstallTransducer();
                    return;
                }

                // The chip's transducer is known but missing from the stored offered list, for
                // example through the frequency range or licence: the operator is asked to change
                // the transducer, and the state is again left unchanged.
                if (_infoForChippedTransducerAvailable && !_transducers.Contains(_transducerFromChip))
                {
                    TellOperatorToChangeTransducer();
                    return;
                }

                _dropDownOpen = value;
            }
        }

        /// <summary>
        /// Sets the transducer selected to false if the transducer there is no match with the channel.
        /// </summary>
        /// <returns>true if transducer match channel, otherwise false.</returns>
        private bool CheckTransducer()
        {
            // Rejects an empty or none-like name, and a name missing from an offered list longer
            // than one entry; a list holding only the none entry does not reject, so the search
            // below still runs.
            if (string.IsNullOrEmpty(_transducer) || _transducer.ToUpper() == "NONE" || (_transducers != null && _transducers.Count > 1 && !_transducers.Contains(_transducer)))
            {
                // Setting none re-enters the Transducer setter, which runs this method again on
                // the new value.
                Transducer = ParameterText.General.NoneString;
                TransducerSupportWideMode = false;
                return false;
            }

            // The first description whose CustomName equals the selection and whose type fits the
            // licence and BeamType wins.
            foreach (TransducerDescription transducerDescription in _transducerList)
            {
                string tName;
                if (_transducer == transducerDescription.CustomName
                    && CheckIfTransducerTypeMatchLicenseType(transducerDescription, _licenseType, BeamType, out tName) == true)
                {
                    // Fills the channel name only when it is empty; the Transducer setter empties
                    // it on every change, so a new selection takes the description's custom name.
                    if (string.IsNullOrEmpty(UserDefinedChannelName))
                    {
                        UserDefinedChannelName = transducerDescription.CustomName;
                    }
                    TransducerName = transducerDescription.Name;
                    int frequency;

                    // Maps the 1-based LicenceChannelIndex to a parameter set: 1 to Count use
                    // index minus one, 0 uses the first set, and above Count the index wraps once
                    // by subtracting Count, falling back to the first set. E.g. with 2 sets, index
                    // 3 gives set 0, index 4 gives set 1 and index 5 gives set 0.
                    if (LicenceChannelIndex > transducerDescription.TransducerParametersList.Count)
                    {
                        int diff = LicenceChannelIndex - transducerDescription.TransducerParametersList.Count;
                        if (diff >= 0 && diff <= transducerDescription.TransducerParametersList.Count)
                        {
                            frequency = transducerDescription.TransducerParametersList[diff - 1].Frequency;
                        }
                        else
                        {
                            frequency = transducerDescription.TransducerParametersList[0].Frequency;
                        }
                    }
                    else if (LicenceChannelIndex == 0)
                    {
                        frequency = transducerDescription.TransducerParametersList[0].Frequency;
                    }
                    else
                    {
                        // Reached only for a negative LicenceChannelIndex, which returns false
                        // without clearing the selection.
                        if (LicenceChannelIndex - 1 < 0)
                        {
                            return false;
                        }
                        frequency = transducerDescription.TransducerParametersList[LicenceChannelIndex - 1].Frequency;
                    }
                    // Frequency is reassigned only when unset or more than 1 Hz off, because the
                    // setter rebuilds the lists and updates related channels.
                    if ((_frequency <= 0 || Math.Abs(_frequency - frequency) > 1))
                    {
                        Frequency = frequency;
                    }

                    int i = 0;

                    // Wide mode is offered for types containing "3C", tested case-sensitively,
                    // except on a transceiver whose type is exactly "GPT".
                    if (transducerDescription.TransducerType.Contains("3C") && _transceiver.Type != "GPT")
                    {
                        TransducerSupportWideMode = true;
                    }
                    else
                    {
                        TransducerSupportWideMode = false;
                    }
                    // The n-th related channel takes parameter set n, so the first related channel
                    // gets set 1, or set 0 when the description has too few sets; each also
                    // receives this channel's offered list and transducer name.
                    foreach (Channel relatedChannel in _relatedChannels)
                    {
                        i++;
                        if (transducerDescription.TransducerParametersList.Count > i)
                        {
                            relatedChannel.Frequency = transducerDescription.TransducerParametersList[i].Frequency;
                        }
                        else
                        {
                            relatedChannel.Frequency = transducerDescription.TransducerParametersList[0].Frequency;
                        }

                        relatedChannel.Transducers = Transducers;
                        relatedChannel.TransducerName = TransducerName;
                    }
                    return true;
                }
            }

            // No description matched, so the selection and both wide-mode flags are cleared.
            Transducer = ParameterText.General.NoneString;
            TransducerSupportWideMode = false;
            TransducerWideMode = false;

            return false;
        }

        public string UserDefinedChannelName
        {
            set
            {
                // Null, empty and unchanged values are ignored, so the name can be replaced here
                // but not cleared; the Transducer setter clears the field directly.
                if (!string.IsNullOrEmpty(value) && value != _userDefinedChannelName)
                {
                    _userDefinedChannelName = value;
                    if (OnInstallationChanged != null)
                        OnInstallationChanged(this, null);
                    Notify("UserDefinedChannelName");
                }
            }
            get
            {
                return _userDefinedChannelName;
            }
        }

        public int TransducerSerialNumber
        {
            set
            {
                // OnInstallationChanged and PropertyChanged are raised only on a real change.
                if (value != _transducerSerialNumber)
                {
                    _transducerSerialNumber = value;
                    if (OnInstallationChanged != null)
                        OnInstallationChanged(this, null);
                    Notify("TransducerSerialNumber");
                }
            }
            get
            {
                return _transducerSerialNumber;
            }
        }

        /// <summary>
        /// (Enabled or disabled can only be changed if the transceiver is WBT or not)
        /// </summary>
        public bool FrequencyChangeEnabled
        {
            get
            {
                // Uses Contains, not equality, so any type name that includes "WBT" enables
                // frequency changes.
                if (_transceiver.Type.Contains("WBT"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// (Enabled or disabled is decided depending on the status of the transceiver)
        /// </summary>
        public bool TransducerChangeEnabled
        {
            get
            {
                // A change is blocked only when the status equals the busy or prohibited resource
                // text and no transducer is selected; with a transducer selected, the change stays
                // enabled.
                if ((_transceiver.Status == Lornevia.FormsAndControls.CommonWpfForms.Properties.Resources.TransceiverBusy) && (TransducerSelected == false))
                    return false;

                if ((_transceiver.Status == Lornevia.FormsAndControls.CommonWpfForms.Properties.Resources.TransceiverProhibited) && (TransducerSelected == false))
                    return false;

                return true;
            }
        }

        #endregion

        #region Public properties

        public int BeamType { get; set; }

        public double MaxTxPower { get; set; }

        public double[] PulseDuration { get; set; }

        public double[] PulseDurationFm { get; set; }

        public double[] SampleInterval { get; set; }

        public int HWChannelConfiguration { get; set; }

        public int LicenceChannelIndex { get; set; } // Start licence index from 1 just like in unit

        /// <summary>
        /// Result of the last CheckTransducer run; the copy constructor overwrites it with the
        /// model's value.
        /// </summary>
        public bool TransducerSelected { get; set; }

        /// <summary>
        /// Set by the Transducer setter when no OnInstallationChanged handler is attached.
        /// </summary>
        public bool IsInstallChangePending { get; set; }

        public ITransceiverInternal Transceiver { get { return _transceiver; } }

        public enumLicenseType LicenseTyoe { get { return _licenseType; } }

        public int MuxChannelIndex { get; set; }

        #endregion

        /// <summary>
        /// This is used for combunations of scentific tranceivers (ex. GPT) and multi beam transducers (ex. Jstar31).
        /// By adding a 2nd transducer channel to a 1st transducer channel the transducer installation window will be able to only show transducers appropriate to selection.
        /// </summary>
        /// <param name="relatedChannel"></param>
        public void AddRelatedChannel(Channel relatedChannel)
        {
            // IsRelated is set before TransducerList so that the related channel's rebuild checks
            // each description's second parameter set against its range; the list instance is
            // shared, not copied.
            relatedChannel.IsRelated = true;
            relatedChannel.TransducerList = _transducerList;
            _relatedChannels.Add(relatedChannel);
            relatedChannel.TransducerSupportWideMode = TransducerSupportWideMode;
            relatedChannel.TransducerWideMode = TransducerWideMode;

            // Subscribed after the list assignment, so that assignment's own list-changed event
            // triggers no merge; later rebuilds of the related channel do.
            relatedChannel.OnTransducerListChanged += RelatedChannelOnOnTransducerListChanged;
        }

        private void RelatedChannelOnOnTransducerListChanged(object sender, EventArgs eventArgs)
        {
            // A list change in any related channel re-merges, but the merge consults only the
            // first related channel.
            MergeTransducerLists();
        }

        public List<Channel> RelatedChannels
        {
            get { return _relatedChannels; }
        }

        #region Constructors

        /// <summary>
        /// Set true only by the stored-channel constructor.
        /// </summary>
        public bool PreviouslyInstalledChannel { get; set; }
        //Channel from config
        public Channel(IChannel channel, ITransceiverInternal tr, IChannelConfig licencedChannel, int channelNr,
            List<TransducerDescription> transducerList, enumLicenseType licenseType = enumLicenseType.LICENSE_NONE)
        {
            // Rebuilds a channel from a stored IChannel: the short id gives the display name and
            // wide mode, the parameter provider gives frequency, serial number, name and beam
            // data, and a description matched by serial number and name then becomes the selection
            // before validation.
            CanConnect2Transducer = true;

            PreviouslyInstalledChannel = true;
            _transducer = ParameterText.General.NoneString;
            _transducerName = ParameterText.General.NoneString;
           
            _transceiver = tr;
            _transducerList = transducerList;
            _licenseType = licenseType;
            ChannelId = channel.ChannelId;
            string transducerNameWithTransPower = channel.ChannelIdShort;
            // A short id containing "Wide" turns wide mode on; no related channels exist yet, so
            // only this channel changes.
            if (transducerNameWithTransPower != null) TransducerWideMode = transducerNameWithTransPower.Contains("Wide");

            IParameterProviderDN parameterProvider;
            if (string.IsNullOrEmpty(transducerNameWithTransPower) == false)
            {
                // Keeps the text before the first " - ", e.g. "X - Y" becomes "X".
                if (transducerNameWithTransPower.Contains(" - "))
                {
                    int index = transducerNameWithTransPower.IndexOf(" - ", 0);
                    transducerNameWithTransPower = transducerNameWithTransPower.Substring(0, index);
                }
            }
            // The setter ignores a null or empty name.
            UserDefinedChannelName = transducerNameWithTransPower;

            // Provisional selection set directly, bypassing the setter's checks; it is replaced
            // below when a description matches by serial number and name.
            _transducer = transducerNameWithTransPower;

            // Get basic info from transceiver
             parameterProvider = channel as IParameterProviderDN;
            // Each parameter is taken only when the read returns data and a non-negative flag;
            // otherwise the member keeps its default.
            if (parameterProvider != null)
            {
                int flag;
                object data;

                parameterProvider.GetParameter_r(EKText.FrequencyString, out data, out flag);
                if (data != null && flag >= 0)
                {
                    // Unboxing needs the parameter boxed as a double, and the int and string casts
                    // below need their exact types likewise.
                    _frequency = (double)data;
                    StartFrequency = _frequency;
                    StopFrequency = _frequency;

                    // Without a licensed channel the range collapses to the read frequency, so
                    // only transducers at exactly that frequency are offered; LicenceChannelIndex
                    // is set in both branches, but only when the frequency was read.
                    if (licencedChannel != null)
                    {
                        StartFrequency = licencedChannel.StartFrequencykHz * 1000;
                        StopFrequency = licencedChannel.StopFrequencykHz * 1000;
                        LicenceChannelIndex = channelNr;
                    }
                    else
                    {
                        LicenceChannelIndex = channelNr;
                    }
                }

                data = null;
                parameterProvider.GetParameter_r(EKText.SerialNumberString, out data, out flag);
                if (data != null && flag >= 0)
                {
                    _transducerSerialNumber = (int)data;
                }

                data = null;
                parameterProvider.GetParameter_r(EKText.TransducerNameString, out data, out flag);
                if (data != null && flag >= 0)
                {
                    // Goes through the setter, so a none name also clears the selection.
                    TransducerName = (string)data;
                }

                data = null;
                parameterProvider.GetParameter_r(EKText.BeamTypeString, out data, out flag);
                if (data != null && flag >= 0)
                {
                    BeamType = (int)data;
                }

                // A Split3CW beam type forces wide mode on, whatever the short id says.
                if (BeamType == (int)enumBeamType.BeamTypeSplit3CW)
                    TransducerWideMode = true;

                data = null;
                parameterProvider.GetParameter_r(EKText.MaxTxPowerTransceiverString, out data, out flag);
                if (data != null && flag >= 0)
                {
                    MaxTxPower = (double)data;
                }
                data = null;
                parameterProvider.GetParameter_r(EKText.DirectivityDropAt2XBeamWidthString, out data, out flag);
                if (data != null && flag >= 0)
                {
                    DirectivityDropAt2XBeamWidth = (double)data;
                }

                data = null;
                parameterProvider.GetParameter_r(EKText.HWChannelConfigurationString, out data, out flag);
                if (data != null && flag >= 0)
                {
                    HWChannelConfiguration = (int)data;
                }
            }

            // A GPT transceiver with a split beam is handled under LICENSE_LORNEVIA_PA, which
            // decides the offered types below.
            if (tr.Type == EKText.GPTString && BeamType == (int)enumBeamType.BeamTypeSplit)
            {
                _licenseType = enumLicenseType.LICENSE_LORNEVIA_PA;
            }

            // The first description with the same serial number and name sets the selection.
            foreach (TransducerDescription transducerDescription in transducerList)
            {
                if (transducerDescription.SerialNumber == _transducerSerialNumber
                    && transducerDescription.Name == TransducerName)
                {
                    _transducer = transducerDescription.CustomName;
                    break;
                }
            }

            // Passing false keeps descriptions marked as connected to a transceiver in the offered
            // list.
            UpdateFrequencyDependantArrays(_frequency, false);

            // An unlicensed transceiver offers only none; a one-entry list does not reject on its
            // own in CheckTransducer.
            if (tr.Licenced == false)
                Transducers = new List<string> { ParameterText.General.NoneString };

            // Validation may clear the selection and may reassign Frequency, which rebuilds the
            // lists again.
            TransducerSelected = CheckTransducer();
        }

        //Channel from transceiver scanning
        public Channel(ITransceiverInternal tr, double frequency, double maxTxPower, enumBeamType beamType,
            IChannelConfig licencedChannel, int channelIndex, int hwChannelConfiguration,
            List<TransducerDescription> transducerList, Dictionary<string, string> transducerModelArticleNoDictionary,
            string transducerArticleNo, int transducerSerNo, IFormService formService,
            enumLicenseType licenseType = enumLicenseType.LICENSE_NONE)
        {
            // Builds a channel from a scanned transceiver, preselecting the transducer whose
            // description matches the chip's article and serial numbers; only this constructor
            // sets _formService, which the operator messages use.
            _formService = formService;
            CanConnect2Transducer = true;
            // The id is built only when the transceiver has an address: type, a space, the
            // address, a dash and the 1-based index, e.g. "-1" for index 0. Otherwise ChannelId
            // stays null.
            if (tr.EthernetAddress != null)
                ChannelId = tr.Type + " " + tr.EthernetAddress + "-" + (channelIndex + 1);
            _transceiver = tr;
            _transducerList = transducerList;
            _transducerModelArticleNoDictionary = transducerModelArticleNoDictionary;
            _licenseType = licenseType;
            _frequency = frequency;

            // LicenceChannelIndex is 1-based in both branches; without a licensed channel, the
            // range falls back to the exact scanned frequency.
            if (licencedChannel != null)
            {
                StartFrequency = licencedChannel.StartFrequencykHz * 1000;
                StopFrequency = licencedChannel.StopFrequencykHz * 1000;
                LicenceChannelIndex = channelIndex + 1;
            }
            else
            {
                StartFrequency = _frequency;
                StopFrequency = _frequency;
                LicenceChannelIndex = channelIndex + 1;
            }

            _transducerSerNoFromChip = transducerSerNo;
            _transducerArticelNoFromChip = transducerArticleNo;

            // Chip data counts only with a positive serial number, a non-empty article number and
            // a description found for them.
            if (transducerSerNo > 0 && !string.IsNullOrEmpty(transducerArticleNo) && TransducerAvailable(_transducerList, transducerArticleNo, transducerSerNo))
            {
                _infoForChippedTransducerAvailable = true;
                bool match;
                _transducerFromChip = InstallationUtilities.FindTransducerCustomName(_transducerList, transducerArticleNo, transducerSerNo, out match);
                // The selection is made only when the lookup reports a match; otherwise the
                // Transducers getter is still limited to the chip's transducer, but nothing is
                // selected.
                if (match)
                {
                    // Selecting here runs CheckTransducer, so BeamType is assigned first.
                    BeamType = (int)beamType;
                    Transducer = _transducerFromChip;
                }
            }
            else
            {
                _infoForChippedTransducerAvailable = false;
                _transducer = ParameterText.General.NoneString;
                _transducerName = ParameterText.General.NoneString;
            }

            // Assigned again for the path that skipped the chip selection.
            BeamType = (int)beamType;
            MaxTxPower = maxTxPower;

            HWChannelConfiguration = hwChannelConfiguration;

            // Rebuilds with connected transducers included, then validates as the stored-channel
            // constructor does.
            UpdateFrequencyDependantArrays(_frequency, false);

            if (tr.Licenced == false)
                Transducers = new List<string> { ParameterText.General.NoneString };

            TransducerSelected = CheckTransducer();
        }

        /// <summary>
        /// Basic copy constructor, used for wizard that allows for seeing what changes the uit made to the installation.
        /// </summary>
        /// <param name="model"></param>
        public Channel(Channel model)
        {
            // Copies through the setters, so order matters: the transceiver, licence, list and
            // none defaults come before the first Transducer set, whose validation reads them. The
            // new channel has no subscribers and no related channels yet, so nothing propagates.
            _transceiver = model.Transceiver;
            _licenseType = model.LicenseTyoe;

            CanConnect2Transducer = model.CanConnect2Transducer;
            IsRelated = model.IsRelated;
            // Copied before the first Transducer set, whose validation may recompute them from the
            // transducer type.
            TransducerWideMode = model.TransducerWideMode;
            TransducerSupportWideMode = model.TransducerSupportWideMode;

            _transducer = ParameterText.General.NoneString;
            _transducerName = ParameterText.General.NoneString;
            // Shares the model's list instance.
            _transducerList = model.TransducerList;
            Transducer = model.Transducer;
            Transducers = model.Transducers;

            StopFrequency = model.StopFrequency;
            StartFrequency = model.StartFrequency;

            Frequency = model.Frequency;
            // Sets the truncated kHz value times 1000, so a fractional model frequency is rounded
            // down, e.g. 38000.7 Hz becomes 38000 Hz.
            FrequencyKHz = model.FrequencyKHz;
            // A copy has no chip data, so this only stores the flag.
            DropDownOpen = model.DropDownOpen;

            BeamType = model.BeamType;

            HWChannelConfiguration = model.HWChannelConfiguration;

            LicenceChannelIndex = model.LicenceChannelIndex;

            // Assigned after the Transducer set above, which may have raised the flag because no
            // handler is attached yet.
            IsInstallChangePending = model.IsInstallChangePending;

            MaxTxPower = model.MaxTxPower;

            ChannelId = model.ChannelId;
            Transducer = model.Transducer;

            TransducerName = model.TransducerName;
            TransducerSerialNumber = model.TransducerSerialNumber;
            // Overrides whatever the validations above computed.
            TransducerSelected = model.TransducerSelected;
            UserDefinedChannelName = model.UserDefinedChannelName;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Updates the arrays that is dependant on frequency.
        /// Also selected transducer is updated to none if not in the list.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="skipConnectedTransducers">If the same transducer exist in two channels of a WBT this can be used to force both channels to use the same transducer.</param>
        private void UpdateFrequencyDependantArrays(double frequency, bool skipConnectedTransducers = true)
        {
            // Starts the offered list with none, then keeps each description whose first parameter
            // set, or second for a related channel when present, lies inside the frequency range
            // and whose type fits the beam type and licence. The pulse arrays are then chosen from
            // FrequencyKHz and the transceiver type.
            List<string> newTransducersList = new List<string> { ParameterText.General.NoneString };

            foreach (TransducerDescription transducerDescription in _transducerList)
            {
                // Descriptions marked as connected are skipped unless the caller passes false.
                if (transducerDescription.IsConnectedToTransceiver && skipConnectedTransducers) continue;

                // Any type containing "GPT" drops descriptions whose type is exactly
                // "SingleSingle".
                if (!string.IsNullOrEmpty(_transceiver.Type) && _transceiver.Type.Contains("GPT"))
                {
                    if (transducerDescription.TransducerType == "SingleSingle")
                    {
                        continue;
                    }
                }

                bool freqInRange = false;
                // Descriptions without parameter sets are never offered.
                if (transducerDescription.TransducerParametersList.Count == 0) continue;

                TransducerParameters transducerParameters = transducerDescription.TransducerParametersList[0];
                if (IsRelated && transducerDescription.TransducerParametersList.Count > 1)
                    transducerParameters = transducerDescription.TransducerParametersList[1];

                // Both bounds are inclusive, e.g. a 38000 Hz transducer fits a range of 38000 to
                // 38000.
                if (transducerParameters.Frequency >= StartFrequency && transducerParameters.Frequency <= StopFrequency)
                {
                    freqInRange = true;
                }

                if (freqInRange == false) continue;

                // A transceiver whose type is exactly "GPT" maps the type and licence to one beam
                // type and offers the transducer only when that equals BeamType; an unmatched
                // combination stays -1.
                if (_transceiver.Type == "GPT")
                {
                    int gptBeamType = -1;

                    if ((transducerDescription.TransducerType.ToUpper() == "SINGLE" ||
                         transducerDescription.TransducerType.ToUpper() == "SINGLESINGLE") &&
                        _licenseType == enumLicenseType.LICENSE_NONE)
                        gptBeamType = 0;
                    else if (transducerDescription.TransducerType.ToUpper() == "SINGLESINGLE" &&
                             _licenseType == enumLicenseType.LICENSE_NONE)
                        gptBeamType = 0;
                    else if (transducerDescription.TransducerType.ToUpper() == "SPLIT4" &&
                             _licenseType == enumLicenseType.LICENSE_LORNEVIA_PA)
                        gptBeamType = (int)enumBeamType.BeamTypeSplit;
                    else if (transducerDescription.TransducerType.ToUpper().Contains("SPLIT3") &&
                             _licenseType == enumLicenseType.LICENSE_TOPAS_PA)
                        gptBeamType = 17;

                    if (gptBeamType == BeamType)
                    {
                        // Add matching transducers
                        newTransducersList.Add(transducerDescription.CustomName);
                    }
                }
                else
                {
                    string transducerNameWithTransmitPower;
                    // Other transceivers use the shared type-versus-licence check, which returns
                    // the CustomName to add.
                    if (CheckIfTransducerTypeMatchLicenseType(transducerDescription, _licenseType, BeamType, out transducerNameWithTransmitPower) == true)
                    {
                        // Add matching transducers
                        newTransducersList.Add(transducerNameWithTransmitPower);
        }
                }
            }

            // Include already installed transducers
            if (Transducer != ParameterText.General.NoneString && !newTransducersList.Contains(Transducer))
                newTransducersList.Add(Transducer);

            // Update the array depentant arrays also the show the new list
            Transducers = newTransducersList;

            // Raised after Transducers is replaced and before the selection check, so an owning
            // channel merges the fresh list.
            if (OnTransducerListChanged != null)
                OnTransducerListChanged(this, null);

            // Update selected transducer.
            if (newTransducersList.Contains(Transducer) == false)
                Transducer = ParameterText.General.NoneString;

            // Check pulse durations that is dependant on frequency.
            if (FrequencyKHz <= 12)
            {
                // Bands by truncated kHz are up to 12, 27, 38, 70 and above; each step down the
                // list halves all five durations, e.g. 38 kHz gives 0.256 to 4.096 ms.
                PulseDuration = new double[] { 0.001024, 0.002048, 0.004096, 0.008192, 0.016384 };
            }
            else if (FrequencyKHz <= 27)
            {
                PulseDuration = new double[] { 0.000512, 0.001024, 0.002048, 0.004096, 0.008192 };
            }
            else if (FrequencyKHz <= 38)
            {
                PulseDuration = new double[] { 0.000256, 0.000512, 0.001024, 0.002048, 0.004096 };
            }
            else if (FrequencyKHz <= 70)
            {
                PulseDuration = new double[] { 0.000128, 0.000256, 0.000512, 0.001024, 0.002048 };
            }
            else
            {
                PulseDuration = new double[] { 0.000064, 0.000128, 0.000256, 0.000512, 0.001024 };
            }

            // Only at exactly 15 kHz does the name Air15-17 get its own six-entry list.
            if (FrequencyKHz == 15 && TransducerName == "Air15-17")
                PulseDuration = new double[] { 0.000133, 0.000512, 0.001024, 0.002048, 0.004096, 0.008192 };

            // FM durations are set only for the WBT types; for other types PulseDurationFm keeps
            // its previous value.
            if (_transceiver.Type == EKText.WBTString)
            {
                PulseDurationFm = new double[] { 0.000512, 0.001024, 0.002048, 0.004096, 0.008192 };
            }
            else if (_transceiver.Type == EKText.WBTLowFrequencyString)
            {
                PulseDurationFm = new double[] { 0.000512, 0.001024, 0.002048, 0.004096, 0.008192, 0.016384, 0.032768, 0.049152 };
            }
            else if (_transceiver.Type == EKText.WBTMiniString || _transceiver.Type == EKText.WBTTubeString)
            {
                PulseDurationFm = new double[] { 0.000512, 0.001024, 0.002048 };

                // Keeps the leading entries up to 2.048 ms, which relies on the arrays being
                // ascending; e.g. the 38 kHz list counts four entries and keeps 0.256 to 2.048 ms.
                int pulseDurationCount = 0;
                foreach (double pd in PulseDuration)
                {
                    if (pd <= 0.002048)
                    {
                        pulseDurationCount++;
                    }
                }

                double[] newPulseDuration = new double[pulseDurationCount];
                for (int i = 0; i < pulseDurationCount; i++)
                {
                    newPulseDuration[i] = PulseDuration[i];
                }
                PulseDuration = newPulseDuration;
            }
            else if (_transceiver.Type == EKText.SBTString)
            {
                // SBT replaces the frequency table with its own five durations and a fixed 20 µs
                // sample interval for each.
                PulseDuration = new double[] { 0.00008, 0.00016, 0.00032, 0.00064, 0.00128 };
                SampleInterval = new double[] { 0.00002, 0.00002, 0.00002, 0.00002, 0.00002 };
            }
            else if (_transceiver.Type == EKText.GPTString)
            {
                // GPT sample intervals are a quarter of each pulse duration, e.g. 1.024 ms gives
                // 0.256 ms; types other than SBT and GPT leave SampleInterval as it was.
                SampleInterval = new double[PulseDuration.Length];
                for (int i = 0; i < SampleInterval.Length; i++)
                {
                    SampleInterval[i] = PulseDuration[i] / 4;
                }
            }
        }

        /// <summary>
        /// Compares transducer type to license type, then assignes the current configured beam type given that the two types are valid.
        /// </summary>
        /// <param name="transducer"></param>
        /// <param name="licenseType"></param>
        /// <param name="beamType"></param>
        /// <returns></returns>
        public bool CheckIfTransducerTypeMatchLicenseType(TransducerDescription transducer, enumLicenseType licenseType, int beamType, out string transducerName)
        {
            // Collects up to four accepted beam-type values for the transducer type and licence,
            // with -1 meaning none, and accepts when beamType equals any of them. E.g. a SPLIT4
            // transducer under LICENSE_LORNEVIA_PA accepts BeamTypeSplit, BeamTypeSplit3CW, 65 or
            // 0, so beam type 0 passes; the "3C" test is case-sensitive.
            transducerName = string.Empty;
            int LicenseSinglebeam = -1;
            int LicenseSplit = -1;
            int LicenseLorneviaPA = -1;
            int LicenseTopasPA = -1;
            // SINGLE is checked on its own; no branch of the chain below can also match it.
            if (transducer.TransducerType.ToUpper() == "SINGLE")
            {
                if (licenseType == enumLicenseType.LICENSE_NONE || licenseType == enumLicenseType.LicenseDemo)
                {
                    LicenseSinglebeam = 0;
                }
            }
            if (transducer.TransducerType.ToUpper() == "SINGLESINGLE" && licenseType == enumLicenseType.LICENSE_SINGLE)
            {
                LicenseSinglebeam = 0;
            }
            else if (transducer.TransducerType.ToUpper() == "SPLIT4" || transducer.TransducerType.Contains("3C"))
            {
                if (licenseType == enumLicenseType.LICENSE_LORNEVIA_PA)
                {
                    LicenseSinglebeam = (int)enumBeamType.BeamTypeSplit;
                    LicenseSplit = (int)enumBeamType.BeamTypeSplit3CW;
                    LicenseLorneviaPA = 65;
                    LicenseTopasPA = 0;
                }
            }
            else if (transducer.TransducerType.ToUpper() == "SPLIT3")
            {
                if (licenseType == enumLicenseType.LICENSE_TOPAS_PA || licenseType == enumLicenseType.LicenseDemo)
                {
                    LicenseSinglebeam = 17;
                }
            }
            else if (transducer.TransducerType.ToUpper() == "SPLIT3SINGLE" &&
                     licenseType == enumLicenseType.LICENSE_TOPAS_PA_SINGLE)
            {
                LicenseSinglebeam = 17;
                LicenseSplit = 0;
            }

            if (LicenseSinglebeam != beamType && LicenseSplit != beamType && LicenseLorneviaPA != beamType && LicenseTopasPA != beamType) return false;

            // On success the out name is the CustomName; on failure it stays empty.
            transducerName = transducer.CustomName;
            return true;
        }

        /// <summary>
        /// True whenever the lookup returns a non-empty name; the match flag is not considered
        /// here, so the scanning constructor checks it separately.
        /// </summary>
        private bool TransducerAvailable(List<TransducerDescription> transducerList, string transducerModel, int transducerSerNo)
        {
            bool matchFound;
            // Match article no and ser no with tramsducer list.
            string customName = InstallationUtilities.FindTransducerCustomName(
                transducerList, transducerModel, transducerSerNo, out matchFound);

            if (string.IsNullOrEmpty(customName))
            {
                return false;
            }

            // Otherwise return true.
            return true;
        }

        /// <summary>
        /// Does nothing without a parent window; otherwise the message names the chip's model,
        /// looked up from its article number, together with its serial number.
        /// </summary>
        private void TellOperatorToInstallTransducer()
        {
            var window = _formService.ParentWindow;
            if (window == null)
                return;

            MessageBoxForm messageBoxForm = new MessageBoxForm();
            messageBoxForm.Show(window, Lornevia.FormsAndControls.CommonWpfForms.Properties.Resources.InstallTransducerMsgBoxLine1a + InstallationUtilities.GetTransducerModelFromArticleNo(_transducerModelArticleNoDictionary, _transducerArticelNoFromChip) + ", " + Lornevia.FormsAndControls.CommonWpfForms.Properties.Resources.InstallTransducerMsgBoxLine1b + _transducerSerNoFromChip + ",\r\n" + Lornevia.FormsAndControls.CommonWpfForms.Properties.Resources.InstallTransducerMsgBoxLine2, 
                Resources.InstallTransducerMsgBoxTitle, MessageBoxButton.OK, MessageBoxImage.Hand); 
        }

        /// <summary>
        /// Same window check as above; this message names only the chip's model.
        /// </summary>
        private void TellOperatorToChangeTransducer()
        {
            var window = _formService.ParentWindow;
            if (window == null)
                return;

            MessageBoxForm messageBoxForm = new MessageBoxForm();
            messageBoxForm.Show(window, Resources.ChangeTransducerMsgBoxLine1 +
                                 InstallationUtilities.GetTransducerModelFromArticleNo(_transducerModelArticleNoDictionary, _transducerArticelNoFromChip) +
                                 ".\r\n" + Resources.ChangeTransducerMsgBoxLine2 + "\r\n" +
                                 Resources.ChangeTransducerMsgBoxLine3,
                                 Resources.ChangeTransducerMsgBoxTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Raised with null arguments when an installation-relevant value changes; when nobody
        /// listens, only the Transducer setter records the change, in IsInstallChangePending.
        /// </summary>
        public event InstallationChangedEventHandler OnInstallationChanged;
        public delegate void InstallationChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised after the offered list is rebuilt or a new description list is set.
        /// </summary>
        public event TransducerListChangedEventHandler OnTransducerListChanged;
        public delegate void TransducerListChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised by the Transducer setter after a real change, before related channels are
        /// updated.
        /// </summary>
        public event TransducerSelectionChangedEventHandler OnTransducerSelectionChanged;
        public delegate void TransducerSelectionChangedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Narrows this channel's offered list using only the first related channel: none first,
        /// then every single-set transducer, then multi-set transducers that the related channel
        /// also offers. E.g. own [none, A with 1 set, B with 2, C with 2] and related [none, B]
        /// give [none, A, B]. A related list holding at most one entry leaves this list alone.
        /// </summary>
        private void MergeTransducerLists()
        {
            if (_relatedChannels.Count == 0)
                return;

            var relatedTransducerList = _relatedChannels[0].Transducers;
            if (relatedTransducerList.Count <= 1)
                return;

            List<string> newTansducerList = new List<string>();
            newTansducerList.Add(ParameterText.General.NoneString);
            foreach (string transducer in Transducers)
            {
                foreach (TransducerDescription transducerDescription in _transducerList)
                {
                    if (transducerDescription.CustomName != transducer) continue;
                    if (transducerDescription.TransducerParametersList.Count == 1)
                        newTansducerList.Add(transducer);
                }
            }

            foreach (string transducer in Transducers)
            {
                foreach (TransducerDescription transducerDescription in _transducerList)
                {
                    if (transducerDescription.CustomName != transducer) continue;
                    if (transducerDescription.TransducerParametersList.Count > 1 &&
                        relatedTransducerList.Contains(transducer))
                        newTansducerList.Add(transducer);
                }
            }

            Transducers = newTansducerList;
        }
        #endregion

        # region Notify stuff

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given property name; with no listeners it does nothing.
        /// </summary>
        protected void Notify(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
    }
}
