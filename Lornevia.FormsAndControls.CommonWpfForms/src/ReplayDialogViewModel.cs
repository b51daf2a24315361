/*
 * Backs a replay dialog in which the user builds an ordered list of recorded files and a loop
 * flag, both kept on an IOperationControl service rather than in local fields. AcquireServices
 * subscribes to that service and fills ListOfFiles from its ReplayFileList string, and
 * ReplayFileListChanged refills the list whenever the service reports a new one. Every add, remove
 * or reorder edits ListOfFiles and then writes the whole list back as a semicolon-separated string
 * through SetFileList(GenerateFileList()). Accepting the dialog switches the operation mode to
 * inactive around the base commit, then to replay. The folder last browsed is kept in
 * _initialReplayFolder and persisted through LoadState and SaveState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.IO;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfForms.Properties;
using OpenFileDialog = Lornevia.FormsAndControls.CommonWpfForms.FileBrowser.OpenFileDialog;
using WinOpenFileDialog = System.Windows.Forms.OpenFileDialog;


namespace Lornevia.FormsAndControls
{
    public class ReplayDialogViewModel : FormViewModel, IOperationControlInfoSubscriber
    {
        /// <summary>
        /// Root folder setting read from the operation control; a non-empty value makes AddFile use
        /// the folder-limited browser instead of the Windows Forms dialog.
        /// </summary>
        private string _replayFilesRootFolders = String.Empty;
        /// <summary>
        /// Folder the file dialogs open in; set from stored state in LoadState, changed to the
        /// folder of each new selection in AddFiles, and written out in SaveState.
        /// </summary>
        private string _initialReplayFolder;
        private IOperationControl _operationControl;
        #region
        // Contains a list of the files
        private ObservableCollection<FileListEntry> listOfFiles = new ObservableCollection<FileListEntry>();

        // Defines us for the class managing the parameter
        private StringParameterProxy mainOperation = new StringParameterProxy();
        private IntParameterProxy loop = new IntParameterProxy();
        private StringParameterProxy fileList = new StringParameterProxy();
        /// <summary>
        /// Height bound to the file list view: "Auto" after files are added, and the LaunchInfo
        /// value after a removal.
        /// </summary>
        private string _fileListHeight = "Auto";
        #endregion

        /// <summary>
        /// One row of the file list: the file name and its directory kept apart, plus the UTC
        /// last-write time used to order newly added files.
        /// </summary>
        public class FileListEntry
        {
            private string _fileName;
            private string _filePath;
            private DateTime _lastWriteTime;

            public FileListEntry(string fName, string directory, DateTime lastWriteTime)
            {
                _fileName = fName;
                _filePath = directory;
                _lastWriteTime = lastWriteTime;
            }

            public string FileName
            {
                set { _fileName = value; }
                get { return _fileName; }
            }

            public string FilePath
            {
                set { _filePath = value; }
                get { return _filePath; }
            }

            public DateTime LastWriteTime
            {
                set { _lastWriteTime = value; }
                get { return _lastWriteTime; }
            }
        }

        public ReplayDialogViewModel()
        {
            HelpId = "replay_file.html";

            ApplyButtonVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Order matters here: the subscription and the root-folder check happen before the list is
        /// filled from the service's current ReplayFileList, and all of it precedes the base call.
        /// When no root folder is configured, _useNewExplorer stays false and AddFile uses the
        /// Windows Forms dialog.
        /// </summary>
        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            languageManager = ServiceLocator.LocateService<ILanguageManager>(serviceProvider);

            _operationControl = ServiceLocator.LocateService<IOperationControl>(serviceProvider);
            if (_operationControl != null)
            {
                _operationControl.SubscribeOperationControlInfo(this);

                _replayFilesRootFolders = _operationControl.ReplayFilesRootFolder;
                if (!string.IsNullOrEmpty(_replayFilesRootFolders))
                {
                    _useNewExplorer = true;
                }

            }

            UpdateFileList(GetFileList());

            base.AcquireServices(serviceProvider, parameters);
        }

        /// <summary>
        /// Unsubscribes so the service stops calling back into this view model once the dialog
        /// releases its services.
        /// </summary>
        protected override void ReleaseServices()
        {
            if (_operationControl != null)
            {
                _operationControl.UnsubscribeOperationControlInfo(this);
            }

            base.ReleaseServices();
        }

        #region
        public ObservableCollection<FileListEntry> ListOfFiles
        {
            get { return listOfFiles; }
            set
            {
                listOfFiles = value;
                Notify("ListOfFiles");
            }
        }

        /// <summary>
        /// Not stored locally: reads and writes ReplayLoopFiles on the operation control, so the
        /// checkbox reflects the service's value.
        /// </summary>
        public bool FileLoop
        {
            get { return GetLoop(); }
            set 
            {
                SetLoop(value);
                Notify("FileLoop");
            }
        }
        
        private bool _useNewExplorer;
        private IParamStg _parameterStorage;

        /// <summary>
        /// The base result is returned unchanged, and Replay mode is set after the commit whether
        /// it succeeded or not.
        /// </summary>
        protected override bool AcceptChanges()
        {
            // Setting mouse cursor to hour glass and changes operation mode to inactive to prevent more
            // parameter changes.
            // Mode is set as Replay after accecptchanges and sent to client - should restore mouse cursor.
            OkButtonCursor = OurCursors.Processing;
            SetOperationMode(SounderOperation.InactiveString);
            var retVal = base.AcceptChanges();
            SetOperationMode(SounderOperation.ReplayString);

            return retVal;
        }

        protected override void InitializeParameters()
        {
            base.InitializeParameters();
        }


        public override void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            // The default is a Lornevia\<application name>\Data folder under the common documents
            // folder; a stored InitialReplayFolder value replaces it.
            _initialReplayFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\Lornevia\" + ApplicationProperties.ApplicationName + @"\Data";
            // The storage object is also kept for the folder-limited OpenFileDialog created in
            // AddFile.
            _parameterStorage = pUnkStateContext as IParamStg;
            if (_parameterStorage != null) _initialReplayFolder = _parameterStorage.GetStrValue("InitialReplayFolder", _initialReplayFolder);

            base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
        }


        public override void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            IParamStg ips = pUnkStateContext as IParamStg;
            if (ips != null) ips.SetStrValue("InitialReplayFolder", _initialReplayFolder);

            base.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
        }


        /// <summary>
        /// Shows one of two multi-select file pickers filtered to .raw files and passes the chosen
        /// files to AddFiles. The folder-limited dialog is built anew on each call, and any
        /// exception from it is logged at debug level and swallowed; the Windows Forms dialog is
        /// created once and reused, so its InitialDirectory is the folder known at first use.
        /// </summary>
        internal void AddFile()
        {
            if (_useNewExplorer == true)
            {
                var dlg = new OpenFileDialog(_parameterStorage)
                {
                    Filter = @"raw files (*.raw)|*.raw|All files (*.*)|*.*",
                    InitialDirectory = _initialReplayFolder,
                    RootFolders = _replayFilesRootFolders,
                    Multiselect = true,
                    RestoreDirectory = true
                };

                try
                {
                    var ok = dlg.ShowDialog();
                    // ShowDialog returns a nullable bool here; only an explicit true adds files,
                    // so a cancelled or null result does nothing.
                    if (ok != null && (bool) ok)
                    {
                        AddFiles(dlg.FileName, dlg.FileNames);
                    }
                }
                catch (Exception exc)
                {
                    MsgLog.LogDebugMessage(exc.ToString());
                }
            }
            else
            {
                if (openFileDialogReplay == null)
                {
                    openFileDialogReplay = new WinOpenFileDialog
                    {
                        Filter = @"raw files (*.raw)|*.raw|All files (*.*)|*.*",
                        InitialDirectory = _initialReplayFolder,
                        Multiselect = true,
                        RestoreDirectory = true
                    };
                }
                if (DialogResult.OK == openFileDialogReplay.ShowDialog())
                {
                    AddFiles(openFileDialogReplay.FileName, openFileDialogReplay.FileNames);
                }
            }
            
        }

        private ILanguageManager languageManager;
        private WinOpenFileDialog openFileDialogReplay = null;
        /// <summary>
        /// Adds every chosen file, writes the new list to the service and enables OK and Remove.
        /// fileName, the dialog's primary file, decides the folder remembered for the next browse.
        /// </summary>
        private void AddFiles(string fileName, IEnumerable<string> fileNames)
        {
            // Add item to the listview
            if (_fileListHeight != "Auto") FileListHeight = "Auto";
            var selectedIndex = -1;
            _initialReplayFolder = Path.GetDirectoryName(fileName);
			// Sort the selected files by their full path before adding them to the list
			List<string> sortedFileNames = new List<string>();
			// Insertion sort by string comparison: each name goes before the first already-sorted
			// name it compares less than, or is appended. E.g. picks c.raw, a.raw, b.raw become
			// a.raw, b.raw, c.raw, and files are handed to AddFileToListView in that order.
			foreach (string tempFileName in fileNames)
			{
				bool swap = true;
				foreach (string sortedFileName in sortedFileNames)
				{
					if (tempFileName.CompareTo(sortedFileName) < 0)
					{
						sortedFileNames.Insert(sortedFileNames.IndexOf(sortedFileName), tempFileName);
						swap = false;
						break;
					}
				}
				if (swap)
				{
					sortedFileNames.Add(tempFileName);
				}
			}

			foreach (var tempFileName in sortedFileNames)
            {
                if (selectedIndex == -1)
                {
                    selectedIndex = AddFileToListView(tempFileName);
                }
                else
                {
                    AddFileToListView(tempFileName);
                }
            }

            // The string is regenerated from ListOfFiles, so files that were already listed, which
            // AddFileToListView skips, are not repeated in it.
            SetFileList(GenerateFileList());
            OkIsEnabled = true;
            ButtonRemoveEnabled = true;
        }

        /// <summary>
        /// Removes the given entries, rewrites the service list, then moves the selection to the
        /// top row or disables OK and Remove when no rows remain. iList is copied before any
        /// removal so the loop never enumerates a collection that the removals could change; any
        /// exception, such as a non-FileListEntry item, is logged and ignored.
        /// </summary>
        internal void RemoveFile(IList iList)
        {
            try
            {
                if (_fileListHeight == "Auto") FileListHeight = LaunchInfo;
                
                var selectedEntries = new List<FileListEntry>();
                foreach (FileListEntry entry in iList)
                {
                    selectedEntries.Add(entry);
                }

                // Remove all selected entries
                foreach (var entry in selectedEntries)
                {
                    ListOfFiles.Remove(entry);
                }

                SetFileList(GenerateFileList());

                if (ListOfFiles.Count > 0)
                {
                    SelectedFileIndex = 0;
                }
                else
                {
                    OkIsEnabled = false;
                    ButtonRemoveEnabled = false;
                }
            }
            catch (Exception exc)
            {
                MsgLog.LogDebugMessage("Exception removing file. " + exc.Message);
            }
        }

        /// <summary>
        /// Moves each selected entry up one row, and moves nothing if the first entry in iList is
        /// already at the top. Entries move in iList order, so a block keeps its shape: with
        /// A,B,C,D and B,C selected, B goes to 0 (B,A,C,D), then C to 1 (B,C,A,D).
        /// SelectedFileIndex ends at the new row of the last entry moved.
        /// </summary>
        internal void FileUp(IList iList)
        {
            if (iList == null) return;
            if (iList.Count == 0) return;

            var selectedEntries = new List<FileListEntry>();
            foreach (FileListEntry entry in iList)
            {
                selectedEntries.Add(entry);
            }

            var indexOfFirstSelected = ListOfFiles.IndexOf(selectedEntries[0]);
            if (indexOfFirstSelected < 1) return;

            var newIndex = 0;
            foreach (var fileListEntry in selectedEntries)
            {
                newIndex = ListOfFiles.IndexOf(fileListEntry);
                if (newIndex > 0)
                {
                    ListOfFiles.Remove(fileListEntry);
                    ListOfFiles.Insert(newIndex - 1, fileListEntry);

                    SelectedFileIndex = newIndex - 1;
                }
            }

            SetFileList(GenerateFileList());
        }

        /// <summary>
        /// Mirror of FileUp that checks the last selected entry against the bottom. Entries move
        /// one by one starting from the last selected, so a contiguous block moves together.
        /// </summary>
        internal void FileDown(IList iList)
        {
            if (iList == null) return;
            if (iList.Count == 0) return;

            var selectedEntries = new List<FileListEntry>();
            foreach (FileListEntry entry in iList)
            {
                selectedEntries.Add(entry);
            }

            var indexOfLastSelected = ListOfFiles.IndexOf(selectedEntries[selectedEntries.Count - 1]);
            // The last entry in iList must be at or above Count - 2 to move; with four rows it
            // must be at index 2 or less.
            if (indexOfLastSelected > (ListOfFiles.Count - 2)) return;

            // Reversing moves the lowest entry first so it makes room: with A,B,C,D and B,C
            // selected, C goes to 3 (A,B,D,C), then B to 2 (A,D,B,C).
            selectedEntries.Reverse();

            var newIndex = 0;
            foreach (var fileListEntry in selectedEntries)
            {
                newIndex = ListOfFiles.IndexOf(fileListEntry);
                if (newIndex < (ListOfFiles.Count - 1))
                {
                    ListOfFiles.Remove(fileListEntry);
                    ListOfFiles.Insert(newIndex + 1, fileListEntry);
                    SelectedFileIndex = newIndex + 1;
                }
            }

            SetFileList(GenerateFileList());
        }
        #endregion
        #region Buttons

        public bool ButtonRemoveEnabled
        {
            get { return buttonRemoveEnabled; }
            set
            {
                buttonRemoveEnabled = value;
                Notify("ButtonRemoveEnabled");
            }
        }

        /// <summary>
        /// Computed from SelectedFileIndex on every read; the setter ignores its value and only
        /// raises a change notification.
        /// </summary>
        public bool ButtonUpEnabled
        {
            get
            {
                return SelectedFileIndex != 0;
            }
            set
            {
                Notify("ButtonUpEnabled");
            }
        }

        /// <summary>
        /// Enabled while the selected index is above the last row, e.g. index 2 of 4 rows. The
        /// setter, like ButtonUpEnabled's, only notifies.
        /// </summary>
        public bool ButtonDownEnabled
        {
            get
            {
                if (ListOfFiles == null)
                    return false;
                else
                {
                    if ((SelectedFileIndex < (ListOfFiles.Count - 1))) return true;
                    else return false;
                }
            }
            set
            {
                Notify("ButtonDownEnabled");
            }
        }

        public FileListEntry SelectedFile
        {
            get { return selectedFile; }
            set
            {
                selectedFile = value;
                Notify("SelectedFile");
            }
        }

        private FileListEntry selectedFile;
        private int selectedFileIndex;
        private bool buttonRemoveEnabled;

        /// <summary>
        /// Both button states depend on this index, so its setter also raises notifications for
        /// ButtonUpEnabled and ButtonDownEnabled.
        /// </summary>
        public int SelectedFileIndex
        {
            get { return selectedFileIndex; }
            set
            {
                selectedFileIndex = value;
                Notify("SelectedFileIndex");
                Notify("ButtonUpEnabled");
                Notify("ButtonDownEnabled");
            }
        }

        public string FileListHeight
        {
            get { return _fileListHeight; }
            set
            {
                _fileListHeight = value;
                Notify("FileListHeight");
            }
        }
        #endregion

        /// <summary>
        /// Any mode string other than SounderOperation.InactiveString maps to Replay.
        /// </summary>
        private void SetOperationMode(string mode)
        {
            _operationControl.OperationMode =
                (mode == SounderOperation.InactiveString)
                    ? TopsideOperationMode.Inactive
                    : TopsideOperationMode.Replay;
        }
        /// <summary>
        /// The file list and loop flag live only on the operation control; these helpers read and
        /// write them there.
        /// </summary>
        private void SetFileList(string files)
        {
            _operationControl.ReplayFileList = files;
        }
        private string GetFileList()
        {
            return _operationControl.ReplayFileList;
        }
        private void SetLoop(Boolean looping)
        {
            _operationControl.ReplayLoopFiles = looping;
        }
        private Boolean GetLoop()
        {
            return _operationControl.ReplayLoopFiles;
        }

        #region IOperationControlInfoSubscriber
        /// <summary>
        /// Only the replay file list and loop callbacks below act; the other notifications are
        /// ignored.
        /// </summary>
        public void OperationModeChanged(TopsideOperationMode mode)
        {}

        public void PlayStateChanged(TopsidePlayState playState)
        {}

        public void PingModeChanged(TopsidePingMode pingMode)
        {}

        public void PingIntervalChanged(int interval)
        {}

        /// <summary>
        /// Rebuilds ListOfFiles from the list string the service now holds.
        /// </summary>
        public void ReplayFileListChanged(string replayFileList)
        {
            UpdateFileList(replayFileList);
        }
        public void ReplayLoopFilesChanged(Boolean looping)
        {
            Notify("FileLoop");
        }
        public void SyncModeChanged(TopsideSyncMode syncMode)
        {}

        public void SyncPortChanged(string syncPort)
        {}

        public void SyncDelayChanged(int syncDelay)
        {}

        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {}
        #endregion

        /// <summary>
        /// A MainOperation change only enables Apply; any other change refreshes FileLoop from the
        /// service.
        /// </summary>
        private void LoopValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.MainOperation)
            {
                ApplyIsEnabled = true;
                return;
            }
            
            Notify("FileLoop");
        }

        /// <summary>
        /// Ignores MainOperation changes and null values; otherwise rebuilds the list from the
        /// value's string form.
        /// </summary>
        private void FileListValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.MainOperation) return;
            if (args.parameterValue == null) return;
            
            UpdateFileList(args.parameterValue.ToString());
        }

        /// <summary>
        /// Parses a semicolon-separated list of paths, e.g. "C:\rec/a.raw;C:\rec/b.raw", keeping
        /// the given order. Paths that no longer exist on disk are dropped, and if any were dropped
        /// the trimmed list is written back to the service. OK and Remove are enabled only while at
        /// least one file remains; a null string just empties the list.
        /// </summary>
        private void UpdateFileList(String files)
        {
            ListOfFiles.Clear();
            
            if (files != null)
            {
                var list = files.Split(';');
                var filesListUpdateNeeded = false;
                foreach (var singleFileWithPath in list)
                {
                    if (File.Exists(singleFileWithPath) == true)
                    {
                        // keepFileOrdering appends instead of sorting by write time, so the stored
                        // order, including any manual reordering, survives a reload.
                        AddFileToListView(singleFileWithPath, true);
                    }
                    else {
                        // A file from the list no longer exists; update the file list to remove it.
                        filesListUpdateNeeded = true;
                    }
                }
                if (filesListUpdateNeeded == true) {
                    SetFileList(GenerateFileList());
                }
            }

            if (ListOfFiles.Count > 0)
            {
                OkIsEnabled = true;
                ButtonRemoveEnabled = true;
            }
            else
            {
                OkIsEnabled = false;
                ButtonRemoveEnabled = false;
            }
        }

        /// <summary>
        /// When a file with the same name and directory is already listed, returns that row's index
        /// without adding it. Otherwise the entry is appended, or, with keepFileOrdering false,
        /// inserted before the first row with a later write time; e.g. rows written at 10:00 and
        /// 12:00 and a new file at 11:00 give index 1, and an equal time goes after its match.
        /// </summary>
        private int AddFileToListView(String filePath, bool keepFileOrdering = false)
        {    
            var tempFileName = Path.GetFileName(filePath);
            var tempFilePath = Path.GetDirectoryName(filePath);
            var tempLastWriteTime = new FileInfo(filePath).LastWriteTimeUtc;

            var fileListEntryToAdd = new FileListEntry(tempFileName, tempFilePath, tempLastWriteTime);

            // First check if file is already in the list
            foreach (var entry in ListOfFiles)
            {
                if ((entry.FileName == tempFileName) && (entry.FilePath == tempFilePath))
                {
                    return ListOfFiles.IndexOf(entry);
                }
            }

            // When ordering should be kept (loading NVS after startup) the item is just added to end of list
            if (keepFileOrdering == true)
            {
                ListOfFiles.Add(fileListEntryToAdd);
            }
            else // New items are inserted ordered by file LastWriteTimeUtc
            {
                var addIndex = 0;
                foreach (var listItem in ListOfFiles)
                {
                    if (tempLastWriteTime < listItem.LastWriteTime)
                    {
                        break;
                    }
                    ++addIndex;
                }
                ListOfFiles.Insert(addIndex, fileListEntryToAdd);
            }
            return ListOfFiles.Count - 1;
        }

        /// <summary>
        /// Joins each entry as directory + '/' + name, with ';' between entries, e.g. rows (C:\rec,
        /// a.raw) and (C:\rec, b.raw) give "C:\rec/a.raw;C:\rec/b.raw"; an empty list gives an
        /// empty string rather than null.
        /// </summary>
        private string GenerateFileList()
        {
            String listString = null;
            foreach (var entry in ListOfFiles)
            {
                var item = entry.FilePath + '/' + entry.FileName;
                if (listString != null)
                {
                    listString += ';';
                }
                listString += item;
            }
            if (listString == null)
                listString = "";

            return listString;
        }
    }
}
