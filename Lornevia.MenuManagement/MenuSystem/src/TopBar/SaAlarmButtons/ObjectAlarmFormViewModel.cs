/*
 * A view model for a form that shows and edits the Sa alarm: its first limit, whether it is
 * disabled, whether its sound is on, and the pings causing alarms. AcquireServices gets the alarm
 * operation, subscribes to its change events and copies its current values into bindable
 * properties, and ReleaseServices removes those handlers. User edits and incoming events set
 * ApplyIsEnabled, and AcceptChanges writes the properties back to the alarm operation. As a data
 * source observer it moves its parameter subscription to each newly active server application, and
 * it can launch the advanced ping form or an alarm dialog built from inline XML.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
  public class ObjectAlarmFormViewModel : FormViewModel, IDataSourceObserver
  {
    private IAlarmOperation _alarmOperation;
    RelayCommand _openAdvancedPingDialogCommand;
    RelayCommand _openObjectAlarmDialogCommand;
    bool _alarmIsDisabled;
    bool _alarmSoundIsOn;
    bool _pingIsSelected;
    double _alarmLimitMaximum;
    IParamStg _paramStg;
    ObservableCollection<string> _pingsCausingAlarms = new ObservableCollection<string>();
    string _selectedPing = String.Empty;
    /// <summary>
    /// Bound to "PingModeManager/SelectedPing_Name" in InitializeParameters and used only to hand a
    /// ping to the advanced ping form.
    /// </summary>
    readonly StringParameterProxy _selectedPingParameter = new StringParameterProxy();
    /// <summary>
    /// Prefix subscribed in InitializeParameters until NotifyActiveSourceChanged replaces it.
    /// </summary>
    string _serverApplicationPrefix = "Local";
    IDataSourceManager _dataSourceManager;

    public ObjectAlarmFormViewModel()
    {
      HelpId = "ObjectAlarm";
    }

    public double AlarmLimitMaximum
    {
      get { return _alarmLimitMaximum; }
      // Each of these setters marks the form as having changes to apply; AcquireServices clears
      // that flag after loading the initial values through them.
      set
      {
        _alarmLimitMaximum = value;
        Notify("AlarmLimitMaximum");
        ApplyIsEnabled = true;
      }
    }

    public bool AlarmIsDisabled
    {
      get { return _alarmIsDisabled; }
      set
      {
        _alarmIsDisabled = value;
        Notify("AlarmIsDisabled");
        ApplyIsEnabled = true;
      }
    }

    public bool AlarmSoundIsOn
    {
      get { return _alarmSoundIsOn; }
      set
      {
        _alarmSoundIsOn = value;
        Notify("AlarmSoundIsOn");
        ApplyIsEnabled = true;
      }
    }

    public ObservableCollection<string> PingsCausingAlarms
    {
      get { return _pingsCausingAlarms; }
      set
      {
        _pingsCausingAlarms = value;
        Notify("PingsCausingAlarms");
      }
    }

    public RelayCommand OpenAdvancedPingDialogCommand
    {
      get
      {
        // Created on first access; the lambda reads SelectedPing when the command runs, not when
        // it is created.
        return _openAdvancedPingDialogCommand ?? (_openAdvancedPingDialogCommand = new RelayCommand(param => OpenAdvancedPingDialog(SelectedPing)));
      }
    }

    public RelayCommand OpenObjectAlarmDialogCommand
    {
      get
      {
        return _openObjectAlarmDialogCommand ?? (_openObjectAlarmDialogCommand = new RelayCommand(param => OpenObjectAlarmDialog()));
      }
    }

    public string SelectedPing
    {
      get { return _selectedPing; }
      set
      {
        _selectedPing = value;
        // A null or empty selection counts as no ping selected.
        PingIsSelected = !string.IsNullOrEmpty(value);
        Notify("SelectedPing");
      }
    }

    public bool PingIsSelected
    {
      get { return _pingIsSelected; }
      set
      {
        _pingIsSelected = value;
        Notify("PingIsSelected");
      }
    }

    public void OpenAdvancedPingDialog(string pingCausingAlarm)
    {
      // Saves the shared selected-ping value, sets and accepts the chosen ping so the launched
      // form can read it, then restores and accepts the old value once Launch returns.
      string currentSelectedPing = _selectedPingParameter.GetValue();
      _selectedPingParameter.SetValue(pingCausingAlarm);
      _selectedPingParameter.AcceptChanges();
      FormLauncher.Launch("PingModeManager.dll", "Lornevia.OperationControl.PingModeManager.AdvancedPingConfiguration");

      _selectedPingParameter.SetValue(currentSelectedPing);
      _selectedPingParameter.AcceptChanges();
    }

    void OpenObjectAlarmDialog()
    {
      var xmlDoc = new XmlDocument();
      // Builds a button description whose Dialog element names the generic form to host the
      // ObjectAlarm control appended below.
      xmlDoc.LoadXml(@"
              <Button name='TransceiverInstallation_Generic'>
                <Dialog path='Bin\CommonWpfForms.dll' type='Lornevia.FormsAndControls.CommonWpfForms.GeneralForms.LorneviaForm'>
                </Dialog>
              </Button>
            ");
      var dialog = xmlDoc.SelectSingleNode("Button/Dialog");
      if (dialog != null)
      {
        var windowManager = ServiceProvider.GetService(typeof(IWindowManager)) as IWindowManager;
        if (windowManager != null)
        {
          var menuSystem = windowManager.MenuSystem;
          if (menuSystem != null)
          {
            // Takes the ObjectAlarm user control node from the menu system and deep-imports it so
            // it belongs to xmlDoc and can be appended under Dialog.
            var controlNode = xmlDoc.ImportNode(menuSystem.GetNode("UserControl", "controlName='ObjectAlarm'"), true);
            if (controlNode != null)
            {
              dialog.AppendChild(controlNode);
              var dialogHelper = new DialogHelper(null, xmlDoc.SelectSingleNode("Button"), ServiceProvider);
              // Uses the storage created in LoadState.
              dialogHelper.LaunchDialog(_paramStg);
            }
          }
        }
      }
    }

    protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
    {
      var processProxyManager = serviceProvider.GetService(typeof(IProcessProxyManager)) as IProcessProxyManager;
      if (processProxyManager != null)
      {
        if (processProxyManager.AlarmManager != null)
        {
          _alarmOperation = processProxyManager.AlarmManager.GetAlarmOperation(AlarmType.Sa);
        }

        if (_alarmOperation != null)
        {
          // A true first parameter turns the sound off before the values are read, so
          // AlarmSoundIsOn then shows false.
          if (parameters.Length > 0 && (bool)parameters[0])
          {
            //label button is clicked by user, so turn off alarm sound
            _alarmOperation.IsSoundEnabled = false;
          }
          // Handlers are attached before the current values are read.
          AddAlarmAdapterEventHandlers(true);
          AlarmLimitMaximum = _alarmOperation.FirstLimit;
          AlarmIsDisabled = (_alarmOperation.AlarmState == AlarmState.Disabled);
          AlarmSoundIsOn = _alarmOperation.IsSoundEnabled;
          UnpackPingsCausingAlarms(_alarmOperation.ElementsCausingAlarm);

        }
      }

      var dataSourceManager = serviceProvider.GetService(typeof(IDataSourceManager)) as IDataSourceManager;
      if (dataSourceManager != null)
      {
        dataSourceManager.AddDataSourceObserver(this);
        _dataSourceManager = dataSourceManager;
      }

      // The property setters above each set ApplyIsEnabled, so this reset makes the form open with
      // nothing to apply.
      ApplyIsEnabled = false;

      base.AcquireServices(serviceProvider, parameters);
    }

    void AddAlarmAdapterEventHandlers(bool add)
    {
      // Nothing to attach or detach when no alarm operation was obtained.
      if (_alarmOperation == null)
      {
        return;
      }
      if (add)
      {
        _alarmOperation.OnFirstLimit += FirstAlarmLimitChanged;
        _alarmOperation.OnAlarmState += AlarmAdapterOnObjectAlarmState;
        _alarmOperation.OnElementsCausingAlarm += AlarmAdapterOnObjectAlarmPingsCausingAlarms;
      }
      else
      {
        _alarmOperation.OnFirstLimit -= FirstAlarmLimitChanged;
        _alarmOperation.OnAlarmState -= AlarmAdapterOnObjectAlarmState;
        _alarmOperation.OnElementsCausingAlarm -= AlarmAdapterOnObjectAlarmPingsCausingAlarms;
      }
    }

    internal void UnpackPingsCausingAlarms(AlarmElement[] objectAlarmPingsCausingAlarms)
    {
      // A null array leaves the list as it is, while an empty array clears it.
      if (objectAlarmPingsCausingAlarms == null)
        return;

      _pingsCausingAlarms.Clear();
      foreach (AlarmElement ping in objectAlarmPingsCausingAlarms)
      {
        // Entries read name and index joined by a colon, e.g. element "P1" with index 3 gives
        // "P1:3".
        _pingsCausingAlarms.Add(ping.ElementName + ":" + ping.Index);
      }
    }

    void AlarmAdapterOnObjectAlarmPingsCausingAlarms(AlarmElement[] alarmPings)
    {
      UnpackPingsCausingAlarms(alarmPings);
      ApplyIsEnabled = true;
    }

    void AlarmAdapterOnObjectAlarmState(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.AlarmState alarmStateEventArgs)
    {
      // Only Disabled maps to true; every other state counts as enabled.
      var newAlarmState = alarmStateEventArgs == AlarmState.Disabled;
      if (AlarmIsDisabled != newAlarmState)
      {
        AlarmIsDisabled = newAlarmState;
        ApplyIsEnabled = true;
      }
    }

    void FirstAlarmLimitChanged(double alarmLimit)
    {
      // Differences of 0.01 or less are ignored: with 5.0 shown, 5.005 changes nothing but 5.02 is
      // applied.
      if (Math.Abs(AlarmLimitMaximum - alarmLimit) > 0.01)
      {
        AlarmLimitMaximum = alarmLimit;
        ApplyIsEnabled = true;
      }
    }

    protected override bool AcceptChanges()
    {
      if (_alarmOperation != null)
      {
        _alarmOperation.FirstLimit = AlarmLimitMaximum;
        // When not disabled, only a Disabled state is moved to Ok; any other current state is left
        // as it is.
        if (AlarmIsDisabled)
          _alarmOperation.AlarmState = AlarmState.Disabled;

        else if (_alarmOperation.AlarmState == AlarmState.Disabled)
          _alarmOperation.AlarmState = AlarmState.Ok;

        _alarmOperation.IsSoundEnabled = AlarmSoundIsOn;
      }
      return base.AcceptChanges();
    }

    protected override void ReleaseServices()
    {
      // Detaches the handlers attached in AcquireServices.
      AddAlarmAdapterEventHandlers(false);
      if (_dataSourceManager != null)
      {
        _dataSourceManager.RemoveDataSourceObserver(this);
        _dataSourceManager = null;
      }
      base.ReleaseServices();
    }

    public override void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
    {
      // Kept for OpenObjectAlarmDialog, which passes it to the launched dialog.
      _paramStg = new Lornevia.CommonAndInterfaces.Utility.ParamStg(pUnkStateContext);
      base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
    }

    protected override void InitializeParameters()
    {
      ParameterSet.Add(_selectedPingParameter.Initialize("PingModeManager/SelectedPing_Name"));
      // Subscribes with the current prefix, "Local" unless a source change came first.
      ParameterSet.Subscribe(_serverApplicationPrefix);
      base.InitializeParameters();
    }

    public void NotifyActiveSourceChanged(string bstrServerApplication)
    {
      _serverApplicationPrefix = bstrServerApplication;
      // The old subscription is dropped before subscribing with the new server application prefix.
      ParameterSet.Unsubscribe();
      ParameterSet.Subscribe(_serverApplicationPrefix);
    }
  }

}
