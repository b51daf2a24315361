using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Lornevia.FormsAndControls.CommonWpfForms.SnapShotAdministrator
{
    /// <summary>
    /// Interaction logic for SnapShotAdm.xaml
    /// </summary>
    public partial class SnapShotAdm : UserControl, IComponentInfo, IComponentRunControl, System.ComponentModel.INotifyPropertyChanged, IParameterSubscriber2, IModeElement, ILanguageUser
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SnapShotAdm()
        {
            // DataContext is set before InitializeComponent so the XAML bindings to Caption, the
            // button labels and SnapShotList resolve against this control as soon as they are
            // created.
            DataContext = this;
            InitializeComponent();
            ComponentName = "ScreenCaptures";
        }

        /// <summary>
        /// Occurs when any property value changes
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private System.IO.FileSystemWatcher watcher;
        private IParameterServerDN parameterServer;
        private int folderCookie;
        private string snapShotFolder = @"C:\Winson Base\Main\Source\Build\ES70ScreenDumps2";
        private string folderParameterString = "";
        private string serverApplicationPrefix = "local";
        private string mainFramePath = "WindowManager/";
        private ObservableCollection<SnapShot> snapShotList = new ObservableCollection<SnapShot>();
        public ObservableCollection<SnapShot> SnapShotList {
            get { return snapShotList; }
            set { snapShotList = value; Notify("SnapShotList"); }
        }
        private ArrayList enumObjects = new ArrayList();
        private ILanguageManager _languageManager;
        private string captionCopy = "";

        /// <summary>
        /// Locates service of given type
        /// </summary>
        /// <typeparam name="T">Service type to locate</typeparam>
        /// <returns>Service of type T</returns>
        public T LocateService<T>()
        {
            // This returns default(T) (null for interfaces) before AcquireServices or after
            // ReleaseServices has cleared Integrator.
            return Integrator != null ? (T)Integrator.GetService(typeof(T)) : default(T);
        }

        #region IComponentInfo Members
        /// <summary>
        /// Name of component
        /// </summary>
        protected String ComponentName { get; set; }
        
        /// <summary>
        /// Description of component
        /// </summary>
        protected String ComponentDescription { get; set; }
        
        /// <summary>
        /// Id of component
        /// </summary>
        protected Int32 ComponentId { get; set; }
        
        /// <summary>
        /// Service integrator
        /// </summary>
        protected System.IServiceProvider Integrator { get;  set; }
        
        /// <summary>
        /// Configuration store
        /// </summary>
        protected IHierarchicalParameterStg ConfigStg { get; set; }
        #endregion

        /// <summary>
        /// Dialog caption
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Button label
        /// </summary>
        public string BrowserButtonLabel { get; set; }

        /// <summary>
        /// Button label
        /// </summary>
        public string BackButtonLabel { get; set; }

        #region IComponentInfo Members

        String IComponentInfo.Name { get { return ComponentName; } set { ComponentName = value; } }

        /// <summary>
        /// Id of component
        /// </summary>
        public Int32 Id { get { return ComponentId; } set { ComponentId = value; } }

        /// <summary>
        /// Description of component
        /// </summary>
        public String Description { get { return ComponentDescription; } set { ComponentDescription = value; } }
        
        /// <summary>
        /// List of component children
        /// </summary>
        public IEnumerable Children { get { return enumObjects; } }

        /// <summary>
        /// This returns the first child implementing IComponentInfo whose Name equals child, or
        /// null when none matches.
        /// </summary>
        public object GetChildByName(String child)
        {
            foreach (object obj in Children)
            {
                IComponentInfo configObj = obj as IComponentInfo;
                if (configObj != null) // if obj is Config component
                {
                    if (configObj.Name == child) 
                        return obj;
                }
            }
            return null;
        }
        /// <summary>
        /// Loads configuration from server
        /// </summary>
        /// <param name="stg">Configuration storage</param>
        /// <returns>True if loaded OK</returns>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            ConfigStg = stg;
            return true;
        }

        /// <summary>
        /// Finds and saves function references to relevant services
        /// </summary>
        /// <param name="integrator">Object implementing the IServiceProvider interface</param>
        /// <returns>True if completed OK</returns>
        public bool AcquireServices(IServiceProvider integrator)
        {
            Integrator = integrator;
            if (Integrator != null)
            {
                parameterServer = Integrator.GetService(typeof(IParameterServerDN)) as IParameterServerDN;
                if (parameterServer != null)
                {
                    int existingValue = 0;

                    // This builds the parameter path from its parts, for example
                    // "local/WindowManager/SnapShotFolder".
                    folderParameterString = serverApplicationPrefix + "/" + mainFramePath + "SnapShotFolder";
                    // The returned cookie is what NotifyValueChanged compares against to recognise
                    // folder updates.
                    parameterServer.Subscribe_r(folderParameterString, this, out folderCookie, out existingValue); // Snapshot folder
                }
                // Advice registers this control for OnLanguageChanged. LoadTexts runs immediately
                // so the captions match the current language without waiting for a change.
                _languageManager = LocateService<ILanguageManager>();
                if (_languageManager != null)
                {
                    _languageManager.Advice(this);
                    LoadTexts();
                }
            }
            return true;
        }

        /// <summary>
        /// Start function
        /// </summary>
        /// <returns>True if started</returns>
        public bool Start()
        {
            return true;
        }

        /// <summary>
        /// Stop function
        /// </summary>
        /// <returns>True if stopped</returns>
        public bool Stop()
        {
            return true;
        }
        
        /// <summary>
        /// Releases services that have been acquired
        /// </summary>
        /// <returns>True if completed OK</returns>
        public bool ReleaseServices()
        {
            Integrator = null;
            ConfigStg = null;
            return true;
        }
        #endregion

        private void InvokeOnUiThread(Action action)
        {
            Dispatcher.InvokeAsynchronouslyIfRequired(action);
        }

        // Load images in SnapShot directory
        private void LoadImages()
        {
            InvokeOnUiThread(LoadImagesUi);
        }

        private void LoadImagesUi()
        {
            // The list is rebuilt from scratch on every call, so deleted and renamed files drop
            // out. While the folder is being read, the list is briefly empty.
            snapShotList.Clear();
            try
            {
                foreach (string file in System.IO.Directory.GetFiles(snapShotFolder, "*.jpg"))
                {
                    Image item = new Image();
                    item.Height = 100;
                    
                    Uri fileUri = new Uri(file);
                    try
                    {
                        // OnLoad reads the file into memory and releases it at once, and
                        // DelayCreation defers decoding of the frames. The frame thumbnail is
                        // preferred over the container thumbnail. If neither exists or decoding
                        // fails, the entry is still listed, with a name but no picture.
                        BitmapDecoder decoder = BitmapDecoder.Create(fileUri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.OnLoad);
                        if (decoder.Frames[0].Thumbnail != null)
                            item.Source = decoder.Frames[0].Thumbnail;
                        else if (decoder.Thumbnail != null)
                            item.Source = decoder.Thumbnail;
                    }
                    catch                       
                    {}

                    SnapShot snapShot = new SnapShot(); 
                    snapShot.SnapShotImage = item;
                    // The name is the text after the last backslash, so C:\caps\shot1.jpg gives
                    // shot1.jpg. With no backslash, i is -1 and the whole path is kept.
                    int i = file.LastIndexOf(@"\");
                    snapShot.SnapShotName = file.Substring(i + 1);
                    snapShot.SnapShotFullName = file;
                    snapShotList.Add(snapShot);
                }
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                // A missing folder leaves the list empty. The Notify below still runs, so the view
                // shows no entries.
                MessageBox.Show("SnapShot directory not defined. Check configuration.");
                MsgLog.LogWarningMessageByID("ALA1", "SnapShotAdm: Directory not defined", "");
            }
            // ObservableCollection already reports its own adds and clears. This notification also
            // makes the ListBox re-read the SnapShotList property itself.
            Notify("SnapShotList");
        }

        private void LoadTexts()
        {
            // Without a language manager, the fixed English texts are used. The button labels
            // below always come from the assembly resources, not from the language manager.
            Caption = _languageManager != null ? _languageManager.GetString("StoredScreenCaptures") : "Stored Screen Captures";
            ComponentName = _languageManager != null ? _languageManager.GetString("ScreenCaptures") : "Screen Captures";
            Notify("Caption");
            
            BrowserButtonLabel = Properties.Resources.OpenBrowserButton;
            Notify("BrowserButtonLabel");

            BackButtonLabel = Properties.Resources.BackButton;
            Notify("BackButtonLabel");
        }

        private void item_DoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected, snapShot is null. The exception is swallowed by the catch
                // below and the full-size view does not open. A double-click anywhere in the list
                // opens the currently selected item.
                SnapShot snapShot = SnapShotListBox.SelectedItem as SnapShot;
                String fileName = snapShot.SnapShotFullName;
                
                // ImageView shares grid row 1 with the list and covers it. OpenBrowser is hidden
                // so that only Back is offered while a capture is shown.
                OpenBrowser.Visibility = Visibility.Hidden;
                ImageView.Visibility = Visibility.Visible;
                BackButton.Visibility = Visibility.Visible;

                // The plain caption is kept so BackButton_Click can remove the appended file path.
                // For example, "Stored Screen Captures" becomes "Stored Screen Captures
                // C:\caps\shot1.jpg" and is restored afterwards.
                captionCopy = Caption;
                Caption = captionCopy + " " + fileName;
                Notify("Caption");
                
                image.Source = BitmapFrame.Create(new Uri(fileName), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            catch
            {}
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            ImageView.Visibility = Visibility.Hidden;
            BackButton.Visibility = Visibility.Hidden;
            OpenBrowser.Visibility = Visibility.Visible;
            Caption = captionCopy;
            Notify("Caption");
        }

        #region INotifyPropertyChanged Members

        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }

        #endregion

        // Interface IParameterSubscriber2 implementation/Dispatch

        /// <summary>
        /// Parameter server calls this method when attributes of the parameter is changed
        /// </summary>
        /// <param name="lCookie">Unique return value for the parameter</param>
        /// <param name="bstrAttribName">Name of the attribute</param>
        /// <param name="vAttribValue">New value of the attribute</param>
        /// <param name="pIUnkParam">Reference to any extra information completing the attribute change</param>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Parameter server calls this method when the value of the parameter is changed
        /// </summary>
        /// <param name="lCookie">Unique return value for the parameter</param>
        /// <param name="vPar">New value of the parameter</param>
        /// <param name="dwlTime">The time when the parameter was changed (if the parameter was a time synchonized parameter)</param>
        /// <param name="pIUnkParam">Reference to any extra information completing the value change</param>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, Object pIUnkParam)
        {
            try
            {
                // Only the folder subscription made in AcquireServices is handled. Any other
                // cookie is ignored.
                if (lCookie == folderCookie)
                {
                    snapShotFolder = System.Convert.ToString(vPar);
                    // The watcher and its four handlers are created only once. A later folder
                    // value only moves Path, so the handlers are never attached twice and each
                    // file event reloads once per event.
                    if (watcher == null)
                    {
                        watcher = new System.IO.FileSystemWatcher();
                        watcher.Changed += new System.IO.FileSystemEventHandler(OnFilesChanged);
                        watcher.Created += new System.IO.FileSystemEventHandler(OnFilesChanged);
                        watcher.Deleted += new System.IO.FileSystemEventHandler(OnFilesChanged);
                        watcher.Renamed += new System.IO.RenamedEventHandler(OnFilesChanged);
                    }
                    // Path is set before EnableRaisingEvents. If the folder does not exist,
                    // FileSystemWatcher throws here, the catch below logs it, and the list is not
                    // reloaded for that value.
                    watcher.Path = snapShotFolder;
                    watcher.EnableRaisingEvents = true;

                    LoadImages();
                }
            }
            catch (Exception)
            {
                MsgLog.LogDebugMessage("SnapShotAdm: Exception in NotifyValueChanged");
            }
        }

        /// <summary>
        /// FileSystemWatcher raises its events off the UI thread, so the reload is queued on the
        /// dispatcher. Saving one file can raise several Changed events, and each one rebuilds the
        /// whole list.
        /// </summary>
        private void OnFilesChanged(object source, System.IO.FileSystemEventArgs e)
        {
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Input,
                    new DispatcherOperationCallback(delegate
                    {
                        LoadImages();
                        return null;
                    }),
                    null);
        }

        private void OpenBrowser_Click(object sender, RoutedEventArgs e)
        {
            // Explorer is opened on the folder most recently received from the parameter server.
            ProcessUtilities.RunApplication(ProcessUtilities.WindowsPath() + @"explorer.exe", snapShotFolder, ProcessWindowStyle.Normal, true);
        }

        #region IParameterSubscriber2 Members

        public void CreateZoomPane(object echogram)
        {
            throw new NotImplementedException();
        }

        public void OpenDialog(string dialogName, object storage)
        {
        }

        public bool PaneViewButtonClick(String id)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IModeElement Members
        public string LongName { get { return ComponentName; } set { ComponentName = value; } }
        public string ShortName { get; private set; }
        public bool DisplaySingleOnly { get { return true; } }
        public System.Guid Identity { get; private set; }

        public bool HistoryTrack(Double trackValue, bool force, Int32 count)
        {
            return false;
        }

        public int ViewOrder { get; set; }

        public bool Displayed { get { return true; } set { } }
        #endregion

        #region ILanguageUser Members

        public void OnLanguageChanged(object sender, EventArgs e)
        {
            LoadTexts();
        }

        #endregion
    }
}
