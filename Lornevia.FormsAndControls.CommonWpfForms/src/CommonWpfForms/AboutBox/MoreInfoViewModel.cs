/*
 * Collects component information for an about box and shows progress while it runs. MoreInfo loads
 * an IModulesInfo implementation from ModuleInfo.dll and sets the progress maximum to the module
 * count. It then hooks the found-component event and starts a BackgroundWorker that builds the
 * full module text. Each found component is passed through the dispatcher, where it advances
 * ProgressValue and is added to ComponentDataList. On completion, progress is forced to its
 * maximum and the module text is written to ModuleInfo.txt in the data folder's Log subfolder.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;

namespace Lornevia.FormsAndControls.CommonWpfForms.AboutBox
{
    public class MoreInfoViewModel : FormViewModel
    {
        #region Members

        private ObservableCollection<ComponentData> _componentDataList = new ObservableCollection<ComponentData>();
        private ObservableCollection<string> _moreInfoList = new ObservableCollection<string>();
        private double _progressMaximum = 100;
        private double _progressValue;
        private string _progressText = Resources.MoreInfoViewModel__progressText_Collecting_Module_Info___;

        /// <summary>
        /// Target for the queued updates from the found-component handler; when it is null, found
        /// components are neither counted nor listed.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        #endregion

        #region Properties

        public ObservableCollection<string> MoreInfoList 
        {
            get { return _moreInfoList; }set
            {
                _moreInfoList = value;
                Notify("MoreInfoList");
            }
        }

        public ObservableCollection<ComponentData> ComponentDataList 
        {
            get { return _componentDataList; }set
            {
                _componentDataList = value;
                Notify("ComponentDataList");
            }
        }


        public double ProgressMaximum
        {
            get { return _progressMaximum; }
            set
            {
                _progressMaximum = value;
                Notify("ProgressMaximum");
            }
        }

        public double ProgressValue
        {
            get { return _progressValue; }
            set
            {
                _progressValue = value; 
                Notify("ProgressValue");
            }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                _progressText = value;
                Notify("ProgressText");
            }
        }

        #endregion

        #region Constructors

        public MoreInfoViewModel(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            // Only the cancel button stays visible and it is relabelled as a close button; width
            // is fixed and height follows the content.
            ApplyButtonVisibility = Visibility.Collapsed;
            OkButtonVisibility = Visibility.Collapsed;
            CancelButtonName = Resources.CloseButton;
            FormWidth = 800;
            SizeToContent = SizeToContent.Height;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// dataFolder must contain an existing Log subfolder, otherwise the completion handler's
        /// StreamWriter throws. A FileNotFoundException during setup is shown and logged, and then
        /// the version lines are not added; other exceptions propagate.
        /// </summary>
        public void MoreInfo(string applicationVersion, string versionInfo, string dataFolder)
        {
            _dataFolder = dataFolder;
            try
            {
                _modulesInfo = Instantiator.CreateInstance<IModulesInfo>(ApplicationProperties.ApplicationBinPath + "\\ModuleInfo.dll",
                                                                              "Lornevia.Common.Framework.ModuleInfo.ComponentsInfo");
                ProgressMaximum = _modulesInfo.NumberOfModules(ApplicationProperties.ApplicationBinPath, true);
                // Subscribed before the worker starts, so components reported during
                // MakeModulesInfo are not missed.
                _modulesInfo.OnFoundComponent += ModulesInfoOnFoundModule;
                var backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += BackgroundWorkerDoWork;
                backgroundWorker.RunWorkerCompleted += BackgroundWorkerRunWorkerCompleted;
                backgroundWorker.RunWorkerAsync();
                // These lines are added on the caller's thread just after the worker starts, so
                // they can appear while collection is still running.
                MoreInfoList.Add(applicationVersion);
                MoreInfoList.Add(versionInfo);
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                MessageBox.Show("Could not find path");
                MsgLog.LogExMessage("Could not find path", fileNotFoundException, MessageType.Error, true);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Under a WPF dispatcher context this runs back on the UI thread. Setting ProgressValue to
        /// ProgressMaximum fills the bar even when fewer components were reported than
        /// NumberOfModules counted.
        /// </summary>
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ProgressValue = ProgressMaximum;
            ProgressText = Resources.MoreInfoViewModelFinishedCollectingInfo;
            // A relative data folder is resolved against the current directory by GetFullPath;
            // StreamWriter replaces any existing file.
            var logFile = Path.GetFullPath(_dataFolder + "\\Log\\ModuleInfo.txt");
            using (var writer = new StreamWriter(logFile))
            {
                writer.Write(_moduleText);
            }
        }

        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            _moduleText = _modulesInfo.MakeModulesInfo(ApplicationProperties.ApplicationBinPath, true);
        }

        /// <summary>
        /// The update is queued with BeginInvoke instead of touching the bound collections here, so
        /// it runs on the dispatcher's thread.
        /// </summary>
        private void ModulesInfoOnFoundModule(ComponentData componentData)
        {
            if (_dispatcher != null)
            {
                _dispatcher.BeginInvoke(DispatcherPriority.Normal, new DispatcherOperationCallback(Handler), null);
            }
            object Handler(Object obj)
            {
                // With a maximum of 40 and 42 reported components, ProgressValue stops at 40 while
                // the list still receives all 42.
                if (ProgressValue < ProgressMaximum)
                    ProgressValue = ProgressValue + 1;
                ComponentDataList.Add(componentData);
                return null;
            }
        }
        /// <summary>
        /// Static, so it is shared by every instance; each MoreInfo call overwrites the folder that
        /// the next completion writes to.
        /// </summary>
        private static string _dataFolder;

        #endregion

        private IModulesInfo _modulesInfo;
        /// <summary>
        /// Static like _dataFolder; it holds the text from the latest DoWork run until completion
        /// writes it out.
        /// </summary>
        private static string _moduleText;
    }
}
