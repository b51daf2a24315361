/*
 * Turns a sensor-library XML node into a name-keyed dictionary of library sensors plus one range
 * object per measure, all built in the constructor. Each range object gets its own child of the
 * Definition node, or null when that child is absent. Each Sensor child's value nodes become
 * parallel arrays, where index j of every array describes the same value node in document order.
 * checkLibraryDataOK can then tell whether the result is usable.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// The sensor library (the SensorDefinition document of the library file): its Definition
    /// node gives the common settings and the value ranges of the measures, each Sensor node a
    /// library sensor with its SensorValue nodes, keyed by sensor name.
    /// </summary>
    public class LibraryData : ILibraryData
    {
        private readonly Dictionary<string, ISensorLibraryData> sensors = new Dictionary<string, ISensorLibraryData>();
        private readonly ISensorLibraryCommon common;

        public LibraryData(XmlNode sensorDefinition)
        {
            // When Definition is missing, Child passes null through instead of throwing, so every
            // range constructor below receives null.
            XmlNode definition = sensorDefinition.SelectSingleNode("Definition");
            common = new SensorLibraryCommon(Child(definition, "Common"));
            sensorValue = new SensorValue(Child(definition, "SensorValue"));
            quality = new Quality(Child(definition, "Quality"));
            interference = new Interference(Child(definition, "Interference"));
            signalLevel = new SignalLevel(Child(definition, "SignalLevel"));
            noiseLevel = new NoiseLevel(Child(definition, "NoiseLevel"));
            gain = new Gain(Child(definition, "Gain"));
            cable = new Cable(Child(definition, "Cable"));
            error = new Error(Child(definition, "Error"));
            offset = new Offset(Child(definition, "Offset"));
            channel = new Channel(Child(definition, "Channel"));
            rateValue = new RateValue(Child(definition, "RateValue"));
            stateTimeMinutes = new StateTimeMinutes(Child(definition, "StateTimeMinutes"));

            // A Sensor node with no value nodes yields zero-length arrays, and the sensor is still
            // stored.
            foreach (XmlNode sensorNode in sensorDefinition.SelectNodes("Sensor"))
            {
                XmlNodeList valueNodes = sensorNode.SelectNodes(EKText.SensorValueString);
                int count = valueNodes.Count;
                var valueName = new string[count];
                var types = new string[count];
                var groupTypes = new string[count];
                var maxRange = new string[count];
                var measurementNumber = new int[count];
                var measurementUnit = new string[count];
                var measurementType = new string[count];
                var formula = new string[count];
                var calibration = new int[count];
                for (int j = 0; j < count; j++)
                {
                    XmlNode valueNode = valueNodes[j];
                    // Absent attributes come back as null, so name, type and group stay null
                    // unless a default follows with ??.
                    valueName[j] = Attribute(valueNode, EKText.SensorValueNameString);
                    types[j] = Attribute(valueNode, EKText.SensorTypeString);
                    groupTypes[j] = Attribute(valueNode, EKText.SensorGroupTypeString);
                    // An absent MaxRange becomes "0" but stays a string, unlike the numeric fields
                    // below.
                    maxRange[j] = Attribute(valueNode, EKText.MaxRangeString) ?? "0";
                    // Only an absent attribute defaults to "0"; a present but empty or non-numeric
                    // attribute makes Convert.ToInt32 throw a FormatException, which aborts the
                    // whole constructor.
                    measurementNumber[j] = Convert.ToInt32(Attribute(valueNode, EKText.MeasurementNoString) ?? "0");
                    measurementUnit[j] = Attribute(valueNode, EKText.MeasurementUnitString) ?? string.Empty;
                    // Unlike the unit, which falls back to an empty string, measurementType and
                    // formula stay null when their attribute is absent.
                    measurementType[j] = Attribute(valueNode, EKText.MeasurementTypeString);
                    formula[j] = Attribute(valueNode, "Formula");
                    calibration[j] = Convert.ToInt32(Attribute(valueNode, EKText.CalibrationString) ?? "0");
                }
                string name = Attribute(sensorNode, EKText.SensorNameString);
                var sensorData = new SensorLibraryData(
                    Attribute(sensorNode, "Subscription"), name, Attribute(sensorNode, "LabelId"), valueName, types,
                    Attribute(sensorNode, EKText.DerivedSensorValueTypeString) ?? "None", groupTypes, maxRange,
                    measurementNumber, measurementUnit, measurementType, formula, calibration);
                // The user-facing name falls back to the library name, so a sensor without that
                // attribute shows its library name.
                sensorData.SensorNameUser = Attribute(sensorNode, EKText.SensorNameUserString) ?? name;
                // Because this is the indexer rather than Add, a repeated sensor name replaces the
                // earlier entry and the last one wins. A missing name gives a null key, which
                // makes the indexer throw.
                sensors[name] = sensorData;
            }
        }

        public Dictionary<string, ISensorLibraryData> librarySensorDictionary
        {
            get { return sensors; }
        }

        public ISensorLibraryCommon iSensorLibraryCommon
        {
            get { return common; }
        }

        public SensorValue sensorValue { get; set; }
        public Quality quality { get; set; }
        public Interference interference { get; set; }
        public SignalLevel signalLevel { get; set; }
        public NoiseLevel noiseLevel { get; set; }
        public Gain gain { get; set; }
        public Cable cable { get; set; }
        public Error error { get; set; }
        public Offset offset { get; set; }
        public Channel channel { get; set; }
        public RateValue rateValue { get; set; }
        public StateTimeMinutes stateTimeMinutes { get; set; }

        /// <summary>
        /// True when the library holds sensors and each gives a type and a group for every value.
        /// </summary>
        public bool checkLibraryDataOK()
        {
            // An empty library counts as unusable.
            if (sensors.Count == 0)
            {
                return false;
            }
            foreach (ISensorLibraryData sensor in sensors.Values)
            {
                // Example: a sensor with two values whose second value node lacks the group
                // attribute has SensorGroupType[1] == null, so the method returns false.
                for (int j = 0; j < sensor.SensorTypes.Length; j++)
                {
                    if (sensor.SensorTypes[j] == null || sensor.SensorGroupType[j] == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static XmlNode Child(XmlNode node, string name)
        {
            return node != null ? node.SelectSingleNode(name) : null;
        }

        private static string Attribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            // Returns null only when the attribute is absent; a present empty attribute gives "".
            return attribute != null ? attribute.InnerText : null;
        }
    }
}
