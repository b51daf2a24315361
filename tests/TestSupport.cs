using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

// Several tests change the process's current folder or environment: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lornevia.Tests
{
    /// <summary>
    /// The WCF services and proxies of the tests hold many pool threads, and Mono's pool grows only
    /// slowly past its minimum (the processor count), which holds proxies, calls and callbacks back
    /// for many seconds: the tests that talk WCF raise the minimum before they start.
    /// </summary>
    public static class PoolThreads
    {
        public static void Raise()
        {
            ThreadPool.SetMinThreads(64, 64);
        }
    }

    /// <summary>A temporary folder that is the current folder while the test runs.</summary>
    public sealed class TempFolder : IDisposable
    {
        private readonly string _previous = Environment.CurrentDirectory;

        public TempFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lornevia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = Path;
        }

        public string Path { get; }

        public string File(string name)
        {
            return System.IO.Path.Combine(Path, name);
        }

        /// <summary>Runs a program's Main as its command line does and returns its exit code.</summary>
        public static int RunMain(string assemblyName, params string[] args)
        {
            MethodInfo main = Assembly.Load(assemblyName).EntryPoint;
            object result = main.Invoke(null, new object[] { args });
            return result is int code ? code : 0;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previous;
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
