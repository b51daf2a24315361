using System;
using System.Collections.Generic;
using System.Windows;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// Parameters describing on channel
    /// </summary>
    public class ChannelParameter
    {
        /// <summary>
        /// Channel name
        /// </summary>
        public string ChannelName { get { return _channelName; } }
        /// <summary>
        /// Channel name changed
        /// </summary>
        public bool ChannelNameChanged { get { return _channelNameChanged; } }
        /// <summary>
        /// Transducer depth
        /// </summary>
        public string TransducerDepthValue { get { return _transducerDepthValue.ToString("f2"); } }
        /// <summary>
        /// Transducer depth changed
        /// </summary>
        public bool TransducerDepthValueChanged { get { return _transducerDepthValueChanged; } }
        /// <summary>
        /// Transmit power
        /// </summary>
        public string TransmitPowerValue { get { return _transmitPowerValue.ToString("f0"); } }
        /// <summary>
        /// Transmit power changed
        /// </summary>
        public bool TransmitPowerValueChanged { get { return _transmitPowerValueChanged; } }
        /// <summary>
        /// Pulse length
        /// </summary>
        public string PulseLengthValue { get { return (_pulseLengthValue * 1000.0).ToString("f3"); } }
        /// <summary>
        /// Pulse length changed
        /// </summary>
        public bool PulseLengthValueChanged { get { return _pulseLengthValueChanged; } }
        /// <summary>
        /// Bottom detector upper alarm
        /// </summary>
        public string BottomDetectorUpperValue { get { return _bottomDetectorUpperValue.ToString("f0"); } }
        /// <summary>
        /// Bottom detector upper alarm changed
        /// </summary>
        public bool BottomDetectorUpperValueChanged { get { return _bottomDetectorUpperValueChanged; } }
        /// <summary>
        /// Bottom detector lower alarm
        /// </summary>
        public string BottomDetectorLowerValue { get { return _bottomDetectorLowerValue.ToString("f0"); } }

        /// <summary>
        /// Bottom detector lower alarm changed
        /// </summary>
        public bool BottomDetectorLowerValueChanged { get { return _bottomDetectorLowerValueChanged; } }
        /// <summary>
        /// Gate depth
        /// </summary>
        public string RangeValue { get { return _rangeValue.ToString("f0"); } }
        /// <summary>
        /// Gate depth changed
        /// </summary>
        public bool RangeValueChanged { get { return _rangeValueChanged; } }
        /// <summary>
        /// TVG value
        /// </summary>
        public string TvgValue { get { return _tvgValue; } }
        /// <summary>
        /// TVG value changed
        /// </summary>
        public bool TvgValueChanged { get { return _tvgValueChanged; } }

        // private members
        private string _channelName = string.Empty;
        /// <summary>
        /// The flags are given as supplied by the caller. The class never compares values itself.
        /// </summary>
        private bool _channelNameChanged = false;

        private double _transducerDepthValue = 0;
        private bool _transducerDepthValueChanged = false;

        private double _transmitPowerValue = 0;
        private bool _transmitPowerValueChanged = false;

        /// <summary>
        /// Pulse length is held in seconds and shown in milliseconds with three decimals. For
        /// example, 0.000256 shows as 0.256.
        /// </summary>
        private double _pulseLengthValue = 0;
        private bool _pulseLengthValueChanged = false;

        private double _bottomDetectorUpperValue = 0;
        private bool _bottomDetectorUpperValueChanged = false;

        private double _bottomDetectorLowerValue = 0;
        private bool _bottomDetectorLowerValueChanged = false;

        private double _rangeValue = 0;
        private bool _rangeValueChanged = false;

        /// <summary>
        /// The TVG value is kept and returned as the given text, with no numeric formatting.
        /// </summary>
        private string _tvgValue = string.Empty;
        private bool _tvgValueChanged = false;

        /// <summary>
        /// Constructor for channel parameter
        /// </summary>
        /// <param name="channelName">Channel name</param>
        /// <param name="channelNameChanged">True if channel name was changed, otherwise false</param>
        /// <param name="transducerDepthValue">Transducer depth</param>
        /// <param name="transducerDepthValueChanged">True if transducer depth was changed, otherwise false</param>
        /// <param name="transmitPowerValue">Transmit power</param>
        /// <param name="transmitPowerValueChanged">True if transmit power was changed, otherwise false</param>
        /// <param name="pulseLengthValue">Pulse lenght</param>
        /// <param name="pulseLengthValueChanged">True if pulse length was changed, otherwise false</param>
        /// <param name="bottomDetectorUpperValue">Bottom detector upper alarm</param>
        /// <param name="bottomDetectorUpperValueChanged">True if bottom detector upper alarm was changed, otherwise false</param>
        /// <param name="bottomDetectorLowerValue">Bottom detector lower alarm</param>
        /// <param name="bottomDetectorLowerValueChanged">True if bottom detector lower alarm was changed, otherwise false</param>
        /// <param name="rangeValue">Gate depth</param>
        /// <param name="rangeValueChanged">True if gate depth was changed, otherwise false</param>
        /// <param name="tvgValue">TVG value</param>
        /// <param name="tvgValueChanged">True if TVG value was changed, otherwise false</param>
        public ChannelParameter(string channelName, bool channelNameChanged,
                                double transducerDepthValue, bool transducerDepthValueChanged,
                                double transmitPowerValue, bool transmitPowerValueChanged,
                                double pulseLengthValue, bool pulseLengthValueChanged,
                                double bottomDetectorUpperValue, bool bottomDetectorUpperValueChanged,
                                double bottomDetectorLowerValue, bool bottomDetectorLowerValueChanged,
                                double rangeValue, bool rangeValueChanged,
                                string tvgValue, bool tvgValueChanged)
        {
            _channelName = channelName;
            _channelNameChanged = channelNameChanged;

            _transducerDepthValue = transducerDepthValue;
            _transducerDepthValueChanged = transducerDepthValueChanged;

            _transmitPowerValue = transmitPowerValue;
            _transmitPowerValueChanged = transmitPowerValueChanged;

            _pulseLengthValue = pulseLengthValue;
            _pulseLengthValueChanged = pulseLengthValueChanged;

            _bottomDetectorUpperValue = bottomDetectorUpperValue;
            _bottomDetectorUpperValueChanged = bottomDetectorUpperValueChanged;

            _bottomDetectorLowerValue = bottomDetectorLowerValue;
            _bottomDetectorLowerValueChanged = bottomDetectorLowerValueChanged;

            _rangeValue = rangeValue;
            _rangeValueChanged = rangeValueChanged;

            _tvgValue = tvgValue;
            _tvgValueChanged = tvgValueChanged;
        }
    }
    /// <summary>
    /// Event arguments for channel parameter event argument
    /// </summary>
    public class ChannelParameterEventArgs : EventArgs
    {
        /// <summary>
        /// Event description
        /// </summary>
        public string Description
        {
            get { return _description; }
        }
        /// <summary>
        /// Event time
        /// </summary>
        public DateTime Timestamp
        {
            get { return _timestamp; }
        }
        /// <summary>
        /// State of file player
        /// </summary>
        public string PlayState
        {
            get { return _playState; }
        }
        /// <summary>
        /// List of channel parameters for each channel
        /// </summary>
        public List<ChannelParameter> Channels
        {
            get { return _channels; }
        }

        private string _description = string.Empty;
        /// <summary>
        /// The constructor sets the timestamp again, so it records the time of construction in UTC.
        /// </summary>
        private DateTime _timestamp = DateTime.UtcNow;
        private string _playState = string.Empty;
        /// <summary>
        /// The channel list starts empty, and callers fill it through the Channels getter, which
        /// returns the same list instance.
        /// </summary>
        private List<ChannelParameter> _channels = new List<ChannelParameter>();
        /// <summary>
        /// Constructor for channel parameters event arguments
        /// </summary>
        /// <param name="playState">State of file player</param>
        /// <param name="description">Event description</param>
        public ChannelParameterEventArgs(string playState, string description)
        {
            _description = description;
            _timestamp = DateTime.UtcNow;
            _playState = playState;
        }
    }
}
