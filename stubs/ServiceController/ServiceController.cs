// Stand-in for Windows' service control manager (System.ServiceProcess.ServiceController), a host that
// Mono does not implement. Service states live in a small text file, one "Name=State" a line; the
// environment variable LORNEVIA_SERVICE_STATES names it (default services.txt beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController
    {
        private readonly string _serviceName;

        public ServiceController(string name)
        {
            _serviceName = name;
        }

        private static string StatesFile
        {
            get
            {
                return Environment.GetEnvironmentVariable("LORNEVIA_SERVICE_STATES")
                       ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "services.txt");
            }
        }

        private static Dictionary<string, ServiceControllerStatus> ReadStates()
        {
            var states = new Dictionary<string, ServiceControllerStatus>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(StatesFile))
            {
                foreach (string[] pair in File.ReadAllLines(StatesFile).Select(l => l.Split('=')).Where(p => p.Length == 2))
                {
                    states[pair[0].Trim()] = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), pair[1].Trim());
                }
            }
            return states;
        }

        /// <summary>
        /// Status is read from the states file on every get in this stub, unlike Windows'
        /// ServiceController, which keeps the status it last read until Refresh is called.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                ServiceControllerStatus status;
                if (!ReadStates().TryGetValue(_serviceName, out status))
                {
                    throw new InvalidOperationException("Service " + _serviceName + " was not found on computer '.'.");
                }
                return status;
            }
        }

        public void Stop()
        {
            Dictionary<string, ServiceControllerStatus> states = ReadStates();
            if (!states.ContainsKey(_serviceName))
            {
                throw new InvalidOperationException("Cannot open " + _serviceName + " service on computer '.'.");
            }
            // Stop marks the service Stopped at once in this stub, whereas Windows' Stop only
            // sends the stop request and the status passes through StopPending.
            states[_serviceName] = ServiceControllerStatus.Stopped;
            File.WriteAllLines(StatesFile, states.Select(s => s.Key + "=" + s.Value));
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                }
                System.Threading.Thread.Sleep(100);
            }
        }
    }
}
