/*
 * Stops each Windows service named on the command line, in order, and logs progress to a text
 * file. Main opens the log, calls StopService for each name with a 30-second wait, then flushes.
 * StopService stops a service only if it is Running, and logs any exception instead of rethrowing
 * it.
 */
using System;
using System.ServiceProcess;
using System.IO;

namespace StopServices
{
    class Program
    {
        /// <summary>
        /// Main assigns this before any StopService call, and StopService writes to it without
        /// checking.
        /// </summary>
        private static StreamWriter _streamWriter;

        static void Main(string[] args)
        {
            _streamWriter = File.CreateText("c:\\temp\\x.txt");
            _streamWriter.WriteLine("StopServices started");
            foreach (var service in args)
                {
                    _streamWriter.WriteLine("StopService " + service);
                    StopService(service, 30000);
                }
            _streamWriter.WriteLine("StopServices ended.");
            // The writer is never disposed, so without this flush the buffered lines could be lost
            // at exit.
            _streamWriter.Flush();
        }

        public static void StopService(string serviceName, int timeoutMilliseconds)
        {
            ServiceController service = new ServiceController(serviceName);
            try
            {
                if (service.Status == ServiceControllerStatus.Running)
                {
                    TimeSpan timeoutSpan = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                    service.Stop();
                    // If the service has not stopped within the timeout, this throws a
                    // TimeoutException, which the catch below logs.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, timeoutSpan);
                }
                else
                {
                    _streamWriter.WriteLine("Service not running.");
                }
            }
            catch
            {
                _streamWriter.WriteLine("Stop Service exception");
            }
        }
    }
}
