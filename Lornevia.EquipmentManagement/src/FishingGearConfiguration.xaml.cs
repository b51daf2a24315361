/*
 * Lets the user build a sensor configuration by picking sensors from a library list, ordering and
 * editing them, and publishing the result as XML to a parameter server. Three server parameters
 * are subscribed to: the sensor library XML, the current sensor state XML and the maximum number
 * of internal sensor values. Their notifications are handed to the form's dispatcher and routed by
 * subscription cookie into SetPreviousConfigurationXmlString, which rebuilds SensorControl objects
 * in either SensorLib or ListOfSensors. Add, remove and move handlers edit ListOfSensors, renumber
 * it and refresh the external-value alternatives. AcceptChanges rejects repeated channels and
 * otherwise serializes the list back into the state parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Lornevia.EquipmentManagement.Properties;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using System.Diagnostics;

namespace Lornevia.EquipmentManagement
{
  /// <summary>
  /// Interaction logic for FishingGearConfiguration.xaml
  /// </summary>
  public partial class FishingGearConfiguration : FormBase, IParameterSubscriber2
  {
    // Private members: 
    private int maxNoOfSensorValues = 6;
    /// <summary>
    /// Kept equal to maxNoOfSensorValues whenever that parameter arrives, and handed to each
    /// SensorControl as MaxLabelId when it is created; sensors created earlier keep the old limit.
    /// </summary>
    private int maxLabelID = 6;
    private string serverApplicationPrefix = "local"; 
    /// <summary>
    /// Parameter names are built as serverApplicationPrefix + "/" + this path + a parameter name,
    /// so the same prefix and path are used for subscribing, publishing and closing.
    /// </summary>
    private string FishingGearManagerPath = EKText.FishingGearManagerString + "/";
    /// <summary>
    /// Cookies returned by Subscribe_r; ValueChanged compares the incoming cookie against them to
    /// tell which parameter changed, and ReleaseServices needs them to close each subscription.
    /// </summary>
    private int sensorStateStringCookie;
    private int sensorLibStringCookie;
    private int maxNoOfSensorValuesCookie;
    private string sensorStateStringParameter;
    private string sensorStateXmlString;
    private string sensorLibStringParameter;
    private string sensorLibXmlString;
    private string maxNoOfSensorValuesParameter;
    /// <summary>
    /// While true, the next state-parameter notification is skipped instead of reloading the list,
    /// and the flag is cleared again.
    /// </summary>
    private bool internalUpdate = false;
    /// <summary>
    /// Library sensors are only a source for copies; the configured sensors live in
    /// listOfSensorsPriv, whose order sets their SensorNumber.
    /// </summary>
    private ObservableCollection<SensorControl> sensorLibPriv = new ObservableCollection<SensorControl>();
    private ObservableCollection<SensorControl> listOfSensorsPriv = new ObservableCollection<SensorControl>();
    /// <summary>
    /// Cached from the SelectionChanged handlers; the button handlers fall back to the list's
    /// SelectedItem when the cache is null.
    /// </summary>
    private SensorControl sensorSelected;
    private SensorControl sensorToAdd;
    /// <summary>
    /// Taken from the names attribute of Definition/DataUpdateRate and given to every SensorControl
    /// loaded afterwards; it is never cleared, so a later XML without that element keeps the
    /// earlier value.
    /// </summary>
    private string sensorUpdateRateAlternativesString;
    private ILanguageManager languageManager; 
    /// <summary>
    /// Channel range handed to every sensor value created during a load; the defaults hold until an
    /// XML with Definition/Channel overwrites them.
    /// </summary>
    private int chMin = 2;
    private int chMax = 22;
    /// <summary>
    /// Rebuilt from scratch by UpdateListOfChannelsAndIDs before each duplicate check.
    /// </summary>
    private List<int> usedChannels = new List<int>();
    private List<int> usedIds = new List<int>();
    private string offsetText = Properties.Resources.OffsetLabel;
    private Process oskProcess;
    private bool advancedConfig = false;

    // Properties
    public ObservableCollection<SensorControl> ListOfSensors
    {
      // Returns the live collection, so changes made through it change the configuration that
      // GenerateNewConfigurationString publishes.
      get { return listOfSensorsPriv; }
      set
      {
        listOfSensorsPriv = value;
        Notify("ListOfSensors");
      }

    }

    public ObservableCollection<SensorControl> SensorLib
    {
            get { return sensorLibPriv; }
            // Returns the live library collection that library XML notifications refill in place.
            set
            {
                sensorLibPriv = value;
                Notify("SensorLib");
            }

    }

    public bool AdvancedConfiguration
    {
      get { return advancedConfig; }
      set
      {
        // Acts only on a real change, so assigning the current value raises no notification and
        // leaves the sensors untouched.
        if (advancedConfig != value)
        {
          advancedConfig = value;
          // The offset column label switches with the mode.
          if (advancedConfig) OffsetText = Properties.Resources.OffsetLinkLabel;
          else OffsetText = Properties.Resources.OffsetLabel;
          Notify("AdvancedConfiguration");
          // Only configured sensors get the new flag here; a library sensor gets it in
          // addToConfiguration when it is added in advanced mode.
          foreach (var sensor in listOfSensorsPriv)
            sensor.AdvancedConfiguration = advancedConfig;
        }
      }
    }

        public string OffsetText
    {
      get { return offsetText; }
      set
      {
        offsetText = value;
        Notify("OffsetText");
      }
    }

    /// <summary>
    /// InitializeComponent must run first because it connects formGrid; setting its DataContext to
    /// this form lets the XAML bindings resolve against ListOfSensors, SensorLib,
    /// AdvancedConfiguration and OffsetText.
    /// </summary>
    public FishingGearConfiguration()
    {
      InitializeComponent();
      formGrid.DataContext = this;
      AdvancedConfiguration = advancedConfig;
      helpID = "pi5_select_sensors.html";
    }

    /// <summary>
    /// Update the alternatives of all external sensor values in the setup
    /// </summary>
    public void UpdateExtSensorValuesWithExtSensorAlternatives(string par)
    {
      // For each ExtSensorVal value both alternative lists are rebuilt, leaving out the value's
      // own sensor. par picks which representation is re-derived from the other; any other string,
      // such as "", only refreshes the lists. After a remove or move, the readable text stays
      // valid because it is built from LabelId, while the code string holds the SensorNumber that
      // renumbering has changed.
      foreach (SensorControl s in listOfSensorsPriv)
      {
        foreach (SensorValueControl sv in s.SensorValueList)
        {
          if (sv.MeasurementType == "ExtSensorVal")
          {
            sv.ExtSensorValAlternatives = GetSensorValues(sv.SensorType, s);
            sv.ReadableExtSensorValAlternatives = GetReadableSensorValues(sv.SensorType, s);
            if (par == "SetExtSensorValFromReadableExtSensorVal") sv.SetExtSensorValFromReadableExtSensorVal();
            if (par == "SetReadableExtSensorValFromExtSensorVal") sv.SetReadableExtSensorValFromExtSensorVal();
          }
        }
      }
    }

    /// <summary>
    /// Get current sensor values in the setup
    /// </summary>
    public ObservableCollection<string> GetSensorValues(string sensorType, SensorControl currentSensor)
    {
      // The first entry is always the none text. For each other sensor, serial counts all of its
      // values from 1, not only the matching ones, and a value is listed when its type shares the
      // first character of sensorType and it is internal. sensorType must be non-empty, since
      // Substring(0, 1) throws on an empty string.
      int serial;
      ObservableCollection<string> ListOfAlternatives = new ObservableCollection<string>();
      ListOfAlternatives.Add(EKText.SensorValueNoneString);
      foreach (SensorControl s in listOfSensorsPriv)
      {
        if (s != currentSensor)
        {
          serial = 0;
          foreach (SensorValueControl sv in s.SensorValueList)
          {
            serial++;
            if (sv.SensorType.StartsWith(sensorType.Substring(0, 1)) && sv.MeasurementType == "IntSensorVal")
            {
              // Example: sensor number 3 whose second value matches, with type X, gives "032_X";
              // D02 pads to two digits, so sensor 12 would give "122_X".
              ListOfAlternatives.Add(s.SensorNumber.ToString("D02") + serial.ToString() + "_" + sv.SensorType);
            }
          }
        }
      }
      return ListOfAlternatives;
    }

    /// <summary>
    /// Get current sensor values in the setup listed with "readable names"
    /// </summary>
    public ObservableCollection<string> GetReadableSensorValues(string sensorType, SensorControl currentSensor)
    {
      // Uses the same filter and order as GetSensorValues, so entry i in both lists refers to the
      // same sensor value and the two lists can be matched by index.
      int serial;
      ObservableCollection<string> ListOfAlternatives = new ObservableCollection<string>();
      if (languageManager != null)
      {
        ListOfAlternatives.Add(languageManager.GetString(EKText.SensorValueNoneString));
      }
      else
      {
        ListOfAlternatives.Add(EKText.SensorValueNoneString);
      }
      foreach (SensorControl s in listOfSensorsPriv)
      {
        if (s != currentSensor)
        {
          serial = 0;
          foreach (SensorValueControl sv in s.SensorValueList)
          {
            serial++;
            if (sv.SensorType.StartsWith(sensorType.Substring(0, 1)) && sv.MeasurementType == "IntSensorVal")
            {
              string listString = sv.SensorValueName;
              string userString = sv.SensorValueNameUser;
              // The default name is translated only when no user name exists; a non-empty user
              // name always wins on the next line. Example: LabelId 2 and user name "Door" gives
              // "2: Door".
              if (languageManager != null && userString.Length == 0) listString = languageManager.GetString(listString);
              if (userString.Length > 0) listString = userString;
              ListOfAlternatives.Add(s.LabelId + ": " + listString);
            }
          }
        }
      }
      return ListOfAlternatives;
    }

    /// <summary>
    /// AcquireServices method, used to poll and enlist for services of interest.
    /// </summary>
    /// <param name="serviceProvider">IServiceProvider interface</param>
    /// <param name="parameters">object parameters</param>
    protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
    {
      // The language manager is obtained before subscribing, because sensors built from parameter
      // notifications pass it on to UpdateRateAlternative and GetReadableSensorValues uses it.
      languageManager = serviceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
      InitializeParameters(this.parameterServer);
      base.AcquireServices(serviceProvider, parameters);
    }

    /// <summary>
    /// AcceptChanges method, used to control and accept the changes made in the GUI
    /// </summary>
    protected override bool AcceptChanges()
    {
            // Channels are compared across all sensors' internal values; if any repeats, a message
            // is shown and true is returned without publishing and without calling the base.
            UpdateListOfChannelsAndIDs();
            if (DuplicatesUsed(usedChannels))
            {
                var messageBoxForm = Instantiator.CreateMessageBox();
                messageBoxForm.Show(this, Properties.Resources.SameChannelNo, Properties.Resources.ChannelSelection, MessageBoxButton.OK);
                return true;
            }
      // The whole current list is published with a fixed description text before the base handling
      // runs.
      GenerateNewConfigurationString("Sensor configuration test."); // Will send whole sensor list to EK FishingGearMmanager
      return base.AcceptChanges();
    }

    /// <summary>
    /// Release subscriptions to all parameters.
    /// </summary>
    protected override void ReleaseServices()
    {
      // Each subscription is closed with the cookie it got in InitializeParameters; the result
      // codes are not checked.
      if (parameterServer != null)
      {
        int hr = 0;
        parameterServer.CloseSubscriptionNC_r(this.sensorLibStringParameter, this.sensorLibStringCookie, out hr);
        parameterServer.CloseSubscriptionNC_r(this.sensorStateStringParameter, this.sensorStateStringCookie, out hr);
        parameterServer.CloseSubscriptionNC_r(this.maxNoOfSensorValuesParameter, this.maxNoOfSensorValuesCookie, out hr);
      }
    }

    /// <summary>
    /// Subscribes to the sensor library, the sensor state and the maximum number of sensor values.
    /// </summary>
    /// <param name="parameterServer">IParameterServerDN interface</param>
    private void InitializeParameters(IParameterServerDN parameterServer)
    {
      // With no server nothing is subscribed and all three cookies stay 0.
      if (parameterServer != null)
      {
        int hr = 0;
        sensorLibStringParameter = this.serverApplicationPrefix + "/" +
          FishingGearManagerPath + EKText.SensorLibraryFileXMLString;
        parameterServer.Subscribe_r(this.sensorLibStringParameter, this, out this.sensorLibStringCookie, out hr);
        maxNoOfSensorValuesParameter = this.serverApplicationPrefix + "/" + FishingGearManagerPath + EKText.MaxSensorsString;
        parameterServer.Subscribe_r(this.maxNoOfSensorValuesParameter, this, out this.maxNoOfSensorValuesCookie, out hr);
        sensorStateStringParameter = this.serverApplicationPrefix + "/" +
          FishingGearManagerPath + EKText.SensorStateXMLString;
        parameterServer.Subscribe_r(this.sensorStateStringParameter, this, out this.sensorStateStringCookie, out hr);
      }
    }

    /// <summary>
    /// Parameter notification server call back. Called when a parameter changes.
    /// </summary>
    /// <param name="lCookie">Cookie value used to identify the parameter</param>
    /// <param name="vPar">The new value</param>
    /// <param name="dwlTime">Timestamp for the change</param>
    /// <param name="pIUnkParam">Not used.</param>
    public void NotifyValueChanged(int lCookie, object vPar, UInt64 dwlTime, object pIUnkParam)
    {
      // Server callbacks go through the form's Dispatcher via InvokeAsynchronouslyIfRequired, so
      // the collections bound to the UI are changed from the dispatcher rather than from the
      // caller.
      Dispatcher.InvokeAsynchronouslyIfRequired(() =>
            {
              ValueChanged(lCookie, vPar, dwlTime, pIUnkParam);
            });
    }

    /// <summary>
    /// Handles the notification of changed parameter values.     
    /// </summary>
    /// <param name="lCookie">Cookie value used to identify the parameter</param>
    /// <param name="vPar">The new value</param>
    /// <param name="dwlTime">Timestamp for the change</param>
    /// <param name="pIUnkParam">Not used.</param>
    private void ValueChanged(int lCookie, object vPar, UInt64 dwlTime, object pIUnkParam)
    {
      try
      {
        // Cookie routing: the state XML reloads the configured list with the value limit applied,
        // the library XML reloads the library without it, and the maximum count only updates the
        // limits for later loads and adds.
        if (lCookie == sensorStateStringCookie)
        {
          if (internalUpdate)
          {
            //If the sensorState parameter was updated internally, we return without updating the display list
            internalUpdate = false;
          }
          else
          {
            // After a reload the external-value alternatives are refreshed, because they list
            // values of the sensors just loaded.
            sensorStateXmlString = (string)vPar;
            SetPreviousConfigurationXmlString(sensorStateXmlString, listOfSensorsPriv, true);
            UpdateExtSensorValuesWithExtSensorAlternatives("");
            Notify("ListOfSensors");
            return;
          }
        }

        if (lCookie == sensorLibStringCookie)
        {
          // The string is kept so the library can be reloaded from it.
          sensorLibXmlString = (string)vPar;
          //Do not limit the loaded sensors (except toomuch check) for the sensor library
          SetPreviousConfigurationXmlString(sensorLibXmlString, SensorLib, false);
          Notify("SensorLib");
          return;
        }

        if (lCookie == maxNoOfSensorValuesCookie)
        {
          // The unboxing cast throws when vPar is not a boxed int; the exception is caught below
          // and both limits keep their old values.
          maxNoOfSensorValues = (int)vPar;
          maxLabelID = maxNoOfSensorValues;
        }
      }
      catch
      {
        // Any exception in the routing is logged at debug level and swallowed.
        MsgLog.LogDebugMessage("FishingGearConfiguration: Exception in NotifyValueChanged");
      }
    }

    /// <summary>
    /// Attribute changes are ignored.
    /// </summary>
    public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
    {
    }

    /// <summary>
    /// Update the sensor configuration string with selected sensors
    /// </summary>
    /// <param name="description">The user description</param>
    private void GenerateNewConfigurationString(string description)
    {
      // Builds a SensorDefinition document holding a version, a description, the advanced flag and
      // one Sensor element per configured sensor, then writes it to the state parameter. Decimal
      // values use the invariant culture so the parser, which reads them with the invariant
      // culture, gets them back under any UI culture.
      try
      {
        //Generate the xml string according to current selections
        var doc = new XmlDocument();
        XmlDeclaration xmlDeclaration = doc.CreateXmlDeclaration("1.0", null, null);
        doc.AppendChild(xmlDeclaration);

        //Sensor definition version 1.01 (version of XML layout/format)
        XmlElement sensorDefinition = doc.CreateElement("SensorDefinition");
        doc.AppendChild(sensorDefinition);
        XmlElement versionXml = doc.CreateElement("VersionXML");
        versionXml.SetAttribute("Number", "1.01");
        sensorDefinition.AppendChild(versionXml);

        //Description
        XmlElement desc = doc.CreateElement("Description");
        desc.SetAttribute("Text", description);
        sensorDefinition.AppendChild(desc);

        //AdvancedConfiguration
        XmlElement advancedConfiguration = doc.CreateElement("AdvancedConfiguration");
        // bool.ToString gives "True" or "False", which Convert.ToBoolean reads back when the XML
        // is loaded.
        advancedConfiguration.SetAttribute("State", AdvancedConfiguration.ToString());
        sensorDefinition.AppendChild(advancedConfiguration);

        //Generate the xml string according to current selections
        foreach (SensorControl s in listOfSensorsPriv)
        {
          // The element is appended at creation; the later AppendChild at the sensor only appends
          // the same node again as the last child.
          var sensor = sensorDefinition.AppendChild(doc.CreateElement("Sensor")) as XmlElement;
          sensor.SetAttribute(EKText.SensorNameUserString, s.SensorNameUser);
          sensor.SetAttribute(EKText.SensorNameString, s.SensorName);
          sensor.SetAttribute(EKText.SensorNumberString, s.SensorNumber.ToString());
          sensor.SetAttribute(EKText.DataUpdateRateString, s.DataUpdateRate.User);
          sensor.SetAttribute("LabelId", s.LabelId.ToString());
          sensorDefinition.AppendChild(sensor);
          foreach (SensorValueControl sv in s.sensorValueList)
          {
            // The value element is first appended under SensorDefinition; AppendChild at the end
            // of the loop moves it under its Sensor, which is where the parser looks for values.
            var sensorValue = sensorDefinition.AppendChild(doc.CreateElement(EKText.SensorValueString)) as XmlElement;
            sensorValue.SetAttribute(EKText.SensorValueNameUserString, sv.SensorValueNameUser);
            sensorValue.SetAttribute(EKText.SensorValueNameString, sv.SensorValueName);
            sensorValue.SetAttribute(EKText.SensorTypeString, sv.SensorType);
            sensorValue.SetAttribute(EKText.SensorGroupTypeString, sv.SensorGroupType);
            sensorValue.SetAttribute(EKText.MeasurementTypeString, sv.MeasurementType);
            sensorValue.SetAttribute(EKText.MeasurementUnitString, sv.MeasurementUnit);
            sensorValue.SetAttribute(EKText.MaxRangeString, sv.MaxRange.ToString(CultureInfo.InvariantCulture));

            // Each measurement type writes only the attributes it uses; the parser fills any
            // absent ones with its own defaults.
            if (sv.MeasurementType == "IntSensorVal")
            {
              sensorValue.SetAttribute(EKText.ChannelString, sv.Channel.ToString());
              sensorValue.SetAttribute(EKText.OffsetString, sv.Offset.ToString(CultureInfo.InvariantCulture));
              sensorValue.SetAttribute(EKText.CalibrationString, sv.Calibration.ToString());
              sensorValue.SetAttribute(EKText.AlarmLimitHiString, sv.AlarmLimitHi.ToString(CultureInfo.InvariantCulture));
              sensorValue.SetAttribute(EKText.AlarmLimitLoString, sv.AlarmLimitLo.ToString(CultureInfo.InvariantCulture));
              sensorValue.SetAttribute(EKText.AlarmAudioString, sv.AlarmAudio.ToString());
              sensorValue.SetAttribute(EKText.AlarmMessageString, sv.AlarmMessage.ToString());
              sensorValue.SetAttribute(EKText.SelectInstallationSideString, sv.SelectInstallationSide.ToString());
              sensorValue.SetAttribute(EKText.InstallationSideString, sv.InstallationSide.ToString(CultureInfo.InvariantCulture));
            }

            if (sv.MeasurementType == "ExtSensorVal")
            {
              sensorValue.SetAttribute(EKText.ExtSensorValString, sv.ExtSensorVal);
              sensorValue.SetAttribute(EKText.ExtSensorTextString, sv.SensorText);
            }
            if (sv.MeasurementType == "ManInput")
            {
              sensorValue.SetAttribute(EKText.MinRangeString, sv.MinRange.ToString(CultureInfo.InvariantCulture));
              sensorValue.SetAttribute(EKText.RangeStepString, sv.RangeStep.ToString(CultureInfo.InvariantCulture));
              sensorValue.SetAttribute(EKText.ManualValueString, sv.ManualValue.ToString(CultureInfo.InvariantCulture));
              sensorValue.SetAttribute(EKText.ExtSensorTextString, sv.SensorText);
            }
            sensor.AppendChild(sensorValue);
          }
        }
        // The out results are discarded; if parameterServer is null the call throws and the
        // exception is logged below.
        parameterServer.SetParameter_r(serverApplicationPrefix + "/" + FishingGearManagerPath +
              EKText.SensorStateXMLString, doc.InnerXml, this, out _, out _);
      }
      catch (Exception ex)
      {
        MsgLog.LogExMessage("Unexpected exception", ex);
      }
    }

    /// <summary>
    /// Set configuration based on the xml sensor definition string
    /// </summary>
    public void SetPreviousConfigurationXmlString(string xmlStringInput, ObservableCollection<SensorControl> list, bool loadSelectedSensorsOnly)
    {       
      // A null or empty string leaves the target list unchanged.
      if (xmlStringInput != null && xmlStringInput != "")
      {
        var xmlStructuredSensorStorage = XmlStructuredStorage.CreateFromString(xmlStringInput);
        SetPreviousConfigurationFromXmlStructuredStorage(xmlStructuredSensorStorage, list, loadSelectedSensorsOnly);
      }
    }

    /// <summary>
    /// Set configuration based on an xml sensor definition string
    /// </summary>
    private void SetPreviousConfigurationFromXmlStructuredStorage(XmlStructuredStorage xmlStructuredSensorStorage, ObservableCollection<SensorControl> list, bool loadSelectedSensorsOnly)
    {
      // Reads the children of the storage's current node: an optional Definition block for channel
      // range and update-rate names, a Description, an optional AdvancedConfiguration flag, and
      // then the Sensor elements, which replace the contents of the given list.
      try
      {
        if (xmlStructuredSensorStorage != null)
        {
          //Definition: channel range and data update rates
          try
          {
            // The optional Definition block sits in its own empty catch, so a missing attribute
            // leaves earlier values; chMin can be updated even when reading chMax fails.
            XmlNode channelNode = xmlStructuredSensorStorage.CurrentNode;
            if (NodeExists(channelNode, "Definition"))
            {
              channelNode = channelNode.SelectSingleNode("Definition");
              if (NodeExists(channelNode, "Channel"))
              {
                channelNode = channelNode.SelectSingleNode("Channel");
                chMin = Convert.ToInt32(channelNode.Attributes["minimumValue"].InnerText);
                chMax = Convert.ToInt32(channelNode.Attributes["maximumValue"].InnerText);
              }
            }
            XmlNode updateRateNode = xmlStructuredSensorStorage.CurrentNode;
            if (NodeExists(updateRateNode, "Definition"))
            {
              updateRateNode = updateRateNode.SelectSingleNode("Definition");
              if (NodeExists(updateRateNode, "DataUpdateRate"))
              {
                updateRateNode = updateRateNode.SelectSingleNode("DataUpdateRate");
                sensorUpdateRateAlternativesString = updateRateNode.Attributes["names"].InnerText;
              }
            }
          }
          catch { }

          //Sensor definition
          //--------------------------------------------------------------------
          //Description
          XmlNode currentChildNode = xmlStructuredSensorStorage.CurrentNode;
          // Description is required: without it SelectSingleNode returns null, the attribute
          // access throws, the outer catch logs it, and the list is left as it was because it has
          // not been cleared yet.
          currentChildNode = currentChildNode.SelectSingleNode("Description");
          string description = currentChildNode.Attributes["Text"].InnerText;

          //AdvancedConfiguration
          try
          {
            // This also runs for library XML, so a library carrying AdvancedConfiguration changes
            // the form's mode and the flags of the configured sensors.
            currentChildNode = xmlStructuredSensorStorage.CurrentNode;
            if (NodeExists(currentChildNode, "AdvancedConfiguration"))
            {
              currentChildNode = currentChildNode.SelectSingleNode("AdvancedConfiguration");
              AdvancedConfiguration = Convert.ToBoolean(currentChildNode.Attributes["State"].InnerText);
            }
          }
          catch { }

          //Sensors
          list.Clear();
          // Counts internal values accepted so far across all sensors. Example with a limit of 6
          // and sensors holding 4 and 3 internal values: the first adds 4, the second adds two
          // more (5, then 6), the rest of its values are skipped, and the next sensor stops the
          // loop.
          int lastChannel = 0;
          XmlNode parentNode = xmlStructuredSensorStorage.CurrentNode;
          XmlNodeList sensorNodeList = parentNode.SelectNodes("Sensor");
          foreach (XmlNode currentNode in sensorNodeList)
          {
            if (lastChannel >= maxNoOfSensorValues && loadSelectedSensorsOnly) break;
            // Added to the list before its attributes are read, so a sensor is kept even if all of
            // its optional attributes fail to parse.
            var sensorControl = new SensorControl();
            sensorControl.AcquireServices(serviceProvider);
            if (sensorUpdateRateAlternativesString != null) sensorControl.DataUpdateRateAlternativesString = sensorUpdateRateAlternativesString;
            list.Add(sensorControl);

            sensorControl.AdvancedConfiguration = advancedConfig;
            // The SensorName attribute is read first, then the user name; both are optional and
            // stay at the SensorControl defaults when absent.
            XmlAttribute sensorNameUserAttrib = currentNode.Attributes[EKText.SensorNameString];
            if (sensorNameUserAttrib != null) sensorControl.SensorName = sensorNameUserAttrib.InnerText;
            XmlAttribute sensorNameUser = currentNode.Attributes[EKText.SensorNameUserString];
            if (sensorNameUser != null) sensorControl.SensorNameUser = sensorNameUser.InnerText;
            // Optional attributes are checked with AttributeExists first; a present but
            // unparseable value is swallowed and the default is kept.
            if (AttributeExists(currentNode.Attributes, EKText.SensorNumberString)) { try { sensorControl.SensorNumber = Convert.ToInt32(currentNode.Attributes[EKText.SensorNumberString].InnerText); } catch { } }
            if (AttributeExists(currentNode.Attributes, EKText.DataUpdateRateString)) { try { sensorControl.DataUpdateRate = new UpdateRateAlternative(currentNode.Attributes[EKText.DataUpdateRateString].InnerText, languageManager); } catch { } }
            if (AttributeExists(currentNode.Attributes, "LabelId")) { try { sensorControl.LabelId = Convert.ToInt32(currentNode.Attributes["LabelId"].InnerText); } catch { } }
            // The back-reference to this form is set on every loaded sensor, as addToConfiguration
            // does for new ones.
            sensorControl.MaxLabelId = maxLabelID;
            sensorControl.FGConfig = this;

            XmlNodeList sensorValueList = currentNode.SelectNodes(EKText.SensorValueString);
            if (sensorValueList.Count > 0)
            {
              foreach (XmlNode node in sensorValueList)
              {
                // Defaults for absent attributes: a value without MeasurementType is treated as
                // IntSensorVal on channel 1 with a high alarm limit of 10 and side "Port", so it
                // counts toward the value limit.
                string sensorValueName = "";
                string sensorValueNameUser = "";
                string sensorType = "";
                int channel = 1;
                double offset = 0.0;
                int calibration = 0;
                double alarmLimitHi = 10;
                double alarmLimitLo = 0;
                int alarmAudio = 0;
                int alarmMessage = 0;
                string measUnit = "";
                string sensorGroupType = "undefined";
                double maxRange = 0;
                string measType = "IntSensorVal";
                string sensorText = "";
                double minRange = 0;
                double rangeStep = 0;
                double manualValue = 0;
                string extSensorVal = "None";
                int selectInstallationSide = 0;
                string installationSide = "Port";
                XmlAttribute sensorValueNameAttrib = node.Attributes[EKText.SensorValueNameString];
                if (sensorValueNameAttrib != null) sensorValueName = sensorValueNameAttrib.InnerText;
                XmlAttribute sensorValueNameUserAttrib = node.Attributes[EKText.SensorValueNameUserString];
                if (sensorValueNameUserAttrib != null) sensorValueNameUser = sensorValueNameUserAttrib.InnerText;
                // Attributes read without an existence check throw NullReferenceException when
                // missing; the empty catch keeps the default.
                try { sensorType = node.Attributes[EKText.SensorTypeString].InnerText; } catch { }
                if (AttributeExists(node.Attributes, EKText.ChannelString)) { try { channel = Convert.ToInt32(node.Attributes[EKText.ChannelString].InnerText); } catch { } }
                if (AttributeExists(node.Attributes, EKText.OffsetString)) { try { offset = Convert.ToDouble(node.Attributes[EKText.OffsetString].InnerText, CultureInfo.InvariantCulture); } catch { } }
                if (AttributeExists(node.Attributes, EKText.CalibrationString)) { try { calibration = Convert.ToInt32(node.Attributes[EKText.CalibrationString].InnerText); } catch { } }
                if (AttributeExists(node.Attributes, EKText.SelectInstallationSideString)) { try { selectInstallationSide = Convert.ToInt32(node.Attributes[EKText.SelectInstallationSideString].InnerText); } catch { } }
                if (AttributeExists(node.Attributes, EKText.InstallationSideString)) { try { installationSide = node.Attributes[EKText.InstallationSideString].InnerText; } catch { } }
                if (AttributeExists(node.Attributes, EKText.AlarmLimitHiString)) { try { alarmLimitHi = Convert.ToDouble(node.Attributes[EKText.AlarmLimitHiString].InnerText, CultureInfo.InvariantCulture); } catch { } }
                if (AttributeExists(node.Attributes, EKText.AlarmLimitLoString)) { try { alarmLimitLo = Convert.ToDouble(node.Attributes[EKText.AlarmLimitLoString].InnerText, CultureInfo.InvariantCulture); } catch { } }
                if (AttributeExists(node.Attributes, EKText.AlarmAudioString)) { try { alarmAudio = Convert.ToInt32(node.Attributes[EKText.AlarmAudioString].InnerText); } catch { } }
                if (AttributeExists(node.Attributes, EKText.AlarmMessageString)) { try { alarmMessage = Convert.ToInt32(node.Attributes[EKText.AlarmMessageString].InnerText); } catch { } }
                try { measUnit = node.Attributes[EKText.MeasurementUnitString].InnerText; } catch { }
                try { sensorGroupType = node.Attributes[EKText.SensorGroupTypeString].InnerText; } catch { }
                try { maxRange = Convert.ToInt32(node.Attributes[EKText.MaxRangeString].InnerText); } catch { }
                try { measType = node.Attributes[EKText.MeasurementTypeString].InnerText; } catch { }
                // Text is read only for external and manual values, matching what
                // GenerateNewConfigurationString writes.
                if (measType == "ExtSensorVal" || measType == "ManInput") { try { sensorText = node.Attributes[EKText.ExtSensorTextString].InnerText; } catch { } }
                if (measType == "ManInput")
                {
                  if (AttributeExists(node.Attributes, EKText.MinRangeString)) { try { minRange = Convert.ToDouble(node.Attributes[EKText.MinRangeString].InnerText, CultureInfo.InvariantCulture); } catch { } }
                  if (AttributeExists(node.Attributes, EKText.RangeStepString)) { try { rangeStep = Convert.ToDouble(node.Attributes[EKText.RangeStepString].InnerText, CultureInfo.InvariantCulture); } catch { } }
                  try { manualValue = Convert.ToDouble(node.Attributes[EKText.ManualValueString].InnerText, CultureInfo.InvariantCulture); } catch { }
                }
                if (measType == "ExtSensorVal")
                {
                  try { extSensorVal = node.Attributes[EKText.ExtSensorValString].InnerText; } catch { }
                }

                // Once the limit is reached in a limited load, values of every measurement type
                // are skipped, not only internal ones.
                if (lastChannel < maxNoOfSensorValues || !loadSelectedSensorsOnly)
                {
                  sensorControl.CreateSensorValue(sensorType, channel, chMin, chMax, offset, sensorValueNameUser, sensorValueName, measUnit, sensorGroupType, maxRange, minRange, rangeStep, manualValue, measType, sensorText, extSensorVal, calibration, alarmLimitHi, alarmLimitLo, alarmMessage, alarmAudio, selectInstallationSide, installationSide);
                  if (measType == "IntSensorVal") lastChannel++;
                }
              }
            }
            // A sensor named with the no-name text is removed and the whole load ends here, so
            // Sensor elements after it in the XML are not loaded.
            if (sensorControl.SensorName == EKText.SensorNoNameString)
            {
              list.Remove(sensorControl);
              return;
            }
          }
        }
      }
      catch (Exception ex)
      {
        MsgLog.LogExMessage("Unexpected exception", ex);
      }
    }

    /// <summary>
    /// Scans only direct children with an exact, case-sensitive name comparison and stops at the
    /// first match; an empty node gives false.
    /// </summary>
    private bool NodeExists(XmlNode Node, string ChildNodeName)
    {
      XmlNodeList childNodeList;
      childNodeList = Node.ChildNodes;
      int j = childNodeList.Count;
      int i = 0;
      var exist = false;
      while ((i < j) && (exist == false))
      {
        string s = childNodeList[i].Name;
        if (ChildNodeName == s) exist = true;
        i++;
      }
      return exist;
    }

    /// <summary>
    /// Same scan over attributes; callers use it before converting, so a missing attribute keeps
    /// its default instead of raising an exception.
    /// </summary>
    private bool AttributeExists(XmlAttributeCollection Attributes, string AttributeName)
    {
      int j = Attributes.Count;
      int i = 0;
      var exist = false;
      while ((i < j) && (exist == false))
      {
        string s = Attributes[i].Name;
        if (s == AttributeName) exist = true;
        i++;
      }
      return exist;
    }

    #region Button handlers
    /// <summary>
    /// The last added item wins; a selection change that only removes items leaves the previous
    /// cached sensor in place.
    /// </summary>
    private void SelectedSensors_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      foreach (SensorControl item in e.AddedItems)
      {
        sensorSelected = item;
      }
    }

    private void removeFromConfiguration_Click(object sender, RoutedEventArgs e)
    {
      // The cache may be null after a previous removal, so the list's current selection is used
      // instead.
      if (sensorSelected == null) sensorSelected = SelectedSensors.SelectedItem as SensorControl;
      if (sensorSelected == null)
      {
        var messageBoxForm = Instantiator.CreateMessageBox();
        messageBoxForm.Show(this, Properties.Resources.SelectSensor2Remove, Properties.Resources.RemoveSensor, MessageBoxButton.OK);
        return;
      }

      if (sensorSelected != null)
      {
        // After removal the sensors are renumbered 1..n in list order, and each external value's
        // code is rebuilt from its readable text because the SensorNumber inside the codes has
        // changed.
        listOfSensorsPriv.Remove(sensorSelected);
        renumberSensors();
        UpdateExtSensorValuesWithExtSensorAlternatives("SetExtSensorValFromReadableExtSensorVal");
        sensorSelected = null;
      }
    }

    private void addToConfiguration_Click(object sender, RoutedEventArgs e)
    {
      // The candidate is allowed when the internal values already configured plus its own stay
      // within the limit. Example with a limit of 6 and 4 configured: a sensor with 2 internal
      // values gives 6 and is added, one with 3 gives 7 and is refused.
      int noOfSensorValues = numberOfSensorValuesSelected();
      if (sensorToAdd == null) sensorToAdd = SensorLibraryList.SelectedItem as SensorControl;
      if (sensorToAdd == null)
      {
        var messageBoxForm = Instantiator.CreateMessageBox();
        messageBoxForm.Show(this,Properties.Resources.SelectSensor2Delete, Properties.Resources.AddSensor, MessageBoxButton.OK);
        return;
      }
      if (sensorToAdd == null) return;
      // The flag is set on the library entry itself, before the new sensor is created from it.
      if (advancedConfig) sensorToAdd.AdvancedConfiguration = true;

      foreach (SensorValueControl sv in sensorToAdd.SensorValueList)
      {
        if (sv.MeasurementType == "IntSensorVal")
        {
          noOfSensorValues++;
        }
      }

      if (noOfSensorValues <= maxNoOfSensorValues)
      {
        // A new SensorControl is built from the library entry, so the entry itself never enters
        // the configured list; the new sensor gets an unused number and LabelId 1.
        var sensorAdd = new SensorControl(sensorToAdd);
        sensorAdd.SensorNumber = Sensornumber();
        sensorAdd.MaxLabelId = maxLabelID;
        sensorAdd.LabelId = 1;
        sensorAdd.FGConfig = this;
        listOfSensorsPriv.Add(sensorAdd);
        UpdateExtSensorValuesWithExtSensorAlternatives("");
        Notify("ListOfSensors");
      }
      else
      {
        var messageBoxForm = Instantiator.CreateMessageBox();
        messageBoxForm.Show(this, Properties.Resources.TooManySensors, Properties.Resources.AddSensor, MessageBoxButton.OK);
      }
    }

    /// <summary>
    /// Only IntSensorVal values count toward the limit; external and manual values do not.
    /// </summary>
    private int numberOfSensorValuesSelected()
    {
      int noOfSensorValues = 0;
      foreach(SensorControl sensorConfigured in listOfSensorsPriv)
      {
        foreach (SensorValueControl sv in sensorConfigured.SensorValueList)
        {
          if (sv.MeasurementType == "IntSensorVal")
          {
            noOfSensorValues++;
          }
        }
      }
      return noOfSensorValues;
    }

    private void SensorLibraryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      foreach (SensorControl item in e.AddedItems)
      {
        sensorToAdd = item;
      }
    }

    /// <summary>
    /// Each outer pass rescans all sensors and steps number past every match, so it climbs until no
    /// sensor carries it. Example with numbers 2, 3, 1: the first pass ends at 2, the second at 4,
    /// and the third leaves 4; with numbers 1..n, as renumberSensors leaves them, the result is
    /// n+1.
    /// </summary>
    private int Sensornumber()
    {
      int number = 1;
      foreach (SensorControl sc in listOfSensorsPriv)
      {
        foreach (SensorControl sc2 in listOfSensorsPriv)
        {
          if (sc2.SensorNumber == number)
          {
            number++;
          }
        }
      }
      return number;
    }

    /// <summary>
    /// Gives numbers 1..n by position, so after a move or removal the numbers follow the display
    /// order.
    /// </summary>
    private void renumberSensors()
    {
      int number = 1;
      foreach (SensorControl sc in listOfSensorsPriv)
      {
        sc.SensorNumber = number;
        number++;
      }
      Notify("ListOfSensors");
    }

    /// <summary>
    /// Label ids are collected for every sensor, but channels only for internal values, since only
    /// those carry a channel in the XML.
    /// </summary>
    private void UpdateListOfChannelsAndIDs()
    {
      usedIds.Clear();
      usedChannels.Clear();
      foreach (SensorControl sC in listOfSensorsPriv)
      {
        usedIds.Add(sC.LabelId);
        foreach(SensorValueControl sVC in sC.sensorValueList)
        {
          if (sVC.MeasurementType == "IntSensorVal")
          {
            usedChannels.Add(sVC.Channel);
          }
        }
      }
    }

    /// <summary>
    /// Sorts the given list in place and then compares neighbours. Example: [5, 3, 5] becomes [3,
    /// 5, 5] and matches at index 1; an empty or single-item list gives false.
    /// </summary>
    private bool DuplicatesUsed(List<int> list)
    {
      list.Sort();
      int i = 0;
      bool dublicate = false;
      while(i<list.Count -1 && dublicate == false)
      {
        if (list[i] == list[i+1])
        {
            dublicate = true;
        }
        i++;
      }
      return dublicate;
    }
    #endregion

    /// <summary>
    /// -1 moves toward the top of the list, +1 toward the bottom.
    /// </summary>
    private void moveSensorUp_Click(object sender, RoutedEventArgs e)
    {
      moveSensor(sender, e, -1);
    }

    private void moveSensorDown_Click(object sender, RoutedEventArgs e)
    {
      moveSensor(sender, e, 1);
    }

    /// <summary>
    /// The cached sensor can be missing from the list after a notification has reloaded it with new
    /// objects; IndexOf then gives -1 and the user is asked to select again. A move past either end
    /// does nothing and shows no message.
    /// </summary>
    private void moveSensor(object sender, RoutedEventArgs e, int move)
    {
      if (sensorSelected == null) sensorSelected = SelectedSensors.SelectedItem as SensorControl;
      if (sensorSelected == null)
      {
        var messageBoxForm = Instantiator.CreateMessageBox();
        messageBoxForm.Show(this, Properties.Resources.SelectSensor2Move, Properties.Resources.MoveSensor, MessageBoxButton.OK);
        return;
      }

      if (sensorSelected != null)
      {
        int currentIndex = listOfSensorsPriv.IndexOf(sensorSelected);
        if (currentIndex < 0)
        {
          var messageBoxForm = Instantiator.CreateMessageBox();
          messageBoxForm.Show(this, Properties.Resources.SelectSensor2Move, Properties.Resources.MoveSensor, MessageBoxButton.OK);
          return;
        }
        int newIndex = currentIndex + move;
        if (newIndex >= 0 && newIndex < listOfSensorsPriv.Count)
        {
          // After the move, the same renumbering and code refresh as in
          // removeFromConfiguration_Click keeps external values pointing at the same sensors.
          listOfSensorsPriv.Move(currentIndex,newIndex);
          renumberSensors();
          UpdateExtSensorValuesWithExtSensorAlternatives("SetExtSensorValFromReadableExtSensorVal");
        }
      }
    }

    /// <summary>
    /// Starts the Windows on-screen keyboard from the system directory and keeps the returned
    /// process in oskProcess.
    /// </summary>
    private void OSK_Click(object sender, RoutedEventArgs e)
    {
      //Run the application
      oskProcess = ProcessUtilities.RunApplication(Environment.SystemDirectory + "\\osk.exe", "", ProcessWindowStyle.Normal, false);
    }
  }
}
