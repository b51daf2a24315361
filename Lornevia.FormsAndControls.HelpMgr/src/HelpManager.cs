/*
 * Maps help topic keys to page names and opens a help file at that page through the Windows Forms
 * Help class. LoadConfiguration reads the help file name, folder and page prefix from the
 * configuration storage and merges any Topic entries into the built-in map. AcquireServices sets
 * up logging, records the settings root folder and subscribes to language changes, which set the
 * language folder. ShowHelp joins these into root\folder\language\file, trying the "en" folder
 * when the current language has no file. Both setup calls must run before ShowHelp; until then the
 * path parts are null, and string.Format turns them into empty segments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Control = System.Windows.Forms.Control;

namespace Lornevia.FormsAndControls.HelpMgr.HelpMgr
{
  /// <summary>
  /// Start, ReleaseServices and Stop do nothing, so all the work happens in LoadConfiguration,
  /// AcquireServices and ShowHelp.
  /// </summary>
  public class HelpManager : IObjectRunControl, IHelpMgr, ILanguageUser
  {
    /// <summary>
    /// Topic key to page name. Several keys share one page. An empty value means the key has no
    /// page of its own, so the help file opens at its default page. Keys compare case-sensitively,
    /// and a key that is not in the map is used as the page name unchanged (see BuildHelpPath).
    /// </summary>
    private readonly Dictionary<string, string> _helpTopics = new Dictionary<string, string>
      {
        {"About", "about.html"},
        {"AddSerialPort", "add_serial_port.html"},
        {"AdvancedEnvironment", "environment.html"},
        {"AdvancedPingConfiguration", "advanced_ping_dialog.html"},
        {"Annotation", "annotations.html"},
        {"BiFileOutput", "para_file_output.html"},
        {"BiteView", "bite.html"},
        {"BottomAlarm", "bottom_alarm_limits.html"},
        {"BottomDetector", "bottom_detector.html"},
        {"CalculationInterval", "para_calculation_interval.html"},
        {"CalculationIntervalForm", "calculation_interval.html"},
        {"Calibration", "calibration.html"},
        {"CATASettings", "track_configuration.html"},
        {"CATATestSettings", "track_tracking.html"},
        {"ChannelSelect", "channel_select.html"},
        {"ChannelView", "channel_select.html"},
        {"ColorHandling", "colour_setup.html"},
        {"CompassDeviation", "compass_deviation.html"},
        {"CraneAndWinchAlarm", "cable_alarm.html"},
        {"DisplayDatasetBottomProfile", "display_bottom_profiler.html"},
        {"DisplayDatasetSonarData", "display_sonar_data.html"},
        {"DisplayOptions", "display_options.html"},
        {"DraftSensorOffsets", "installation_parameters_draft_sensor.html"},
        {"Echogram", "echogram.html"},
        {"Environment", "environment.html"},
        {"EnvironmentForm", "environment.html"},
        {"ExportSettings", "import_and_export.html"},
        {"ExternalInfoSettings", "external_objects.html"},
        {"FishSelect", "fish_select.html"},
        {"FrequencyResponse", ""},
        {"GpsOffsets", "installation_parameters_gps.html"},
        {"HeaveRollPitchCompensate", "para_motion_compensation.html"},
        {"Histogram", "size_distribution.html"},
        {"HorizontalReceiverConfig", "horizontal_receiver_configuration.html"},
        {"InstrumentPosition", "para_instrument_offsets.html"},
        {"LanPortSetup", "lan_port_setup.html"},
        {"Layout", "layout.html"},
        {"LoadSetting", "para_load_settings.html"},
        {"MBESBeamConfiguration", "para_beam_mode_editor.html"},
        {"MbesTooltip", "para_tooltip.html"},
        {"MBSBeamConfiguration", "para_beam_mode_editor.html"},
        {"MessageLog", "para_messages.html"},
        {"Messages", "messages.html"},
        {"MorseDialog", "morse.html"},
        {"MotionForm", "para_motion_sensor.html"},
        {"MruOffsets", "installation_parameters_mru.html"},
        {"MruSetup", ""},
        {"Navigation", "navigation.html"},
        {"NavigationSoundVelocity", "sensor_configuration.html" },
        {"NavigationAttitude", "sensor_configuration.html" },
        {"NavigationDepth", "sensor_configuration.html" },
        {"NavigationHeading", "sensor_configuration.html" },
        {"NavigationPosition", "sensor_configuration.html" },
        {"NavigationSpeed", "sensor_configuration.html" },
        {"NewBcName", "para_new_beam_mode.html"},
        {"NormalOperation", "normal_operation.html"},
        {"ObjectAlarm", "object_alarm_limits.html"},
        {"Options", "software_license.html"},
        {"Osciloscope", ""},
        {"PhysicalConfiguration", "physical_configuration.html"},
        {"PhysicalConfiguration2", "physical_configuration.html"},
        {"PingAdministration", "ping_administration.html"},
        {"PoDPlanningDialog", "pod_planning.html"},
        {"PortManagement", "port_management.html"},
        {"PortMonitor", "port_monitor.html"},
        {"ReceiverSetup", "receiver.html"},
        {"RecordForm", "file_output.html"},
        {"RemoteInstallation", "remoting.html"},
        {"ReplayDialog", "replay_file.html"},
        {"Report", "para_report.html"},
        {"SaveSetting", "para_save_settings.html"},
        {"SchoolVolume", "para_school_volume.html"},
        {"SelectOutput", "select_outputs.html"},
        {"SelectSensor", "select_inputs.html"},
        {"SerialOutput", "depth_output.html"},
        {"SerialPortSetup", "serial_port_setup.html"},
        {"SessionProperties", "para_new_session.html"},
        {"SHHOffsets", "installation_parameters_shh.html"},
        {"SHVOffsets", "installation_parameters_shv.html"},
        {"ShipOffsets", "installation_parameters_ship.html"},
        {"Simulator", "opproc_simulation_setup.html"},
        {"SingleTargetDetection", ""},
        {"SMSBeamConfigurationAdm", "para_beam_mode_adm.html"},
        {"SonarOrigoOffsets", "installation_parameters_sonar_origin.html"},
        {"SoundVelocityPort", "para_sound_velocity_port.html"},
        {"Species", "para_species.html"},
        {"StatusMessageViewer", "messages.html"},
        {"Survey", "para_survey.html"},
        {"SurveyManagement", "para_survey_management.html"},
        {"Synchronize", "para_synchronize_port.html"},
        {"Synchronisation", "para_synchronize.html"},
        {"Synchronization", "synchronization.html"},
        {"TargetTrack", "para_target_track.html"},
        {"TimeFrequencyPlot", "advanced_time_frequency.html"},
        {"TowedBody", "towed_body.html"},
        {"TrackAlarm", "track_alarm_limits.html"},
        {"TrackObjectAlarm", "track_object_alarm.html"},
        {"TrackSettings", "track_settings.html"},
        {"TransceiverInstallation", "transceiver_installation.html"},
        {"TransceiverSelection", "transceiver.html"},
        {"TrawlParameters", "trawl.html"},
        {"TruOnOffMonitor", "beamformer.html"},
        {"TruStartUp", "para_tru_onoff.html"},
        {"UnitDialog", "units.html"},
        {"UserSetting", "user_settings.html"},
        {"VerticalReceiverConfig", "vertical_receiver_configuration.html"},
        {"WeaponInfoSettings", "weapon.html"},
        {"WorkFile", "para_analysis.html"},
        {"WorkFileProperties", "para_analysis_properties.html"}
      };

    private string _helpFile;
    /// <summary>
    /// Language folder used in the help path. It starts as "en" and is replaced by the language
    /// manager's culture name when the language changes.
    /// </summary>
    private string _helpLocalID = "en";
    private string _helpPrefix;
    private string _helpPath;
    private string _configSettingsRootCatalog;
    /// <summary>
    /// Used as the owner window when ShowHelp is called with a null parent.
    /// </summary>
    private readonly System.Windows.Forms.Control _parentControl = new Control();
    public void Start()
    {
    }

    /// <summary>
    /// Throws ArgumentNullException on null and ArgumentException when the object lacks
    /// IStructuredParameterStorage. The three path settings are read first; topic overrides are
    /// read only when the same object also offers hierarchical storage with a current node.
    /// </summary>
    public void LoadConfiguration(object pUnkConfigManager)
    {
      if (pUnkConfigManager == null)
        throw new ArgumentNullException();

      var stg = pUnkConfigManager as IStructuredParameterStorage;
      if (stg != null)
      {
        _helpFile = stg.GetStrValue("HelpFile");
        _helpPath = stg.GetStrValue("HelpPath");
        _helpPrefix = stg.GetStrValue("HelpPrefix");
      }
      else
      {
        throw new ArgumentException("pUnkConfigManager should support IStructuredParameterStorage interface");
      }

      var paraStg = pUnkConfigManager as IHierarchicalParameterStg3;
      if (paraStg != null && paraStg.CurrentNode != null)
      {
        // Only direct "Topic" children of the current node are read.
        var topicNodes = paraStg.CurrentNode.SelectNodes("Topic");
        if (topicNodes != null)
          foreach (XmlNode node in topicNodes)
          {
            var key = node.GetXmlAttribute("Key");
            var val = node.GetXmlAttribute("Value");
          
            // An entry with a missing or empty Key or Value is skipped, so configuration cannot
            // set a topic to the empty "no page" value.
            if (!string.IsNullOrEmpty(key) &&
              !string.IsNullOrEmpty(val))
            {
              // An existing key is overwritten and a new one is added. If the same key appears
              // twice, the later entry wins.
              if (_helpTopics.ContainsKey(key))
              {
                _helpTopics[key] = val;
              }
              else
              {
                _helpTopics.Add(key, val);
              }
            }


          }
      }

    }

    /// <summary>
    /// A COMException is logged and not rethrown, so any steps after the failing call are skipped
    /// silently. The ArgumentException for a missing IComponentIntegrator is thrown inside the try
    /// but is not caught there, so it reaches the caller.
    /// </summary>
    public void AcquireServices(object pUnkRunContext)
    {
      IComponentIntegrator ci;
      ServiceLocator locator;
      object sink = null;
      try
      {
        ci = pUnkRunContext as IComponentIntegrator;
        locator = new ServiceLocator(pUnkRunContext);
        if (ci != null)
        {
          // Looks up the status message sink by the interface's COM GUID. Logging is set up only
          // when the service is found.
          var guid = new Guid(typeof(IStatusMessageSink3).GUID.ToString());
          ci.QueryGlobalService(ref guid, out sink);
          if (sink != null)
          {
            MsgLog.Initialize(sink);
          }

          var ic = ci as IInstallationInfo4;
          if (ic != null)
          {
            _configSettingsRootCatalog = ic.ConfigSettingsRootCatalog;
          }

          // Language handling is optional. Without a language manager, the language folder stays
          // at its current value.
          var languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
          if (languageManager != null)
          {
            languageManager.Advice(this);
            // Resets the folder to "en" after subscribing. The real culture name is picked up only
            // when OnLanguageChanged fires.
            LocalID = "en";
          }
        }
        else
        {
          throw new ArgumentException("pUkRunContext should contain IComponentIntegrator interface");
        }
      }
      catch(COMException ex)
      {
        MsgLog.LogExMessage("COMException in HelpManager.AcquireServices", ex, MessageType.Error, true);
      }
    }
    public void ReleaseServices()
    {
    }

    public void Stop()
    {
    }

    /// <summary>
    /// Shows a wait cursor while the file is being located and restores the previous cursor at the
    /// end.
    /// </summary>
    public void ShowHelp(object punkParent, string helpTopic)
    {
      var prevCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;

      var topicHelpInfo = BuildHelpPath(helpTopic);

      // Example: with root C:\Cfg, folder Help, language "de" and file F, the first candidate is
      // C:\Cfg\Help\de\F and the fallback is C:\Cfg\Help\en\F.
      var enHelpPath = string.Format("{0}\\{1}\\{2}\\{3}", _configSettingsRootCatalog, _helpPath, "en", _helpFile);
      var helpFileName = FindHelpFile(string.Format("{0}\\{1}\\{2}\\{3}", _configSettingsRootCatalog, _helpPath, _helpLocalID, _helpFile), enHelpPath);

      if (!string.IsNullOrEmpty(helpFileName))
      {
        // A null parent is replaced by the hidden fallback control, so a Windows Forms owner is
        // always available.
        ShowHelp(punkParent ?? _parentControl, helpFileName, topicHelpInfo);
      }
      else
      {
        // Reached only when FindHelpFile found neither candidate, so nothing is shown and only a
        // warning is logged.
        MsgLog.LogWarningMessage("Help file: " + (helpFileName ?? "null") + " did not exist");
      }

      Cursor.Current = prevCursor;
    }

    /// <summary>
    /// Checks the current-language path first and the English path second. Returns null when
    /// neither file exists on disk.
    /// </summary>
    private string FindHelpFile(string helpPath, string enHelpPath)
    {
      if (File.Exists(helpPath))
      {
        return helpPath;
      }
      if (File.Exists(enHelpPath))
      {
        return enHelpPath;
      }
      return null;
    }

    /// <summary>
    /// Returns prefix + "_" + page, or null when the topic is null or empty or maps to an empty
    /// page. Example with prefix "p": "Echogram" gives "p_echogram.html", "MruSetup" gives null,
    /// and an unmapped "Foo" gives "p_Foo".
    /// </summary>
    private string BuildHelpPath(string helpTopic)
    {
      if (!string.IsNullOrEmpty(helpTopic))
      {
        var topic = helpTopic;
        if(_helpTopics.ContainsKey(helpTopic))
        {
          topic = _helpTopics[helpTopic];
        }
        if (topic == null)
          return null;
        // Special case if in dictionary
        if (topic.Length <= 0)
          return null;

        // A null prefix is concatenated as an empty string, giving "_" + page.
        return _helpPrefix + "_" + topic;

      }
      return null;
    }

    /// <summary>
    /// Chooses the Help.ShowHelp overload by topic: a null or empty topic opens the file at its
    /// default page, otherwise it opens at the named topic. A parent that is neither a Windows
    /// Forms nor a WPF control does nothing. Derived classes can override this to change how help
    /// is displayed.
    /// </summary>
    protected virtual void ShowHelp(object parent, string helpFileName, string helpTopic)
    {
      var parentControl = parent as System.Windows.Forms.Control;
      var parentElement = parent as System.Windows.Controls.Control;

      if (parentControl != null)
      {

        if (helpTopic == null)
          Help.ShowHelp(parentControl, helpFileName);
        else if (helpTopic.Length == 0)
          Help.ShowHelp(parentControl, helpFileName);
        else
          Help.ShowHelp(parentControl, helpFileName, helpTopic);
      }
      else if (parentElement != null)
      {
        // A WPF control cannot own a Windows Forms help window, so null is passed as the owner.
        if (helpTopic == null)
          Help.ShowHelp(null, helpFileName);
        else if (helpTopic.Length == 0)
          Help.ShowHelp(null, helpFileName);
        else
          Help.ShowHelp(null, helpFileName, helpTopic);

      }
    }


    /// <summary>
    /// Any string is accepted and used directly as a folder name in the help path. A culture with
    /// no matching folder falls back to "en".
    /// </summary>
    public string LocalID
    {
      get { return _helpLocalID; }
      set { _helpLocalID = value; }
    }

    /// <summary>
    /// Acts only when the sender is a language manager, and copies its culture name into the
    /// language folder used by the next ShowHelp call.
    /// </summary>
    public void OnLanguageChanged(object sender, EventArgs e)
    {
      var changer = sender as ILanguageManager;
      if (changer != null)
      {
        LocalID = changer.CultureName;
      }
    }
  }
}
