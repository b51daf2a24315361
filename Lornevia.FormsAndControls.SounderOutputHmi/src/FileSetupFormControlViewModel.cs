/*
 * Backs a file setup form by binding its properties to storage parameters reached through
 * parameter proxies. OnLoadMenuConfig reads menu XML attributes to show or hide groups of
 * settings. OnAcquireServices gives each proxy its parameter path, adds it to ParameterSet and
 * hooks its change handler, and OnReleaseServices detaches handlers before the base release. Most
 * setters write their proxy at once and set HasChanges, but the maximum file size and the sample
 * range are kept in fields, shown in megabytes or with an auto flag, and written back only in
 * OnAcceptChanges. Incoming ValueChanged events refresh the bound property and its limits, and
 * while raw or processed recording is on, AllowFileConfigurationChange is false.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using EKText = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
  public class FileSetupFormControlViewModel : FormControlViewModel
  {
    /// <summary>
    /// The distance and range groups start Visible, the enum's default value; the line number and
    /// history groups start Collapsed and are shown only by menu config.
    /// </summary>
    private Visibility _distanceSettingsVisibility;
    private Visibility _rangeSettingsVisibility;
    private Visibility _lineNumberSettingsVisibility = Visibility.Collapsed;
    private Visibility _historySettingsVisibility = Visibility.Collapsed;

    /// <summary>
    /// Bound to the form; CheckIfRecording sets it false while raw or processed data is being
    /// recorded.
    /// </summary>
    private bool _allowFileConfigurationChange;
    /// <summary>
    /// Limits and size in whole megabytes, derived from the byte values of the maximum-size
    /// parameter.
    /// </summary>
    private int  _fileMaxSizeMinimumLimit;
    private int  _fileMaxSizeMaximumLimit;
    private int _fileMaxSize;
    private bool _fileMaxSizeAuto;
    /// <summary>
    /// After FileMaxSizeAuto changes, this is the inverse of the auto flag.
    /// </summary>
    private bool _fileMaxSizeEnabled = true;

    /// <summary>
    /// Range limits are copied from parameter attributes; the default is used when leaving auto
    /// with no stored range.
    /// </summary>
    private int _rangeMaximumLimit;
    private int _rangeDefaultValue;
    private int _rangeMinimumLimit;
    private bool _fileSampleRangeEnabled = true;

    /// <summary>
    /// Distance limits come straight from parameter attributes, with no unit conversion.
    /// </summary>
    private double _maxVesselDistanceMinimumLimit;
    private double _maxVesselDistanceMaximumLimit;
    private double _startVesselDistanceMinimumLimit;
    private double _startVesselDistanceMaximumLimit;

    /// <summary>
    /// Set by CheckForIllegalCharacters. The Include flags below are plain fields with no parameter
    /// behind them in this class.
    /// </summary>
    private string _fileNamePrefixToolTip;
    private bool _includeTransducerName;
    private bool _includeStartFrequency;
    private bool _includeEndFrequency;
    private bool _includePulseDuration;
    private bool _includeTransmitPower;

    /// <summary>
    /// Local copy of the sample range and its auto flag; Range reads 0 while auto is on, so a
    /// written value of 0 means auto.
    /// </summary>
    private bool _fileSampleRangeAuto;
    private int _fileSampleRange;

    /// <summary>
    /// Created on first access of BrowseCommand.
    /// </summary>
    private RelayCommand _browseCommand;

    /// <summary>
    /// Bytes per megabyte (2^20). It converts between the byte values of the size parameters and
    /// the megabytes shown in the form.
    /// </summary>
    private const long MegaByte                                          = 1048576;
    /// <summary>
    /// Each proxy is bound to one parameter path in OnAcquireServices and is read or written by the
    /// properties below.
    /// </summary>
    private readonly StringParameterProxy _filePathParameterProxy=new StringParameterProxy();
    private readonly StringParameterProxy _fileNamePrefixParameterProxy=new StringParameterProxy();
    private readonly IntParameterProxy    _fileMaxSizeParameterProxy=new IntParameterProxy();
    private readonly IntParameterProxy    _fileSizeParameterProxy=new IntParameterProxy();
    private readonly DoubleParameterProxy _maxVesselDistanceParameterProxy=new DoubleParameterProxy();
    private readonly IntParameterProxy    _fileSampleRangeParameterProxy=new IntParameterProxy();
    private readonly DoubleParameterProxy _startAtVesselDistanceParameterProxy=new DoubleParameterProxy();
    private readonly IntParameterProxy    _recordRawParameterProxy=new IntParameterProxy();
    private readonly IntParameterProxy    _recordProcessedParameterProxy=new IntParameterProxy();
    private readonly IntParameterProxy    _lineNumberParameterProxy=new IntParameterProxy();
    private readonly IntParameterProxy    _includeLineNumberParameterProxy=new IntParameterProxy();
    private readonly BoolParameterProxy   _historyLoggingParameterProxy=new BoolParameterProxy();

    /// <summary>
    /// Sets the form's help page, name and keyboard use when the view model is built.
    /// </summary>
    public FileSetupFormControlViewModel(IFormService formService) : base(formService)
    {
      HelpId = @"file_setup.html";
      Name = "FileSetupFormControlViewModel";
      UseKeyboard = true;
    }

    /// <summary>
    /// Only the exact values "0" and "1" change anything: "0" hides the distance or range group,
    /// "1" shows the line number or history group, and any other returned value keeps the initial
    /// visibility.
    /// </summary>
    public override void OnLoadMenuConfig(XmlNode menuNode)
    {
      if (XmlUtilities.GetXmlAttribute(menuNode,"distanceSettings") == "0")
      {
        DistanceSettingsVisibility = Visibility.Collapsed;
      }

      if (XmlUtilities.GetXmlAttribute(menuNode, "rangeSettings") == "0")
      {
        RangeSettingsVisibility = Visibility.Collapsed;
      }

      if (XmlUtilities.GetXmlAttribute(menuNode, "lineNumberSettings") == "1")
      {
        LineNumberSettingsVisibility = Visibility.Visible;
      }
      if (XmlUtilities.GetXmlAttribute(menuNode, "historySettings") == "1")
      {
        HistorySettingsVisibility = Visibility.Visible;
      }

      base.OnLoadMenuConfig(menuNode);
    }

    /// <summary>
    /// Each proxy is initialized with a "manager/parameter" path and added to ParameterSet before
    /// its handler is attached. Most paths are under the storage manager.
    /// </summary>
    public override void OnAcquireServices(object[] parameters)
    {
      //Get the File Path Parameter
      ParameterSet.Add(_filePathParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.FilePathString));

      //Get the File Prefix Parameter
      ParameterSet.Add(_fileNamePrefixParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileNamePrefixString));

      //Get the File Sample Ragnge
      ParameterSet.Add(_fileSampleRangeParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.SampleRangeString));

      //Get the rawFileMaxSize Parameter
      ParameterSet.Add(_fileMaxSizeParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileMaxSizeString));

      //Get the fileSizeParameter
      ParameterSet.Add(_fileSizeParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileSizeString));

      //Get the rawFileMaxVesselDistance Parameter
      ParameterSet.Add(_maxVesselDistanceParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileMaxVesselDistanceString));

      //Get the rawFileStartVesselDistance Parameter
      ParameterSet.Add(_startAtVesselDistanceParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileStartVesselDistanceString));

      //Get the recordToFile parameter
      ParameterSet.Add(_recordRawParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.SaveRawDataString));
      // Processed-data recording is read from the output manager, not the storage manager;
      // together with raw recording it feeds CheckIfRecording.
      ParameterSet.Add(_recordProcessedParameterProxy.Initialize(EKText.SounderOutputManagerString + "/" + EKText.RecordProcessedDataString));
      ParameterSet.Add(_lineNumberParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.LineNumberString));
      ParameterSet.Add(_includeLineNumberParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.IncludeLineNumberString));
      // History logging is read from a mode-control path under the window manager.
      ParameterSet.Add(_historyLoggingParameterProxy.Initialize("WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + "/StoreHistory"));

      //Add eventhandlers
      _filePathParameterProxy.ValueChangeEvent           += FilePathOnValueChangeEvent;
      _fileNamePrefixParameterProxy.ValueChangeEvent     += FileNamePrefixParameterProxyOnValueChangeEvent;
      _fileSampleRangeParameterProxy.ValueChangeEvent    += FileSampleRangeParameterProxyOnValueChangeEvent;
      _fileMaxSizeParameterProxy.ValueChangeEvent        += FileMaxSizeParameterProxyOnValueChangeEvent;
      _fileSizeParameterProxy.ValueChangeEvent           += FileSizeParameterProxyOnValueChangeEvent;
      _maxVesselDistanceParameterProxy.ValueChangeEvent  += MaxVesselDistanceParameterProxyOnValueChangeEvent;
      _startAtVesselDistanceParameterProxy.ValueChangeEvent += StartAtVesselDistanceParameterProxyOnValueChangeEvent;
      _recordRawParameterProxy.ValueChangeEvent          += RecordRawParameterProxyOnValueChangeEvent;
      _recordProcessedParameterProxy.ValueChangeEvent    += RecordProcessedParameterProxyOnValueChangeEvent;
      _lineNumberParameterProxy.ValueChangeEvent         += LineNumberParameterProxyOnValueChangeEvent;
      _includeLineNumberParameterProxy.ValueChangeEvent  += IncludeLineNumberParameterProxyOnValueChangeEvent;
      _historyLoggingParameterProxy.ValueChangeEvent += HistoryLoggingParameterProxyOnValueChangeEvent;

      // Set before the base acquisition so that, unless something clears it, the first accept
      // writes the maximum size and the range.
      HasChanges = true;
      base.OnAcquireServices(parameters);
    }

    /// <summary>
    /// Disables file configuration while either the raw or the processed recording parameter reads
    /// 1; with any other value on both, editing is allowed. It runs on every event from the two
    /// recording proxies, whatever the change type.
    /// </summary>
    private void CheckIfRecording()
    {
      if (_recordRawParameterProxy.GetValue() == 1 || _recordProcessedParameterProxy.GetValue()==1)
      {
        AllowFileConfigurationChange = false;
      }
      else
      {
        AllowFileConfigurationChange = true;
      }
    }

    /// <summary>
    /// Shared handler: a ValueChanged event notifies the binding so it re-reads the property, whose
    /// getter reads the proxy; every other change type only marks the form as having changes.
    /// </summary>
    private void GenericOnValueChangeEvent(ValueChangeEventArgs args, string propertyName)
    {
      if (args.changeType == ChangeType.ValueChanged)
      {
        OnPropertyChanged(propertyName);
      }
      else
      {
        HasChanges = true;
      }
    }

    /// <summary>
    /// Detaches the proxy change handlers listed here, then lets the base release services.
    /// </summary>
    public override void OnReleaseServices()
    {
      _filePathParameterProxy.ValueChangeEvent              -= FilePathOnValueChangeEvent;
      _fileNamePrefixParameterProxy.ValueChangeEvent        -= FileNamePrefixParameterProxyOnValueChangeEvent;
      _fileMaxSizeParameterProxy.ValueChangeEvent           -= FileMaxSizeParameterProxyOnValueChangeEvent;
      _fileSizeParameterProxy.ValueChangeEvent              -= FileSizeParameterProxyOnValueChangeEvent;
      _maxVesselDistanceParameterProxy.ValueChangeEvent     -= MaxVesselDistanceParameterProxyOnValueChangeEvent;
      _startAtVesselDistanceParameterProxy.ValueChangeEvent -= StartAtVesselDistanceParameterProxyOnValueChangeEvent;
      _lineNumberParameterProxy.ValueChangeEvent            -= LineNumberParameterProxyOnValueChangeEvent;
      _includeLineNumberParameterProxy.ValueChangeEvent     -= IncludeLineNumberParameterProxyOnValueChangeEvent;
      _historyLoggingParameterProxy.ValueChangeEvent        -= HistoryLoggingParameterProxyOnValueChangeEvent;
      base.OnReleaseServices();
    }

    /// <summary>
    /// Only the maximum size and the sample range are written here; the other settings reach their
    /// proxies in their setters. An auto maximum size is written as 0. Otherwise megabytes are
    /// turned back into bytes, e.g. 50 becomes 52428800. Range already returns 0 while auto is on.
    /// HasChanges is cleared before the base accept runs.
    /// </summary>
    public override bool OnAcceptChanges()
    {
      if (HasChanges)
      {
        //Save File Max Size
        if (FileMaxSizeAuto == true)
        {
          _fileMaxSizeParameterProxy.SetValue((0));
        }
        else
        {
          _fileMaxSizeParameterProxy.SetValue((int)(FileMaxSize * MegaByte));
        }

        //Save File Sample Range
        _fileSampleRangeParameterProxy.SetValue(Range);

        //Reset HasChanges
        HasChanges = false;
      }

      return base.OnAcceptChanges();
    }

    #region EventHandlers

    /// <summary>
    /// Converts byte values to whole megabytes by integer division. The minimum limit is at least
    /// 1: a minimum of 5242880 bytes gives 5, and 1048576 or less gives 1. A stored value under
    /// 1048576 bytes divides to 0 and is treated as auto, which shows the maximum limit as the
    /// size. Other change types go to the shared handler.
    /// </summary>
    private void FileMaxSizeParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      if (args.changeType == ChangeType.ValueChanged)
      {
        if ((int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value / MegaByte > 1)
        {
          FileMaxSizeMinimumLimit = (int)((int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value / MegaByte);
        }
        else
        {
          FileMaxSizeMinimumLimit = 1;
        }
        FileMaxSizeMaximumLimit = (int)((int)args.Attributes[ParameterText.ParamAttributes.Maximum].Value / MegaByte);
        FileMaxSize          = (int)((int)args.parameterValue / MegaByte);
        FileMaxSizeAuto = FileMaxSize == 0;
        // FileMaxSizeAuto's setter resets the size only when the flag changes. This line also
        // covers auto being on already, so the size follows a new maximum.
        if (FileMaxSizeAuto)
        {
          FileMaxSize = FileMaxSizeMaximumLimit;
        }
      }
      else
      {
        GenericOnValueChangeEvent(args, "FileMaxSize");
      }
    }

    private void FileNamePrefixParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      GenericOnValueChangeEvent(args, "FileNamePrefix");
    }

    /// <summary>
    /// Limits and default come from the parameter attributes, with floors. A minimum at or below 1
    /// becomes 1, and a default at or below 1 becomes 100.
    /// </summary>
    private void FileSampleRangeParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      if (args.changeType == ChangeType.ValueChanged)
      {
        if ((int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value > 1)
        {
          RangeMinimumLimit = (int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
        }
        else
        {
          RangeMinimumLimit = 1;
        }

        if ((int)args.Attributes[ParameterText.ParamAttributes.Default].Value > 1)
        {
          RangeDefaultValue = (int)args.Attributes[ParameterText.ParamAttributes.Default].Value;
        }
        else
        {
          RangeDefaultValue = 100;
        }

        RangeMaximumLimit = (int)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
        // A stored 0 sets RangeAuto through the Range setter. The field keeps its old value, so
        // leaving auto can restore it. A nonzero value clears auto first so the setter takes it.
        if ((int)args.parameterValue != 0)
        {
          RangeAuto = false;
        }
        // Example: a stored 0 with the field still 0 runs Range = 0, then RangeAuto = true, whose
        // setter calls Range = RangeDefaultValue. With auto on, that call stores nothing, so
        // unticking auto later stores the default, e.g. 100.
        Range = (int)args.parameterValue;
      }
      else
      {
        GenericOnValueChangeEvent(args, "Range");
      }
    }

    private void FilePathOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      GenericOnValueChangeEvent(args, "FilePath");
    }

    /// <summary>
    /// Updates the start distance limits before the shared handler, so the limits are already in
    /// place when the bound value is refreshed.
    /// </summary>
    private void StartAtVesselDistanceParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      if (args.changeType == ChangeType.ValueChanged)
      {
        StartVesselDistanceMinimumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
        StartVesselDistanceMaximumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
        
      }
      GenericOnValueChangeEvent(args, "StartVesselDistance");
    }

    /// <summary>
    /// Same pattern as the start distance handler, for the maximum distance and its limits.
    /// </summary>
    private void MaxVesselDistanceParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      if (args.changeType == ChangeType.ValueChanged)
      {
        MaxVesselDistanceMinimumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
        MaxVesselDistanceMaximumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
      }
      GenericOnValueChangeEvent(args, "MaxVesselDistance");
    }

    /// <summary>
    /// The current file size has no limits to update; it is only refreshed or flagged.
    /// </summary>
    private void FileSizeParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      GenericOnValueChangeEvent(args, "CurrentFileSize");
    }

    private void LineNumberParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      GenericOnValueChangeEvent(args, "LineNumber");
    }

    private void IncludeLineNumberParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      GenericOnValueChangeEvent(args, "IncludeLineNumber");
    }

    /// <summary>
    /// A change to the processed recording flag re-evaluates whether file configuration may be
    /// edited.
    /// </summary>
    private void RecordProcessedParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      CheckIfRecording();
    }

    /// <summary>
    /// A change to the raw recording flag re-evaluates whether file configuration may be edited.
    /// </summary>
    private void RecordRawParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      CheckIfRecording();
    }

    /// <summary>
    /// History logging is a bool parameter but uses the same shared handling.
    /// </summary>
    private void HistoryLoggingParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      GenericOnValueChangeEvent(args, "HistoryLogging");
    }

    #endregion EventHandlers


    #region Properties

    /// <summary>
    /// Created once on first access and cached; the command ignores its parameter and runs
    /// BrowseDirectory.
    /// </summary>
    public RelayCommand BrowseCommand
    {
      get
      {
        return _browseCommand ?? (_browseCommand = new RelayCommand(
                       param =>
                       {
                         BrowseDirectory();
                       }));
      }
    }

    /// <summary>
    /// Opens a folder browser at the current path. Only OK writes the chosen folder through
    /// FilePath, which updates the parameter at once; cancelling leaves the path unchanged.
    /// </summary>
    private void BrowseDirectory()
    {
      FolderBrowserDialog dialog = new FolderBrowserDialog();
      dialog.SelectedPath = FilePath;
      DialogResult result = dialog.ShowDialog();
      if (result == DialogResult.OK)
      {
        FilePath = dialog.SelectedPath;
      }
    }

    /// <summary>
    /// Reads and writes the path parameter directly, so a change is stored immediately, not on
    /// accept.
    /// </summary>
    public string FilePath
    {
      get
      {
        return _filePathParameterProxy.GetValue();
      }
      set
      {
        _filePathParameterProxy.SetValue(value);
        HasChanges = true;
        OnPropertyChanged("FilePath");
      }
    }

    /// <summary>
    /// The value is cleaned before it is stored: illegal file name characters are removed and the
    /// tooltip is updated, e.g. "run:01" is stored as "run01".
    /// </summary>
    public string FileNamePrefix
    {
      get
      {
        return _fileNamePrefixParameterProxy.GetValue();
      }
      set
      {
        string tempValue = value;
        CheckForIllegalCharacters(ref tempValue);
        _fileNamePrefixParameterProxy.SetValue(tempValue);
        OnPropertyChanged("FileNamePrefix");
        HasChanges = true;
      }
    }

    /// <summary>
    /// Reads 0 while auto is on. Setting stores the value only when auto is off and the value
    /// differs.
    /// </summary>
    public int Range
    {
      get
      {
        if (_fileSampleRangeAuto)
        {
          return 0;
        }
        else
        {
          return _fileSampleRange;
        }
      }
      set
      {
        if (_fileSampleRangeAuto==false)
        {
          if (_fileSampleRange != value)
          {
            _fileSampleRange = value;
            HasChanges = true;
            OnPropertyChanged("Range");
          }
        }
        // Zero is the auto marker, so it turns auto on even when auto was off and the field was
        // just set to 0.
        if (value == 0)
        {
          RangeAuto = true;
        }
      }
    }

    public bool RangeEnabled
    {
      get
      {
        return _fileSampleRangeEnabled;
      }
      set
      {
        _fileSampleRangeEnabled = value;
        OnPropertyChanged("RangeEnabled");
      }
    }

    /// <summary>
    /// When the flag changes, a range field of 0 is replaced by RangeDefaultValue through Range.
    /// That store takes effect only when auto is being turned off, since Range ignores values while
    /// auto is on. The range input is enabled exactly when auto is off.
    /// </summary>
    public bool RangeAuto
    {
      get
      {
        return _fileSampleRangeAuto;
      }
      set
      {
        if (_fileSampleRangeAuto != value)
        {
          _fileSampleRangeAuto = value;
          if (_fileSampleRange == 0)
          {
            Range = RangeDefaultValue;
          }
          RangeEnabled = !_fileSampleRangeAuto;
          HasChanges = true;
          OnPropertyChanged("RangeAuto");
        }
      }
    }

    /// <summary>
    /// Size in megabytes; it marks changes and notifies only when the value differs.
    /// </summary>
    public int FileMaxSize
    {
      get
      {
        return _fileMaxSize;
      }
      set
      {
        if (_fileMaxSize != value)
        {
          _fileMaxSize = value;
          HasChanges = true;
          OnPropertyChanged("FileMaxSize");
        }
      }
    }

    public bool FileMaxSizeEnabled
    {
      get
      {
        return _fileMaxSizeEnabled;
      }
      set
      {
        _fileMaxSizeEnabled = value;
        OnPropertyChanged("FileMaxSizeEnabled");
      }
    }

    /// <summary>
    /// Turning auto on sets the size to the maximum limit and disables the size input. Turning it
    /// off enables the input and keeps the last size. Nothing happens when the value is unchanged.
    /// </summary>
    public bool FileMaxSizeAuto
    {
      get
      {
        return _fileMaxSizeAuto;
      }
      set
      {
        if (_fileMaxSizeAuto != value)
        {
          _fileMaxSizeAuto = value;
          if (_fileMaxSizeAuto)
          {
            FileMaxSize = FileMaxSizeMaximumLimit;
          }

          FileMaxSizeEnabled = !_fileMaxSizeAuto;
          HasChanges = true;
          OnPropertyChanged("FileMaxSizeAuto");
        }
      }
    }

    /// <summary>
    /// Reads the file size parameter as it is; the setter writes the proxy but does not set
    /// HasChanges.
    /// </summary>
    public int CurrentFileSize
    {
      get
      {
        return _fileSizeParameterProxy.GetValue();
      }
      set
      {
        _fileSizeParameterProxy.SetValue(value);
        OnPropertyChanged("CurrentFileSize");
      }
    }

    /// <summary>
    /// Distances are written to their proxies immediately and mark the form as changed.
    /// </summary>
    public double MaxVesselDistance
    {
      get
      {
        return _maxVesselDistanceParameterProxy.GetValue();
      }
      set
      {
        _maxVesselDistanceParameterProxy.SetValue(value);
        HasChanges = true;
        OnPropertyChanged("MaxVesselDistance");
      }
    }

    public double StartVesselDistance
    {
      get
      {
        return _startAtVesselDistanceParameterProxy.GetValue();
      }
      set
      {
        _startAtVesselDistanceParameterProxy.SetValue(value);
        HasChanges = true;
        OnPropertyChanged("StartVesselDistance");
      }
    }

    /// <summary>
    /// The distance and range visibility setters also set HasChanges; the line number and history
    /// visibility setters only notify.
    /// </summary>
    public Visibility DistanceSettingsVisibility
    {
      get 
      { 
        return _distanceSettingsVisibility; 
      }
      set 
      { 
        _distanceSettingsVisibility = value;
        HasChanges = true;
        OnPropertyChanged("DistanceSettingsVisibility");
      }
    }

    public Visibility RangeSettingsVisibility
    {
      get
      {
        return _rangeSettingsVisibility;
      }
      set
      {
        _rangeSettingsVisibility = value;
        HasChanges = true;
        OnPropertyChanged("RangeSettingsVisibility");
      }
    }

    /// <summary>
    /// Plain notifying property whose value comes from CheckIfRecording.
    /// </summary>
    public bool AllowFileConfigurationChange
    {
      get
      {
        return _allowFileConfigurationChange;
      }
      set
      {
        _allowFileConfigurationChange = value;
        OnPropertyChanged("AllowFileConfigurationChange");
      }
    }

    /// <summary>
    /// The limit properties are set from parameter attributes by the handlers and only notify the
    /// binding.
    /// </summary>
    public int FileMaxSizeMinimumLimit
    {
      get
      {
        return _fileMaxSizeMinimumLimit;
      }
      set
      {
        _fileMaxSizeMinimumLimit = value;
        OnPropertyChanged("FileMaxSizeMinimumLimit");
      }
    }

    public int FileMaxSizeMaximumLimit
    {
      get
      {
        return _fileMaxSizeMaximumLimit;
      }
      set
      {
        _fileMaxSizeMaximumLimit = value;
        OnPropertyChanged("FileMaxSizeMaximumLimit");
      }
    }

    public int RangeMinimumLimit
    {
      get
      {
        return _rangeMinimumLimit;
      }
      set
      {
        _rangeMinimumLimit = value;
        OnPropertyChanged("RangeMinimumLimit");
      }
    }

    public int RangeDefaultValue
    {
      get
      {
        return _rangeDefaultValue;
      }
      set
      {
        _rangeDefaultValue = value;
        OnPropertyChanged("RangeDefaultValue");
      }
    }

    public int RangeMaximumLimit
    {
      get
      {
        return _rangeMaximumLimit;
      }
      set
      {
        _rangeMaximumLimit = value;
        OnPropertyChanged("RangeMaximumLimit");
      }
    }

    public double MaxVesselDistanceMinimumLimit
    {
      get
      {
        return _maxVesselDistanceMinimumLimit;
      }
      set
      {
        _maxVesselDistanceMinimumLimit = value;
        OnPropertyChanged("MaxVesselDistanceMinimumLimit");
      }
    }

    public double MaxVesselDistanceMaximumLimit
    {
      get
      {
        return _maxVesselDistanceMaximumLimit;
      }
      set
      {
        _maxVesselDistanceMaximumLimit = value;
        OnPropertyChanged("MaxVesselDistanceMaximumLimit");
      }
    }

    public double StartVesselDistanceMinimumLimit
    {
      get
      {
        return _startVesselDistanceMinimumLimit;
      }
      set
      {
        _startVesselDistanceMinimumLimit = value;
        OnPropertyChanged("StartVesselDistanceMinimumLimit");
      }
    }

    public double StartVesselDistanceMaximumLimit
    {
      get
      {
        return _startVesselDistanceMaximumLimit;
      }
      set
      {
        _startVesselDistanceMaximumLimit = value;
        OnPropertyChanged("StartVesselDistanceMaximumLimit");
      }
    }

    /// <summary>
    /// Set by CheckForIllegalCharacters; it is empty when the last prefix had no illegal
    /// characters.
    /// </summary>
    public string FileNamePrefixToolTip
    {
      get
      {
        return _fileNamePrefixToolTip;
      }
      set
      {
        _fileNamePrefixToolTip = value;
        OnPropertyChanged("FileNamePrefixToolTip");
      }
    }

    /// <summary>
    /// The Include flags only hold and notify a local value; no proxy stores them.
    /// </summary>
    public bool IncludeTransducerName
    {
      get
      {
        return _includeTransducerName;
      }
      set
      {
        _includeTransducerName = value;
        OnPropertyChanged("IncludeTransducerName");
      }
    }

    public bool IncludeStartFrequency
    {
      get
      {
        return _includeStartFrequency;
      }
      set
      {
        _includeStartFrequency = value;
        OnPropertyChanged("IncludeStartFrequency");
      }
    }

    public bool IncludeEndFrequency
    {
      get
      {
        return _includeEndFrequency;
      }
      set
      {
        _includeEndFrequency = value;
        OnPropertyChanged("IncludeEndFrequency");
      }
    }

    public bool IncludePulseDuration
    {
      get
      {
        return _includePulseDuration;
      }
      set
      {
        _includePulseDuration = value;
        OnPropertyChanged("IncludePulseDuration");
      }
    }

    public bool IncludeTransmitPower
    {
      get
      {
        return _includeTransmitPower;
      }
      set
      {
        _includeTransmitPower = value;
        OnPropertyChanged("IncludeTransmitPower");
      }
    }

    /// <summary>
    /// Starts Collapsed; OnLoadMenuConfig makes it Visible when the menu attribute is "1".
    /// </summary>
    public Visibility LineNumberSettingsVisibility
    {
      get
      {
        return _lineNumberSettingsVisibility;
      }
      set
      {
        _lineNumberSettingsVisibility = value;
        OnPropertyChanged("LineNumberSettingsVisibility");
      }
    }

    /// <summary>
    /// Integer parameter read and written through its proxy immediately; each set marks the form as
    /// changed.
    /// </summary>
    public int IncludeLineNumber
    {
      get
      {
        return _includeLineNumberParameterProxy.GetValue();
      }
      set
      {
        _includeLineNumberParameterProxy.SetValue(value);
        HasChanges = true;
        OnPropertyChanged("IncludeLineNumber");
      }
    }

    /// <summary>
    /// Written to the storage manager parameter at once; each set marks the form as changed.
    /// </summary>
    public int LineNumber
    {
      get
      {
        return _lineNumberParameterProxy.GetValue();
      }
      set
      {
        _lineNumberParameterProxy.SetValue(value);
        HasChanges = true;
        OnPropertyChanged("LineNumber");
      }
    }

    /// <summary>
    /// Starts Collapsed; OnLoadMenuConfig makes it Visible when the menu attribute is "1".
    /// </summary>
    public Visibility HistorySettingsVisibility
    {
      get
      {
        return _historySettingsVisibility;
      }
      set
      {
        _historySettingsVisibility = value;
        OnPropertyChanged("HistorySettingsVisibility");
      }
    }

    /// <summary>
    /// Writes the window manager parameter at once and marks the form as changed.
    /// </summary>
    public bool HistoryLogging
    {
      get
      {
        return _historyLoggingParameterProxy.GetValue();
      }
      set
      {
        _historyLoggingParameterProxy.SetValue(value);
        HasChanges = true;
        OnPropertyChanged("HistoryLogging");
      }
    }

    #endregion Properties


    /// <summary>
    /// Resets the tooltip, then for each of the nine characters removes every occurrence from text
    /// and sets the tooltip if that character was found. Example: "a/b?c" becomes "abc" with the
    /// tooltip "Invalid Characters", while text without them comes back unchanged with an empty
    /// tooltip. The cleaned text is returned through the ref parameter.
    /// </summary>
    private void CheckForIllegalCharacters(ref string text)
    {
      string[] illegalChars = { "/", "\\", ":", "*", "?", "\"", "<", ">", "|" };
      FileNamePrefixToolTip = "";
      foreach (string s in illegalChars)
      {
        if (text.Contains(s))
        {
          FileNamePrefixToolTip = "Invalid Characters";
        }
        text = text.Replace(s, "");
      }
    }
  }
}
