/*
 * Publishes memory readings of the current process as parameters and logs each reading to a text
 * file. The constructor registers the parameters, copies the Period and MemoryType defaults into a
 * shared IMemoryMonitor, and subscribes to parameter changes and memory reads. Setting Debug opens
 * a log and starts the monitor, or stops both. Each reading updates the current and delta
 * parameters and appends a line through LogMemory. Pings from the ping info controller, subscribed
 * in OnAcquireServices, each trigger one Poll, and Period and MemoryType are persisted through
 * ParamStg.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.ServiceUtilities;
using UtilityMemoryMonitor = Lornevia.CommonAndInterfaces.Utility.ServiceUtilities.MemoryMonitor;

namespace Lornevia.TestComponents
{
    public class MemoryMonitor : ParameterProviderComponent, IPersistStateDN
    {
        private readonly DoubleParameter _currentMemoryUsage = new DoubleParameter();
        private readonly DoubleParameter _deltaMemoryUsage = new DoubleParameter();
        private readonly IntParameter _period = new IntParameter();
        private readonly IntParameter _memoryType = new IntParameter();
        private readonly IntParameter _debug = new IntParameter();
        private readonly IMemoryMonitor _memoryMonitor = new UtilityMemoryMonitor();
        /// <summary>
        /// Maps the MemoryType parameter value to a MemorySizeType. The keys run 0 to 8 with no
        /// gaps, so the check 0 &lt;= index &lt; Count in MemoryMonitorParameterChanged accepts
        /// exactly the keys present.
        /// </summary>
        private readonly Dictionary<long, UtilityMemoryMonitor.MemorySizeType> _memoryTypes = new Dictionary<long, UtilityMemoryMonitor.MemorySizeType>()
                                                                            {
                                                                                {0, UtilityMemoryMonitor.MemorySizeType.NonpagedSystemMemorySize64},
                                                                                {1, UtilityMemoryMonitor.MemorySizeType.PagedMemorySize64},
                                                                                {2, UtilityMemoryMonitor.MemorySizeType.PagedSystemMemorySize64},
                                                                                {3, UtilityMemoryMonitor.MemorySizeType.PeakPagedMemorySize64},
                                                                                {4, UtilityMemoryMonitor.MemorySizeType.PeakVirtualMemorySize64},
                                                                                {5, UtilityMemoryMonitor.MemorySizeType.PeakWorkingSet64},
                                                                                {6, UtilityMemoryMonitor.MemorySizeType.PrivateMemorySize64},
                                                                                {7, UtilityMemoryMonitor.MemorySizeType.VirtualMemorySize64},
                                                                                {8, UtilityMemoryMonitor.MemorySizeType.WorkingSet64},

                                                                            };
        /// <summary>
        /// A single writer is shared by StartLogging, LogValues and the Debug 0 stop, so at most
        /// one log file is open per component.
        /// </summary>
        private readonly LogMemory _logMemory = new LogMemory();

        public MemoryMonitor()
        {
            Add(_currentMemoryUsage.Initialize("CurrentMemoryUsage", "Current Memory Usage in bytes", default(double)));
            Add(_deltaMemoryUsage.Initialize("DeltaMemoryUsage", "Delta Memory Usage in bytes (Current - First)", default(double)));
            Add(_period.Initialize("Period", "Period in ms between each memory measurement", 5000));
            Add(_memoryType.Initialize("MemoryType", "Memory to monitor: 0=NonpagedSystemMemorySize64, 1=PagedMemorySize64, 2=PagedSystemMemorySize64, 3=PeakPagedMemorySize64, 4=PeakVirtualMemorySize64, 5=PeakWorkingSet64, 6=PrivateMemorySize64, 7=VirtualMemorySize64, 8=WorkingSet64", 8));
            // Records the enum name for the default index, so 8 gives WorkingSet64. It is updated
            // again on each valid MemoryType change.
            _memoryType.AddAttribute("MemoryType", _memoryTypes[_memoryType.Value].ToString());
            Add(_debug.Initialize("Debug", "0: Stop Memory Monitoring, 1: Start Timer Based Monitoring, 2: Start Ping Based Monitoring", 0));
             
            // Until these parameters change, a first Start measures WorkingSet64 every 5000 ms.
            _memoryMonitor.PeriodInMs = _period.Value;
            _memoryMonitor.MemoryType = _memoryTypes[_memoryType.Value];

            ParameterChanged += MemoryMonitorParameterChanged;
            _memoryMonitor.OnMemoryRead += _memoryMonitor_OnMemoryRead;
        }

        private void _memoryMonitor_OnMemoryRead(IMemorySizes memorySizes)
        {
            // A null reading is ignored completely, and neither the parameters nor the log are
            // touched.
            if (memorySizes != null)
            {
                // If an assignment throws OverflowException, any later assignment is skipped and
                // the parameters keep their earlier values, but LogValues below still runs.
                try
                {
                    _currentMemoryUsage.Value = memorySizes.CurrentMemorySize;
                    _deltaMemoryUsage.Value = memorySizes.DeltaMemorySize;
                }
                catch (OverflowException)
                {
                }

                // The logged line comes from a fresh GetMemoryUsage call on the monitor, not from
                // the memorySizes argument.
                LogValues();
            }
        }

        private void MemoryMonitorParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            switch (args.Name)
            {
                case "Debug":

                    // The value is cast with an unboxing cast, and any Debug value other than 0, 1
                    // or 2 leaves the monitor and the log unchanged.
                    switch ((int)args.Value)
                    {
                        case 0:
                            _memoryMonitor.Stop();
                            _logMemory.StopLog();
                            break;

                        case 1:
                            // The log is opened before the monitor starts, so the first reading
                            // already has a file with a heading to go into.
                            StartLogging();
                            _memoryMonitor.Start(false);
                            break;

                        case 2:
                            StartLogging();
                            _memoryMonitor.Start(true);
                            break;
                    }
                    break;

                case "Period":
                    // The new period is handed straight to the monitor with no range check here.
                    _memoryMonitor.PeriodInMs = Convert.ToInt32(args.Value);
                    break;

                case "MemoryType":
                    int memIdx = Convert.ToInt32(args.Value);
                    // An index such as 9 or -1 is ignored, so the monitor type and the MemoryType
                    // attribute keep their previous values.
                    if (memIdx >= 0 && memIdx < _memoryTypes.Count)
                    {
                        _memoryMonitor.MemoryType = _memoryTypes[memIdx];
                        _memoryType.AddAttribute("MemoryType", _memoryTypes[memIdx].ToString());
                    }
                    break;
            }
        }

        private void StartLogging()
        {
            string machineName = Environment.MachineName;
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            // Builds the folder
            // CommonApplicationData\Lornevia\<ApplicationName>\Log\<machine>.<yyyyMMdd_HHmmss>.
            // Each start at a new second therefore gets its own folder, while two starts in the
            // same second reuse the folder and file name.
            string path = Path.GetFullPath(string.Format(@"{0}\Lornevia\{1}\Log\{2}.{3}",
                                                          Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                          ApplicationProperties.ApplicationName, machineName, timestamp));
            Directory.CreateDirectory(path);
            string fullFileName = string.Format("{0}\\{1}.{2}.MemLog", path, machineName, timestamp);
            
            _logMemory.StartLog(fullFileName);
            // The heading is written first, so every usage line written later by LogValues follows
            // it.
            _logMemory.WriteLine(_memoryMonitor.GetMemoryHeading());
        }

        private void LogValues()
        {
            // When no log is open, LogMemory drops this line silently.
            _logMemory.WriteLine(_memoryMonitor.GetMemoryUsage());
        }

        /// <summary>
        /// Ping events are subscribed only if both the workspace data model and the ping controller
        /// resolve; otherwise Poll is never triggered by pings. The base result is returned in
        /// either case.
        /// </summary>
        protected override bool OnAcquireServices()
        {
            IWorkspaceDataModel workspaceDataModel = LocateService<IWorkspaceDataModel>();
            if (workspaceDataModel != null)
            {
                IPingInfoController pingInfoController = workspaceDataModel.ServiceRepository.Resolve<IPingInfoController>();
                if (pingInfoController != null)
                {
                    pingInfoController.PingExecuted += PingInfoControllerPingExecuted;
                }
            }
            return base.OnAcquireServices();
        }

        private void PingInfoControllerPingExecuted(object sender, EventArgs e)
        {
            // Each executed ping triggers one memory reading on the monitor.
            _memoryMonitor.Poll();
        }

        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0; // Update result
            // Values are loaded only when bit 0 of the flag is clear, and result is 0 on every
            // path.
            if ((1 & persistStateFlag) == 0)
            {
                ParamStg paramStg = new ParamStg(pUnkStateContext);
                _period.Value = paramStg.GetLongValue("Period", _period);
                _memoryType.Value = paramStg.GetLongValue("MemoryType", _memoryType);
            }
        }

        /// <summary>
        /// Period and MemoryType are always saved regardless of the flag, while Debug and the
        /// measured values are not persisted.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            ParamStg paramStg = new ParamStg(pUnkStateContext);
            paramStg.SetLongValue("Period", _period);
            paramStg.SetLongValue("MemoryType", _memoryType);
        }
    }

    /// <summary>
    /// Wraps at most one open StreamWriter, and every write is a no-op while no log is open.
    /// </summary>
    public class LogMemory
    {
        private StreamWriter _streamWriter;

        public void StartLog(string filename)
        {
            // Starting a new log first closes any writer that is still open, so repeated starts
            // never leave an earlier file held open.
            if (_streamWriter != null)
            {
                _streamWriter.Close();
            }
            // AutoFlush pushes each line to disk as soon as it is written. Passing false for
            // append overwrites an existing file with the same name.
            _streamWriter = new StreamWriter(filename, false) { AutoFlush = true };
        }

        public void Write(string text)
        {
            if (_streamWriter != null)
            {
                _streamWriter.Write(text);
            }
        }

        public void WriteLine(string text)
        {
            if (_streamWriter != null)
            {
                _streamWriter.WriteLine(text);
            }
        }

        public void StopLog()
        {
            if (_streamWriter != null)
            {
                _streamWriter.Close();
                // Clearing the field makes later writes no-ops and lets StopLog be called again
                // without effect.
                _streamWriter = null;
            }
        }
    }
}
