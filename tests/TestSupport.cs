using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Xunit.Abstractions;
using Xunit;

// Several tests change the process's current folder or environment: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Lornevia.Tests.WcfTestsFirst", "Lornevia.Tests")]

namespace Lornevia.Tests
{
    /// <summary>
    /// The WCF proxy tests wait on discovery and on Mono's net.tcp, which the components that earlier tests
    /// leave running in this process (timers, port readers) slow down past the tests' waits: they run first,
    /// the others after them, each group in name order.
    /// </summary>
    public class WcfTestsFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains("Tests.Wcf") ? 0 : 1).ThenBy(c => c.DisplayName, StringComparer.Ordinal);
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
