/*
 * Writes output buffers to disk files, opening one lazily on the first write and closing it when a
 * size limit is crossed, a replay ends, or a watched parameter changes. StartOperation subscribes
 * parameter proxies for path, size, prefix, raw and replay names. Their change handlers close the
 * open file, so the next WriteBufferToOutput opens a file under the new name. The output maker
 * adds start data to every new file and end data on close. All file state (_fs, _overwriteFile,
 * _splitFileNumber) is handled under lock(this). The lock is re-entrant, so FileControl can call
 * NewFile and CloseFile, which write through WriteBufferToFile, while it holds the lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.LanguageManagement.LanguageTexts.Properties;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.Output
{
    #region class FileOutput

    class FileOutput : IOperationControlObserver, IOutput
    {
        #region Constants

        internal const long MegaByte = 1024 * 1024;
        /// <summary>
        /// Byte cap used when the max-size parameter is zero or negative; FileControl compares it
        /// with the stream position.
        /// </summary>
        private const long AbsMaxFileSize = 1024 * 1024 * 1024; // 1GByte

        #endregion

        #region PrivateRegion

        /// <summary>
        /// Null means no file is open; FileControl opens one on the next write and every close sets
        /// it back to null.
        /// </summary>
        private FileStream _fs;
        private object _pUnkRunContext;

        readonly private IDataOutputMaker _iDataOutputMaker;
        private readonly BaseOutputConfiguration _outputDestination;
        /// <summary>
        /// Set to false when the user declines to overwrite an existing file; NewFile then refuses
        /// every new file. It is set back to true after a successful close of an open file, in
        /// TerminateOperation, and by the record handler.
        /// </summary>
        private bool _overwriteFile = true;
        /// <summary>
        /// Suffix added to replay- and raw-derived names after a size split; reset to 0 when a new
        /// replay or raw file is selected, so the first part has no suffix.
        /// </summary>
        private int _splitFileNumber;
        readonly private ISounderOutputManager _iSounderOutputManager;
        protected ParameterProxySet ParameterSet;
        /// <summary>
        /// Comes from asking for ITransceiverManager2 and casting the result; when the cast fails
        /// it is null and FileControl skips the replay-finished check.
        /// </summary>
        readonly private IParameterProviderDN _parameterProviderTransceiverReplay;
        /// <summary>
        /// Set by each StartOperation call. Replay-derived names are used only when it is true and
        /// the replay state parameter is ON.
        /// </summary>
        bool _bReplay;
        readonly private StringParameterProxy _filePathParameterProxy = new StringParameterProxy();
        readonly private IntParameterProxy _fileMaxSizeParameterProxy = new IntParameterProxy();
        readonly StringParameterProxy _rawFileNameParameterProxy = new StringParameterProxy();
        readonly private StringParameterProxy _onCommandParameterProxy = new StringParameterProxy();
        readonly StringParameterProxy _replayFileNameParameterProxy = new StringParameterProxy();
        readonly StringParameterProxy _fileNamePrefixParameterProxy = new StringParameterProxy();
        readonly IntParameterProxy _replayStateParameterProxy = new IntParameterProxy();
        /// <summary>
        /// Level passed to ShowDebugMessage when a file is closed.
        /// </summary>
        public int Debug;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pUnkRunContext"></param>
        /// <param name="outputDestination"></param>
        public FileOutput(object pUnkRunContext, IBaseOutput outputDestination)
        {
            Debug = 0;
            _pUnkRunContext = pUnkRunContext;
            if (pUnkRunContext != null)
            {
                // Without a run context both services stay null and StartOperation returns early,
                // so no parameters are subscribed.
                _iSounderOutputManager = ((IServiceProvider)pUnkRunContext).GetService(typeof(ISounderOutputManager)) as ISounderOutputManager;
                _parameterProviderTransceiverReplay = ((IServiceProvider)pUnkRunContext).GetService(typeof(ITransceiverManager2)) as IParameterProviderDN;
            }
            // Null when the destination is not a maker; files are then written with no start or
            // end data. outputDestination is dereferenced on the next line, so it must not be
            // null.
            _iDataOutputMaker = outputDestination as IDataOutputMaker;
            _outputDestination = outputDestination.BaseOutputConfiguration;
        }

        void ReplayFileNameParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;                                 // Parameter exists but may have no readable value

            var replayFileName = (string)args.parameterValue;
            // Only a non-empty name starts a new sequence: the split counter restarts so the first
            // file of the new replay has no suffix, and closing forces the next write to open a
            // file under that name.
            if (!String.IsNullOrEmpty(replayFileName))
            {
                _splitFileNumber = 0;
                lock (this)
                {
                    CloseFile(EnumTerminationMode.Automatic);
                }
            }
        }

        void OnCommandParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Any change closes the file, whatever the value, including null.
            lock (this)
            {
                CloseFile(EnumTerminationMode.Automatic);
            }
        }

        void RawFileNameParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;                     // Parameter exists but may have no readable value

            var rawFileName = (string)args.parameterValue;
            // The file is cut at a new raw name only when synchronized with raw recording (value
            // 1), since only then does ConstructFileName use that name.
            if (!String.IsNullOrEmpty(rawFileName) && _iSounderOutputManager.SynchronizeWithRawDataRecording == 1)
            {
                // It is when a sounder starts logging
                _splitFileNumber = 0;
                lock (this)
                {
                    CloseFile(EnumTerminationMode.Automatic);
                }
            }
        }
        #region ValueChangeEvent Handler

        void RecordParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;                                 // Parameter exists but may have no readable value

            lock (this)
            {
                // Clears a declined overwrite, so a later record change allows new files again; a
                // value other than Set also ends the current file as a manual termination.
                _overwriteFile = true;
                var record = (int)args.parameterValue;
                if (record != (int)EnumRecord.Set)
                    CloseFile(EnumTerminationMode.Manual);
            }
        }
        #endregion

        /// <summary>
        /// Makes sure a file is open and within limits before a write. It returns false only when
        /// NewFile refused because overwriting was declined, which makes WriteBufferToOutput drop
        /// the buffer.
        /// </summary>
        private bool FileControl(ulong pingTime, bool pingListIsEmpty)
        {
            bool res = true;
            lock (this)
            {
                if (_fs == null)        // File is not open, go try to open one
                    res = NewFile(pingTime);
                if (_fs != null)
                {
                    long maxFileSize = AbsMaxFileSize;
                    // A positive parameter value replaces the 1 GB cap and is compared with the
                    // byte position as it stands.
                    if (_fileMaxSizeParameterProxy.GetValue() > 0)
                        maxFileSize = _fileMaxSizeParameterProxy.GetValue();
                    // The check comes before the write, so a file can exceed the limit by one
                    // buffer. For example, with a limit of 1000, position 990 and a 50-byte
                    // buffer, the file reaches 1040 and is split on the next call.
                    if (_fs.Position > maxFileSize)
                    {// We've written too much, no more
                        CloseFile(EnumTerminationMode.Automatic);
                        // The close can fail and leave _fs set; the split counter then does not
                        // advance and no new file is opened.
                        if (_fs == null)
                        {
                            // Raw- and replay-derived names get "-1", "-2" and so on; time-based
                            // names do not use the counter and differ by the new ping time.
                            _splitFileNumber++;
                            res = NewFile(pingTime);
                        }
                    }
                    else if (_parameterProviderTransceiverReplay != null)
                    { // tricky bit, we determine that a file replay has finished and close the outfile when any "extra" pings have been processed
                        object replayFinishedObject;
                        int hr;
                        _parameterProviderTransceiverReplay.GetParameter_r(EKText.ReplayFileFinishedString, out replayFinishedObject, out hr);
                        // A negative hr means the parameter could not be read, so the replay is
                        // not treated as finished.
                        if (hr >= 0)
                        {
                            var replayFinished = (bool)replayFinishedObject;
                            // Closing waits until the ping list is empty, so pings still queued
                            // after the replay ends go into the same file.
                            if (replayFinished && pingListIsEmpty)
                            {
                                CloseFile(EnumTerminationMode.Automatic);
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Open new data file
        /// </summary>
        /// <returns>false when no file may be opened because overwriting was declined</returns>
        private bool NewFile(ulong dwlTime)
        {
            // After a declined overwrite, no file is opened until _overwriteFile is set to true
            // again.
            if (!_overwriteFile)
                return false;
            var fn = "";
            try
            {
                string usingChannelName = _outputDestination.ChannelShortName;
                // The channel suffix is dropped when the configuration leaves the channel out of
                // file names.
                if (!_outputDestination.UseChannelInName)
                    usingChannelName = string.Empty;

                fn = ConstructFileName(_filePathParameterProxy.GetValue(), dwlTime, usingChannelName, _outputDestination.FileExtension);
                try
                {
                    // CreateNew throws IOException when the file exists, which leads to the
                    // overwrite question instead of silent truncation.
                    _fs = new FileStream(fn, FileMode.CreateNew);
                }
                catch (IOException)
                {   // File of that name already exists, so warn the user and ask what to do
                    var st = new StackTrace();
                    BaseCollector.ShowDebugMessage(1, @"Stack trace for override:  ", st.ToString());
                    var fileMessage = $"{fn}";
                    if (AskToOverwrite(fileMessage))
                    {
                        // Create truncates the existing file after the user answers Yes.
                        _fs = new FileStream(fn, FileMode.Create);
                        _overwriteFile = true;
                    }
                    else
                    {
                        _overwriteFile = false;
                        return false;
                    }
                }
                if (_iDataOutputMaker != null)
                {
                    // Start data goes into every new file, including each part after a size split.
                    var buf = _iDataOutputMaker.MakeInitData(fn);
                    if (buf != null)
                        WriteBufferToFile(buf);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and the method still returns true; if _fs stayed null, the
                // next write calls NewFile again.
                BaseCollector.ShowExceptionMessage(GetType().Name + @": " + fn, MethodBase.GetCurrentMethod().Name, ex);
            }
            return true;
        }

        /// <summary>
        /// The WPF message box is asked in a method of its own, so a new file is written where WPF
        /// is not loaded (Mono) as long as no file of that name exists.
        /// </summary>
        private static bool AskToOverwrite(string fileMessage)
        {
            var response = MessageBox.Show(Resources.FileOverwriteMessage + " " + fileMessage, "", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            // Only Yes allows overwriting; any other result declines.
            return response == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Callers are expected to hold the lock.
        /// </summary>
        private void CloseFile(EnumTerminationMode closingMode)
        {
            try
            {
                // Calling it with no file open does nothing, so extra closes from handlers are
                // harmless.
                if (_fs != null)
                {
                    BaseCollector.ShowDebugMessage(Debug, GetType().Name + @": " + _fs.Name, MethodBase.GetCurrentMethod().Name);
                    if (_iDataOutputMaker != null)
                    {
                        // End data is written before the stream closes; closingMode tells the
                        // maker whether the close was Automatic (split, replay end, parameter
                        // change) or Manual.
                        byte[] buf = _iDataOutputMaker.MakeTerminationData(closingMode);
                        if (buf != null)
                            WriteBufferToFile(buf);
                    }
                    _fs.Close();
                    _fs = null;
                    // A successful close clears any earlier decline, so the next file may be
                    // opened.
                    _overwriteFile = true;
                }
            }
            catch (Exception ex)
            {
                // If Close threw, _fs is still set and its name is reported.
                if (_fs != null)
                    BaseCollector.ShowExceptionMessage(GetType().Name + @": " + _fs.Name, MethodBase.GetCurrentMethod().Name, ex);
                else
                    BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private bool WriteBufferToFile(byte[] buf)
        {
            var fsname = "";
            try
            {
                // Re-entrant, so calls from NewFile or CloseFile inside FileControl's lock do not
                // block.
                lock (this)
                {
                    // With no open file or a null buffer nothing is written, and the method still
                    // returns true.
                    if ((_fs != null) && buf != null)
                    {
                        fsname = _fs.Name;
                        _fs.Write(buf, 0, buf.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name + @": " + fsname, MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Write a buffer 
        /// </summary>
        /// <param name="buf">data to write</param>
        /// <param name="pingTime">parameter to create new file</param>
        public bool WriteBufferToOutput(byte[] buf, ulong pingTime, bool pingListIsEmpty=true)
        {
            // When FileControl returns false, the short-circuit skips the write and returns true.
            // The buffer is then dropped without reporting a failure; false comes only from a
            // failed write.
            return (!FileControl(pingTime,pingListIsEmpty) || WriteBufferToFile(buf));
        }

        /// <summary>
        /// Construct a filename from the station, ping time etc.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="dwlTime"></param>
        /// <param name="channelID"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        private string ConstructFileName(string path, ulong dwlTime, string channelID, string extension)
        {
            // The ping time is a Windows file time. FromFileTime gives local time and
            // ToUniversalTime turns it back to UTC, so names carry UTC.
            var dw = DateTime.FromFileTime((long)dwlTime);
            dw = dw.ToUniversalTime();
            string CH = "";
            if (!String.IsNullOrEmpty(channelID))
            {
                if ((channelID != General.NoneString))
                {
                    CH = "-" + channelID;
                }
            }
            string fileprefix = "";
            if (!string.IsNullOrEmpty(_fileNamePrefixParameterProxy.GetValue()))
            {
                fileprefix = _fileNamePrefixParameterProxy.GetValue() + "-";
            }
            // With prefix "ABC" and channel "CH1" the default name is "ABC-DyyyyMMdd-THHmmss-CH1".
            var fn = $"{fileprefix}D" + dw.ToString("yyyyMMdd") + "-T" + dw.ToString("HHmmss") + CH;
            var rawFileName = _rawFileNameParameterProxy.GetValue();
            // When not synchronized with raw recording the raw name is ignored.
            if (_iSounderOutputManager.SynchronizeWithRawDataRecording == 0)
                rawFileName = "";
            // A raw recording name, when synchronized, replaces the time-based name completely and
            // keeps only the channel suffix and, after a size split, the split number.
            if (!string.IsNullOrEmpty(rawFileName))
                fn = Path.GetFileNameWithoutExtension(rawFileName) + CH + (_splitFileNumber > 0 ? "-" + _splitFileNumber : "");
            else
            {
                var replayFileName = _replayFileNameParameterProxy.GetValue();
                // A replay name is used only when replay is ON in the parameter and StartOperation
                // was called with bReplay true. For example, replay "run.raw", channel "X" and
                // split 2 give "run-X-2".
                if (!string.IsNullOrEmpty(replayFileName) && _replayStateParameterProxy.GetValue() == (int)EnumReplay.ON && _bReplay)
                {
                    string fileSep = "";
                    if (_splitFileNumber > 0)
                        fileSep = "-" + _splitFileNumber;
                    fn = Path.GetFileNameWithoutExtension(replayFileName) + CH +fileSep;
                }
            }
            // Characters not allowed in Windows file names become spaces; this also covers any
            // that come from the prefix or channel name.
            char[] invalidChars = { '/', '\\', ':', '*', '?', '"', '<', '>', '|' };
            foreach (char c in invalidChars)
            {
                fn = fn.Replace(c, ' ');
            }
            // The path is joined with "/" and used as given; the extension comes from the output
            // configuration.
            return path + "/" + fn + "." + extension;
        }

        /// <summary>
        /// Force to close an output file
        /// </summary>
        public void CloseFileWriting()
        {
            lock (this)
            {
                // Ends the open file as a manual termination; the next write opens a new one.
                CloseFile(EnumTerminationMode.Manual);
            }
        }

        void FilePathOnValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;                             //Parameter exists but may have no readable value

            lock (this)
            {
                // Used for both path and prefix changes; either one changes the name, so the
                // current file is ended and the next write opens one under the new settings.
                CloseFile(EnumTerminationMode.Automatic);
            }
        }

        public void Release()
        {
        }

        public void StartOperation(bool bReplay, string bstrFiles)
        {
            _bReplay = bReplay;
            // Setup happens only once: a second call returns at the ParameterSet check until
            // TerminateOperation clears it, while _bReplay above is still updated.
            if (_pUnkRunContext == null)
                return;
            if (ParameterSet != null)
                return;
            try
            {
                var serviceLocator = new ServiceLocator(_pUnkRunContext);            
                ParameterSet = new ParameterProxySet(serviceLocator.LocateService(typeof(IParameterServerDN)));

                ParameterSet.Add(_filePathParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.FilePathString));
                ParameterSet.Add(_fileMaxSizeParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileMaxSizeString));
                ParameterSet.Add(_rawFileNameParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileNameString));
                ParameterSet.Add(_onCommandParameterProxy.Initialize(EKText.SounderStorageManagerString + "/OnCommand"));
                ParameterSet.Add(_fileNamePrefixParameterProxy.Initialize(EKText.SounderStorageManagerString + "/" + EKText.RawFileNamePrefixString));
                ParameterSet.Add(_replayStateParameterProxy.Initialize(EKText.TransceiverMgrString + "/" + EKText.ReplayString));

                var fileNamePath = EKText.TransceiverMgrString + "/";
                var replayer = ((IServiceProvider)_pUnkRunContext).GetService(typeof(IReplayer));
                // When an IReplayer service exists, the replay file name is read from the Replayer
                // parameters instead of the transceiver manager.
                if (replayer != null)
                    fileNamePath = "Replayer" + "/";

                ParameterSet.Add(_replayFileNameParameterProxy.Initialize(fileNamePath + EKText.ReplayFileNameString));
                // The proxies are subscribed before their handlers are attached.
                ParameterSet.Subscribe("Local");

                _filePathParameterProxy.ValueChangeEvent += FilePathOnValueChangeEvent;
                _rawFileNameParameterProxy.ValueChangeEvent += RawFileNameParameterProxyOnValueChangeEvent;
                _onCommandParameterProxy.ValueChangeEvent += OnCommandParameterProxyOnValueChangeEvent;
                _replayFileNameParameterProxy.ValueChangeEvent += ReplayFileNameParameterProxyOnValueChangeEvent;
                // Size and replay state have no handlers; FileControl and ConstructFileName read
                // them on demand.
                _fileNamePrefixParameterProxy.ValueChangeEvent += FilePathOnValueChangeEvent;

            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public void TerminateOperation()
        {
            // Without a prior successful setup there is nothing to undo.
            if (ParameterSet == null)
                return;

            // Handlers are removed before unsubscribing, so no late change can close a file during
            // teardown. The open file is not closed here; that is left to CloseFileWriting.
            _filePathParameterProxy.ValueChangeEvent -= FilePathOnValueChangeEvent;
            _rawFileNameParameterProxy.ValueChangeEvent -= RawFileNameParameterProxyOnValueChangeEvent;
            _onCommandParameterProxy.ValueChangeEvent -= OnCommandParameterProxyOnValueChangeEvent;
            _replayFileNameParameterProxy.ValueChangeEvent -= ReplayFileNameParameterProxyOnValueChangeEvent;
            _fileNamePrefixParameterProxy.ValueChangeEvent -= FilePathOnValueChangeEvent;

            ParameterSet.Unsubscribe();
            ParameterSet.Terminate();
            ParameterSet = null;
            // Clears a declined overwrite so the next operation may create files.
            _overwriteFile = true;
        }
    }

    #endregion
}
