/*
 * Displays alarm limits for the sensor values held in a sensor-state XML parameter on the
 * parameter server, and writes edited limits back to it. Acquiring services subscribes to that
 * parameter. Each NotifyValueChanged carrying the matching cookie stores the XML and rebuilds
 * SensorValueList, with one SensorValueAlarmControl per integer sensor value. AcceptChanges parses
 * the stored XML again and copies each row's limits, message and audio settings into the matching
 * nodes. It then sets a modification parameter and publishes the updated XML, so edits always
 * apply to the most recently received copy.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// Interaction logic for AlarmLimitForm.xaml
    /// </summary>

    public partial class AlarmLimitForm : FormBase, IParameterSubscriber2
    {
        /// <summary>
        /// Cookie that the parameter server fills in for the sensor-state subscription;
        /// NotifyValueChanged compares incoming cookies against it to pick out sensor-state
        /// updates.
        /// </summary>
        int sensorStateStringCookie = 0;
        /// <summary>
        /// Full path of the subscribed sensor-state parameter, built in InitializeParameters from
        /// the prefix and FishingGearManagerPath.
        /// </summary>
        string sensorStateStringParameter;
        /// <summary>
        /// Last sensor-state XML received from the server. AcceptChanges parses this copy and
        /// replaces it with the edited, saved result.
        /// </summary>
        string sensorStateXmlString;

        /// <summary>
        /// Rows shown by the form. Each row acquires services while loading, so rows are released
        /// before the list is cleared and when the form releases its services.
        /// </summary>
        private ObservableCollection<SensorValueAlarmControl> sensorValueList = new ObservableCollection<SensorValueAlarmControl>();

        public ObservableCollection<SensorValueAlarmControl> SensorValueList
        {
            get { return sensorValueList; }
            set
                {
                sensorValueList = value;
                Notify("ListOfSensors");
                }
        }
       
        /// <summary>
        /// Prefix of every parameter path used here; paths are built as this prefix, a slash,
        /// FishingGearManagerPath and then the parameter name.
        /// </summary>
        string serverApplicationPrefix = "Local";
        /// <summary>
        /// Ends in a slash, so parameter names can be appended directly.
        /// </summary>
        String FishingGearManagerPath = EKText.FishingGearManagerString + "/";

        public AlarmLimitForm()
        {
            InitializeComponent();
            // The grid's binding context is the form itself, so its bindings resolve against
            // SensorValueList and the other public members here.
            formGrid.DataContext = this;
            helpID = "pi5_alarm_limits.html";
        }

        /// <summary>
        /// Rebuilds SensorValueList from sensor-state XML. For each Sensor child of the root it
        /// reads LabelId and SensorName, then reads every sensor value's names, range, limits,
        /// alarm flags, measurement type, group type and unit. A missing attribute, or one that
        /// does not parse, leaves its default. A null input leaves the current rows untouched; any
        /// other exception ends the rebuild quietly and keeps the rows added so far.
        /// </summary>
        private void LoadAlarmValuesFromXmlString(String xmlStringInput)
        {
            try
            {
                if (xmlStringInput != null)
                {
                    XmlStructuredStorage parameters = XmlStructuredStorage.CreateFromString(xmlStringInput);
                    int labelIdTmp = 0;
                    String sensorNameTmp = "undefined";

                    // Clearing first means each reload fully replaces the rows; existing row
                    // controls release their services before being dropped.
                    foreach (SensorValueAlarmControl oldRow in SensorValueList)
                    {
                        oldRow.ReleaseServices();
                    }
                    SensorValueList.Clear(); // Clean out my sensors.

                    XmlNode sensorGroup = parameters.CurrentNode;


                    // Only direct Sensor children of the root node are visited; deeper Sensor
                    // elements are not found by this relative path.
                    XmlNodeList node = sensorGroup.SelectNodes("Sensor");
                    foreach (XmlNode sensor in node)
                    {
                        if (AttributeExcist(sensor.Attributes, "LabelId"))
                        {
                            try
                            {
                                labelIdTmp = Convert.ToInt32(sensor.Attributes["LabelId"].InnerText);
                            }
                            catch { }
                        }
                        if (AttributeExcist(sensor.Attributes, "SensorName"))
                        {
                            try
                            {
                                sensorNameTmp = sensor.Attributes["SensorName"].InnerText;
                            }
                            catch { }
                        }

                        XmlNodeList nodeSensorValue = sensor.SelectNodes(EKText.SensorValueString);
                        if (nodeSensorValue.Count > 0)
                        {
                            // m counts every sensor value under this sensor, including ones later
                            // skipped for their type, so MeasurementNo is the 1-based position
                            // within the sensor: the third value gets 3 even if the second was not
                            // an integer value.
                            int m = 0;
                            foreach (XmlNode sensorValue in nodeSensorValue)
                            {
                                m = m + 1;

                                string sensorValueNameTmp    = "";
                                string sensorValueNameUserTmp= "";
                                // Defaults used when attributes are absent: high limit 10, low
                                // limit 0, and both limit ranges 0 to 100.
                                double alarmLimitHiTmp       = 10;
                                double alarmLimitLoTmp       = 0;
                                double alarmLimitHiMaxTmp    = 100;
                                double alarmLimitHiMinTmp    = 0;
                                double alarmLimitLoMinTmp    = 0;
                                double alarmLimitLoMaxTmp    = 100;
                                int alarmAudioTmp            = 0;
                                int alarmMessageTmp          = 0;
                                String measurementTypeTmp    = "IntSensorVal";
                                String sensorGroupTypeTmp    = "";
                                String unitTmp = "";

                                // The two name attributes are read without an existence check. A
                                // missing one makes InnerText throw on null; that exception is
                                // caught here and the empty default remains.
                                try
                                {
                                    sensorValueNameTmp     = sensorValue.Attributes[EKText.SensorValueNameString].InnerText;
                                }catch {}
                                try
                                {
                                    sensorValueNameUserTmp = sensorValue.Attributes[EKText.SensorValueNameUserString].InnerText;
                                }catch {}
                                if (AttributeExcist(sensorValue.Attributes, EKText.MaxRangeString))
                                {
                                    try
                                    {
                                        // Parsed with the invariant culture, so "12.5" reads the
                                        // same under any UI culture; AcceptChanges writes limits
                                        // back with the same culture.
                                        alarmLimitHiMaxTmp = Convert.ToDouble(sensorValue.Attributes[EKText.MaxRangeString].InnerText, CultureInfo.InvariantCulture);   
                                    }
                                    catch { }
                                }
                                if (AttributeExcist(sensorValue.Attributes, EKText.AlarmLimitHiString))
                                {
                                    try
                                    {
                                        alarmLimitHiTmp = Convert.ToDouble(sensorValue.Attributes[EKText.AlarmLimitHiString].InnerText, CultureInfo.InvariantCulture);
                                    }
                                    catch { }
                                    // The high limit becomes the upper bound for the low limit,
                                    // keeping low at or below high. For example, AlarmLimitHi="25"
                                    // gives a low-limit range of 0 to 25; if parsing fails, the
                                    // default 10 is used as the bound.
                                    alarmLimitLoMaxTmp = alarmLimitHiTmp;
                                }
                                if (AttributeExcist(sensorValue.Attributes, EKText.AlarmLimitLoString))
                                {
                                    try
                                    {
                                        alarmLimitLoTmp = Convert.ToDouble(sensorValue.Attributes[EKText.AlarmLimitLoString].InnerText, CultureInfo.InvariantCulture);
                                    }
                                    catch { }
                                    // The low limit likewise becomes the lower bound for the high
                                    // limit. For example, AlarmLimitLo="5" with no MaxRange gives
                                    // a high-limit range of 5 to 100.
                                    alarmLimitHiMinTmp = alarmLimitLoTmp;
                                }
                                if (AttributeExcist(sensorValue.Attributes, EKText.AlarmMessageString))
                                {
                                    try
                                    {
                                        // Integer flags are parsed with the current culture,
                                        // unlike the limits; a non-numeric value leaves 0.
                                        alarmMessageTmp = Convert.ToInt32(sensorValue.Attributes[EKText.AlarmMessageString].InnerText);
                                    }
                                    catch { }
                                }
                                if (AttributeExcist(sensorValue.Attributes, EKText.AlarmAudioString)) 
                                {
                                    try
                                    {
                                        alarmAudioTmp = Convert.ToInt32(sensorValue.Attributes[EKText.AlarmAudioString].InnerText);
                                    }
                                    catch { }
                                }
                                if (AttributeExcist(sensorValue.Attributes, EKText.MeasurementTypeString))
                                {
                                    try
                                    {
                                        measurementTypeTmp = sensorValue.Attributes[EKText.MeasurementTypeString].InnerText;
                                    }
                                    catch { }
                                }
                                if (AttributeExcist(sensorValue.Attributes, EKText.SensorGroupTypeString))
                                {
                                    try
                                    {
                                        sensorGroupTypeTmp = sensorValue.Attributes[EKText.SensorGroupTypeString].InnerText;
                                    }
                                    catch { }
                                }
                                if (AttributeExcist(sensorValue.Attributes, EKText.MeasurementUnitString))
                                {
                                    try
                                    {
                                        unitTmp = sensorValue.Attributes[EKText.MeasurementUnitString].InnerText;
                                    }
                                    catch { }
                                }

                                // Only sensor values of the integer measurement type get a row;
                                // values of any other type are parsed and then dropped.
                                if (measurementTypeTmp == EKText.IntSensorValString)
                                {
                                    SensorValueAlarmControl sensorTmp = new SensorValueAlarmControl();
                                    // Services are acquired before any property is set. The next
                                    // reload, or the form's ReleaseServices, releases them.
                                    sensorTmp.AcquireServices(serviceProvider);
                                    sensorTmp.SensorName = sensorNameTmp;
                                    sensorTmp.LabelId = labelIdTmp;
                                    sensorTmp.SensorValueNameUser = sensorValueNameUserTmp;
                                    sensorTmp.SensorValueName = sensorValueNameTmp;
                                    sensorTmp.Unit = unitTmp;
                                    sensorTmp.MeasurementNo = m;
                                    // No attribute sets the low limit's minimum, so it stays at 0
                                    // for every row.
                                    sensorTmp.AlarmLimitLoMinIntVal = alarmLimitLoMinTmp;
                                    sensorTmp.AlarmLimitLoMaxIntVal = alarmLimitLoMaxTmp;
                                    sensorTmp.AlarmLimitHiMinIntVal = alarmLimitHiMinTmp;
                                    sensorTmp.AlarmLimitHiMaxIntVal = alarmLimitHiMaxTmp;
                                    sensorTmp.AlarmLimitLoIntVal = alarmLimitLoTmp;
                                    sensorTmp.AlarmLimitHiIntVal = alarmLimitHiTmp;
                                    sensorTmp.AlarmAudio = alarmAudioTmp;
                                    sensorTmp.AlarmMessage = alarmMessageTmp;
                                    sensorTmp.MeasurementType = measurementTypeTmp;
                                    sensorTmp.SensorGroupType = sensorGroupTypeTmp;
                                    // Adding to the observable collection raises its change
                                    // notification for each row.
                                    SensorValueList.Add(sensorTmp);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// Linear scan that compares each attribute's Name with AttributeName, exactly and
        /// case-sensitively, and stops at the first match. Callers use it before indexing
        /// Attributes by name, because that indexer returns null for a missing attribute and
        /// reading InnerText from null throws.
        /// </summary>
        private bool AttributeExcist(XmlAttributeCollection Attributes, String AttributeName)
        {
            int numberOfAttributes = Attributes.Count;
            int i = 0;
            bool found = false;

            while ((i < numberOfAttributes) && !found)
            {
                String attributeName = Attributes[i].Name;
                if (attributeName == AttributeName)
                {
                    found = true;
                }
                i = i + 1;
            }
            return found;
        }


        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            // InitializeParameters runs before the base acquisition and uses the parameterServer
            // value held at that moment; when that value is null, no subscription is made.
            InitializeParameters(parameterServer);
            base.AcquireServices(serviceProvider, parameters);
        }


        /// <summary>
        /// Writes the edits back. For every row it walks all Sensor nodes, matching LabelId text to
        /// the row's LabelId and SensorValueName to the row's name, and overwrites only the limit,
        /// message and audio attributes already present, so no attribute is added. It then sets the
        /// modification marker, publishes the saved XML and returns base.AcceptChanges. If anything
        /// throws, it returns false, and steps after the throw do not run.
        /// </summary>
        protected override bool AcceptChanges()
        {
            try
            {
                XmlStructuredStorage parameters = XmlStructuredStorage.CreateFromString(sensorStateXmlString);
                int pmRet;
                int merr;

                /* Run through each sensor */
                foreach (SensorValueAlarmControl sensorRow in SensorValueList)
                {
                    // The whole document is searched once per row, so the work grows with the
                    // number of rows times the number of sensors.
                    XmlNode sensorGroup = parameters.CurrentNode;

                    XmlNodeList node = sensorGroup.SelectNodes("Sensor");
                    foreach (XmlNode sensor in node)
                    {
                        if (AttributeExcist(sensor.Attributes, "LabelId"))
                        {
                            String sensorLabelId = "empty";
                            try
                            {
                                sensorLabelId = sensor.Attributes["LabelId"].InnerText;
                            }
                            catch { }

                            // The match is on text: a LabelId of "07" in the XML would not match a
                            // row LabelId of 7, whose ToString gives "7".
                            if (sensorLabelId.Equals(sensorRow.LabelId.ToString())) // update the in-memory xml based on this new information
                            {
                                // run through each SensorValue
                                XmlNodeList nodeSensorValue = sensor.SelectNodes(EKText.SensorValueString);
                                foreach (XmlNode sensorValue in nodeSensorValue)
                                {
                                    if (AttributeExcist(sensorValue.Attributes, "SensorValueName"))
                                    {
                                        String sensorValueName = "empty";
                                        try
                                        {
                                            sensorValueName = sensorValue.Attributes["SensorValueName"].InnerText;
                                        }
                                        catch { }

                                        // Each sensor value is matched to a row by name within a
                                        // sensor that has the same LabelId.
                                        if (sensorValueName.Equals(sensorRow.SensorValueName))
                                        {
                                            if (AttributeExcist(sensorValue.Attributes, EKText.AlarmLimitHiString)) 
                                            {
                                                // The invariant culture matches the parsing in
                                                // LoadAlarmValuesFromXmlString, so a limit of 12.5
                                                // round-trips as "12.5".
                                                sensorValue.Attributes[EKText.AlarmLimitHiString].InnerText = sensorRow.AlarmLimitHiIntVal.ToString(CultureInfo.InvariantCulture);
                                            }

                                            if (AttributeExcist(sensorValue.Attributes, EKText.AlarmLimitLoString))
                                            {
                                                sensorValue.Attributes[EKText.AlarmLimitLoString].InnerText = sensorRow.AlarmLimitLoIntVal.ToString(CultureInfo.InvariantCulture);
                                            }

                                            if (AttributeExcist(sensorValue.Attributes, EKText.AlarmMessageString))
                                            {
                                                sensorValue.Attributes[EKText.AlarmMessageString].InnerText = sensorRow.AlarmMessage.ToString();
                                            }

                                            if (AttributeExcist(sensorValue.Attributes, EKText.AlarmAudioString))
                                            {
                                                sensorValue.Attributes[EKText.AlarmAudioString].InnerText = sensorRow.AlarmAudio.ToString();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The edited XML becomes the stored copy, so a later accept starts from it. The
                // modification marker is set before the new XML is published, and both go under
                // the same path prefix.
                sensorStateXmlString = parameters.Save();

                /* Notify that state has been changed */
                parameterServer.SetParameter_r(serverApplicationPrefix + "/" + FishingGearManagerPath + EKText.SensorStateModificationString, EKText.AlarmModificationString, this, out pmRet, out merr); // in thread

                /* Save new state XML */
                parameterServer.SetParameter_r(serverApplicationPrefix + "/" + FishingGearManagerPath + EKText.SensorStateXMLString, sensorStateXmlString, this, out pmRet, out merr);
                return base.AcceptChanges();
            }
            catch { }
            // Reached only when an exception was thrown in the block above.
            return false;

        }

        protected override void ReleaseServices()
        {
            // Releases the services each row acquired during loading.
            foreach (SensorValueAlarmControl sensorRow in SensorValueList)
            {
                sensorRow.ReleaseServices();
            }
        }

        /*****************************************************************************
         *  Name        : InitializeParameters()
         *  Description : This function query the parameter server, and start subscribing
         *                on the sensor state XML parameter
         *  
         *  Parameters  : pIParameterServerDN:  Reference to the parameter server
         *****************************************************************************/
        void InitializeParameters(IParameterServerDN parameterServer)
        {
            if (parameterServer != null)
            {
                int ret = 0;

                // Sensor list XML data
                sensorStateStringParameter = serverApplicationPrefix + "/" + FishingGearManagerPath + EKText.SensorStateXMLString;
                // Passing this registers the form as the subscriber; the cookie returned by
                // reference is the value NotifyValueChanged later matches.
                parameterServer.GetParameter_r(sensorStateStringParameter, this, ref sensorStateStringCookie, ref ret);
            }
        }

        /// <summary>
        /// Called by the parameter server for subscribed parameters, and only the sensor-state
        /// cookie is handled. The value is stored and the rows are rebuilt on the thread making
        /// this call. A failed cast or any other exception is logged at debug level and goes no
        /// further.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            try
            {
                if (lCookie == sensorStateStringCookie)
                {
                    /* sensor list XML data */
                    sensorStateXmlString = (String)vPar;
                    LoadAlarmValuesFromXmlString(sensorStateXmlString);
                    // Raised after the rebuild so that bindings re-read SensorValueList.
                    Notify("SensorValueList");
                }
            }
            catch 
            {
                MsgLog.LogDebugMessage("AlarmLimitForm: Exception in NotifyValueChanged");
            }
        }
        /// <summary>
        /// Attribute changes need no handling; the empty body meets IParameterSubscriber2.
        /// </summary>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
        }
    }
}
