/*
 * Exposes the current port, protocol and source of one sensor type as three string parameters
 * whose names and descriptions are built from that type, for example "GPS_ActualSensorPort" for
 * type "GPS". AddParametersToProvider names the parameters and hands each one to the caller's
 * registration delegate. The properties then read and update their values, and Reset blanks them.
 * The list of sources offered for selection is kept as the ValueList attribute of the source
 * parameter.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using ParamAttributes = Lornevia.CommonAndInterfaces.Interop.ParameterText.ParamAttributes;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.SensorConfigInfos
{
    class SensorConfig
    {
        readonly string _sensorType;
        
        readonly StringParameter _actualPort = new StringParameter();
        readonly StringParameter _actualSource = new StringParameter();
        readonly StringParameter _actualProtocol = new StringParameter();

        internal SensorConfig(string type)
        {
            _sensorType = type;
        }

        /// <summary>
        /// Each Initialize result goes straight to the adder, so port, protocol and source are
        /// registered in that order, and the parameters get their names and descriptions only here.
        /// </summary>
        internal void AddParametersToProvider(Action<ParameterBase> adder)
        {
            adder(_actualPort.Initialize(String.Format("{0}_ActualSensorPort", _sensorType), String.Format("Current port for {0} sensor input", _sensorType), ""));
            adder(_actualProtocol.Initialize(String.Format("{0}_ActualSensorProtocol", _sensorType), String.Format("Current protocol for {0} sensor input", _sensorType), ""));
            adder(_actualSource.Initialize(String.Format("{0}_ActualSensorSource", _sensorType), String.Format("Current source (telegram) for {0}  sensor input", _sensorType), ""));
        }

        internal void Reset()
        {
            _actualPort.Set("");
            _actualSource.Set("");
            _actualProtocol.Set("");
            // Clearing this attribute also empties the selectable source list that
            // AvaliableSources filled.
            _actualSource.UpdateAttribute(ParamAttributes.ValueList, "");
        }

        internal string Port
        {
            get { return _actualPort.Value; }
            set { _actualPort.Update(value); }
        }

        internal string Protocol
        {
            get { return _actualProtocol.Value; }
            set { _actualProtocol.Update(value); }
        }

        internal string Source
        {
            get { return _actualSource.Value; }
            set { _actualSource.Update( value ); }
        }

        internal string SensorName { get; set; }

        public IEnumerable<string> AvaliableSources
        {
            set
            {
                // The sequence is stored as one string joined with the library's list separator,
                // and an empty sequence gives an empty list.
                _actualSource.UpdateAttribute(ParamAttributes.ValueList, string.Join(ParamAttributes.ValueListSeparator, value));
            }
        }

        internal string AvailableSources { get; set; }
    }
}
