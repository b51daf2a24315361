/*
 * Hosts the options-dialog page that lists the output destinations of one data type. Subclasses
 * set DataType, the display name and the child view model type in their constructors, and
 * OnAcquireServices later uses DataType to load the collector configuration from the output
 * manager. Each configured output becomes an item in the dialog group named by the form service,
 * built as a BaseOutputFormControl node bound to ChildViewModelName. The add command turns the
 * selected output type into a default configuration, opens the generic form on it and registers it
 * with the output manager before adding its item, and port list changes rebuild the items of
 * matching outputs with re-resolved port names.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.CommHelpers;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.LanguageManagement.LanguageTexts;
using Properties = Lornevia.LanguageManagement.LanguageTexts.Properties;
using Lornevia.SensorIoManagement.SensorMMI;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    public class GeneralOutputFormControlViewModel : FormControlViewModel
    {
        #region Fields

        List<string> _availableOutputTypes;

        IOutputManager _sounderOutputManager;
        protected IPortListManager _portListManager;
        IOperationControl _operationControl;
        /// <summary>
        /// Dialog group that every item is added to and removed from; it stays null when the
        /// constructor gets a null form service.
        /// </summary>
        readonly string _group;

        /// <summary>
        /// Type name of the view model that item nodes are bound to; it is read each time a node is
        /// built, so overrides must set it before MakeBaseOutputXmlNode runs.
        /// </summary>
        protected string ChildViewModelName;
        /// <summary>
        /// Key passed to the output manager and compared with each collector's DataTypeName;
        /// subclasses must set it before OnAcquireServices runs.
        /// </summary>
        protected string DataType = string.Empty;
        protected string DataTypeLongName = string.Empty;

        RelayCommand _addOutputCommand;
        string _filePath;
        int _fileMaxSize;
        string _outputTypeString;
        bool _addEnabled;

        #endregion



        public GeneralOutputFormControlViewModel(IFormService formService)
                : base(formService)
        {
            HelpId = "processed_data_output.html";
            Name = "GeneralOutputFormControlViewModel";
            ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.BaseOutputFormControlViewModel";

            if (null != formService) _group = formService.Group;
        }

        #region FormControlViewModel members

        public override void OnAcquireServices(object[] parameters)
        {
            // Without the output manager the method returns early, so nothing is loaded, the port
            // list event is not subscribed and the base acquire is skipped.
            _sounderOutputManager = ServiceProvider.GetService(typeof(IOutputManager)) as IOutputManager;
            _portListManager = new PortListManager(ServiceProvider);

            if (null == _sounderOutputManager) return;
            if (null == _portListManager) return;

            try
            {
                // Loads the file settings, the selectable output types and the outputs already
                // configured for this DataType.
                CollectorConfiguration collectorConfig = _sounderOutputManager.GetCollectorConfigurationByDataType(DataType);
                if (null != collectorConfig)
                {
                    FilePath = collectorConfig.FilePath;
                    FileMaxSize = collectorConfig.FileSizeMb;

                    // Each type name passes through TranslateOutputType, so the list holds display
                    // names; a null list leaves AvailableOutputTypes unchanged.
                    if (null != collectorConfig.AvailableOutputTypes)
                        AvailableOutputTypes = collectorConfig.AvailableOutputTypes.Select(ot => TranslateOutputType(ot)).ToList();

                    if (null != collectorConfig.ConfiguredOutputConfigurations)
                        foreach (BaseOutputConfiguration outputConfig in collectorConfig.ConfiguredOutputConfigurations)
                        {
                            // Existing outputs are added without opening a form, each under its
                            // own OutputName.
                            AddOutputToOptionsDialog(outputConfig);
                        }
                }
            }
            catch (Exception except)
            {
                // Errors while reading the configuration are only logged at debug level, so the
                // page still subscribes and finishes acquiring with whatever was loaded before the
                // failure.
                MsgLog.LogDebugMessage(except.ToString());
            }

            _portListManager.PortListChanged += PortManagerListPortListChanged;

            // Marks the page as changed on every acquire; OnAcceptChanges clears the flag again.
            HasChanges = true;

            _operationControl = ServiceProvider.GetService(typeof(IOperationControl)) as IOperationControl;

            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            // Undoes the subscription made in OnAcquireServices so the port list manager stops
            // calling this instance.
            _portListManager.PortListChanged -= PortManagerListPortListChanged;
            base.OnReleaseServices();
        }

        /// <summary>
        /// Builds the dialog item node from the given name and the current ChildViewModelName.
        /// </summary>
        private XmlNode MakeBaseOutputXmlNode(string name)
        {
            return MakeUserControlXmlNode(name, "SounderOutputHmi.dll", "Lornevia.FormsAndControls.SounderOutputHmi.BaseOutputFormControl", ChildViewModelName);
        }

        public override bool OnAcceptChanges()
        {
            if (HasChanges)
            {
                HasChanges = false;
            }

            return base.OnAcceptChanges();
        }

        #endregion FormControlViewModel members


        /// <summary>
        /// Rebuilds the dialog items for the outputs of one collector; collectors of other data
        /// types are ignored.
        /// </summary>
        private void PortManagerListPortListChangedOutputs(CollectorConfiguration outputCollector)
        {
            if (null == outputCollector) return;
            if (outputCollector.DataTypeName != DataType) return;

            if (null != outputCollector.ConfiguredOutputConfigurations)
                foreach (BaseOutputConfiguration outputConfig in outputCollector.ConfiguredOutputConfigurations)
                {
                    // The stored original port name is converted to its display form and back
                    // through the port list manager, so PortName follows the new port list; the
                    // item is then removed and appended at the end of the group.
                    string displayName = _portListManager.TranslateDisplayIO(outputConfig.OriginalPortName);
                    OptionsDialogManager.RemoveItemFromGroup(_group, outputConfig.OutputName);
                    outputConfig.PortName = _portListManager.TranslateIO(displayName);
                    XmlNode xmlNode = MakeBaseOutputXmlNode(outputConfig.OutputName);
                    OptionsDialogManager.AddItemToGroup(_group, xmlNode, AddPosition.Last);
                }
        }

        /// <summary>
        /// Runs on port list changes and passes every collector from the output manager on, leaving
        /// the filter in PortManagerListPortListChangedOutputs to keep only this DataType.
        /// </summary>
        void PortManagerListPortListChanged(object sender, EventArgs e)
        {
            CollectorConfiguration[] collectorConfiguration = _sounderOutputManager.CollectorConfigurationList;
            if (null == collectorConfiguration) return;
            foreach (CollectorConfiguration outputCollector in collectorConfiguration)
            {
                PortManagerListPortListChangedOutputs(outputCollector);
            }
        }

        /// <summary>
        /// Handler of AddOutputCommand: it does nothing without a dialog manager, an output manager
        /// or a selected type; otherwise it creates a default configuration for the untranslated
        /// type name and adds it with its form opened.
        /// </summary>
        void AddOutput()
        {
            if (null == OptionsDialogManager) return;
            if (null == _sounderOutputManager) return;
            if (InternalOutputTypeString == string.Empty) return;

            BaseOutputConfiguration newOutput = _sounderOutputManager.CreateDefaultBaseOutputConfiguration(InternalOutputTypeString);
            AddOutputToOptionsDialog(newOutput, true);
        }

        /// <summary>
        /// Returns true only when a new item was added to the group. With launchForm, the form
        /// first opens on a node named after DataTypeLongName plus the generic configuration text
        /// and receives the output and FilePath. Cancelling the form, failing CheckSettings or
        /// getting null from AddNewOutputDestination returns false and adds no item. The item is
        /// then named after the output returned by the manager, or after the given output when no
        /// form is opened, and a name already in the group returns false.
        /// </summary>
        public virtual bool AddOutputToOptionsDialog(BaseOutputConfiguration newOutput, bool launchForm = false)
        {
            if (null == newOutput) return false;

            string groupItemName = DataTypeLongName + " " + Properties.Resources.Configuration_Generic;

            XmlNode xmlNode = MakeBaseOutputXmlNode(groupItemName);


            String name = newOutput.OutputName;
            if (launchForm)
            {
                if (LaunchForm(xmlNode, ParamStorage, false, new object[] { newOutput, FilePath }))
                {
                    if (!_sounderOutputManager.CheckSettings(newOutput))
                    {
                        // Invalid settings are reported to the user, with the output's name as the
                        // caption, before giving up.
                        Instantiator.CreateMessageBox().Show(ParentWindow, Properties.Resources.InvalidSettingsMessage, newOutput.OutputName, MessageBoxButton.OK);
                        return false;
                    }
                    // The item uses the name on the object the manager returns, not the name on
                    // newOutput.
                    var addedOutput = _sounderOutputManager.AddNewOutputDestination(newOutput);
                    if (null != addedOutput)
                    {
                        name = addedOutput.OutputName;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            if (!OptionsDialogManager.HasGroupItem(_group, name))
            {
                xmlNode = MakeBaseOutputXmlNode(name);

                OptionsDialogManager.AddItemToGroup(_group, xmlNode, AddPosition.Last);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a raw output type name to the text shown in the list; the base passes names through
        /// unchanged, and UnTranslateOutputType must undo whatever an override does so AddOutput
        /// receives the raw name.
        /// </summary>
        protected virtual string TranslateOutputType(string outputTypeName)
        {
            return outputTypeName;
        }

        protected virtual string UnTranslateOutputType(string outputTypeName)
        {
            return outputTypeName;
        }

        /// <summary>
        /// Selects the first available type, or the empty string when the list is null or empty,
        /// which also leaves AddEnabled false; subclasses call it after base.OnAcquireServices has
        /// loaded the list.
        /// </summary>
        protected void SetDefaultOutputTypeString()
        {
            OutputTypeString = string.Empty;

            if (!(null == AvailableOutputTypes || AvailableOutputTypes.Count <= 0))
            {

                OutputTypeString = AvailableOutputTypes[0];
            }
        }

        #region Bindable Properties


        public RelayCommand AddOutputCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                if (null == _addOutputCommand)
                    _addOutputCommand = new RelayCommand(param =>
                                                             {
                                                                 AddOutput();
                                                             });

                return _addOutputCommand;
            }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        public int FileMaxSize
        {
            get { return _fileMaxSize; }
            set
            {
                _fileMaxSize = value;
                OnPropertyChanged("FileMaxSize");
            }
        }

        public string OutputTypeString
        {
            get { return _outputTypeString; }
            set
            {
                _outputTypeString = value;
                // The add button is enabled only for a non-empty selection.
                AddEnabled = false;
                if (!string.IsNullOrEmpty(value))
                {
                    AddEnabled = true;
                }
                // Keeps the raw type name for AddOutput while the bound property holds the display
                // name.
                InternalOutputTypeString = UnTranslateOutputType(value);
                OnPropertyChanged("OutputTypeString");
            }
        }

        private string InternalOutputTypeString { get; set; }

        public List<string> AvailableOutputTypes
        {
            get { return _availableOutputTypes; }
            set
            {
                _availableOutputTypes = value;

                OnPropertyChanged("AvailableOutputTypes");
            }
        }

        public bool AddEnabled
        {
            get { return _addEnabled; }
            set
            {
                _addEnabled = value;
                OnPropertyChanged("AddEnabled");
            }
        }


        #endregion
    }
}
