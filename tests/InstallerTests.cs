/*
 * Checks the view model behind the installer's running-processes dialog against real processes.
 * Each test copies the system sleep program into a temporary folder under a random name, starts
 * it, and builds the view model from a list of names. Its CloseAction is replaced by a counter, so
 * a closed dialog shows up as a number. A finally block kills the sleeper if an assertion ends the
 * test first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using CustomBA;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The installer's "files in use" dialog logic (012, RunningProcessesViewModel), which touches no WPF
    /// type. Each test starts its own process: a copy of sleep under a name no other process has.
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// Returns the started process and, through name, the file name it runs under; the caller
        /// owns the process and must make sure it is ended.
        /// </summary>
        private static Process StartUniqueProcess(TempFolder dir, out string name)
        {
            // Four letters plus the first ten hex digits of a new GUID, for example
            // lvba3f9c2e7a1b, so no other process has this name.
            name = "lvba" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string path = dir.File(name);
            // The copy keeps the program's execute permission.
            File.Copy("/bin/sleep", path);
            // The argument makes the copy sleep for 60 seconds, much longer than a test takes.
            var process = Process.Start(path, "60");
            // Wait until the system lists the new process under its name.
            for (int i = 0; i < 50 && Process.GetProcessesByName(name).Length == 0; i++)
            {
                // At most 50 waits of 100 ms, about five seconds; if the name never appears, the
                // process is still returned and the assertions fail instead.
                System.Threading.Thread.Sleep(100);
            }
            return process;
        }

        [Fact]
        public void ListsTheRunningOnesAndTryAgainClosesOnlyOnceTheyAreGone()
        {
            using (var dir = new TempFolder())
            {
                string name;
                var process = StartUniqueProcess(dir, out name);
                try
                {
                    int closed = 0;
                    // The first name has no process, so only the sleeper's name may be listed as
                    // running.
                    var viewModel = new RunningProcessesViewModel(new List<string> { "lvba-not-running", name });
                    viewModel.CloseAction = () => closed++;

                    Assert.Equal(new[] { name }, viewModel.RunningProcesses);
                    // While the process lives, Try again must keep the dialog open and stay in the
                    // Running state.
                    viewModel.TryAgainCommand.Execute(null);
                    Assert.Equal(0, closed);
                    Assert.Equal(RunningProcessesState.Running, viewModel.ProcessesState);

                    process.Kill();
                    // Waiting for the exit makes sure the name has left the process list before
                    // the view model looks again.
                    process.WaitForExit(3000);
                    viewModel.TryAgainCommand.Execute(null);
                    Assert.Empty(viewModel.RunningProcesses);
                    Assert.Equal(1, closed);
                    Assert.Equal(RunningProcessesState.Stopped, viewModel.ProcessesState);
                }
                finally
                {
                    if (!process.HasExited) process.Kill();
                }
            }
        }

        [Fact]
        public void ForceStopEndsTheListedProcessAndCloses()
        {
            using (var dir = new TempFolder())
            {
                string name;
                var process = StartUniqueProcess(dir, out name);
                try
                {
                    int closed = 0;
                    var viewModel = new RunningProcessesViewModel(new List<string> { name });
                    viewModel.CloseAction = () => closed++;

                    // The test never kills the process itself, so WaitForExit returning true
                    // within three seconds shows that Force stop ended it.
                    viewModel.ForceStopCommand.Execute(null);

                    Assert.True(process.WaitForExit(3000));
                    Assert.Equal(1, closed);
                    Assert.Equal(RunningProcessesState.Stopped, viewModel.ProcessesState);
                }
                finally
                {
                    if (!process.HasExited) process.Kill();
                }
            }
        }
    }
}
