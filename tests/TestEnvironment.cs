using System;
using System.IO;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Models;
using Xunit;

// The app is one process with shared state (container, databases, settings): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Employment.Mobile.Tests
{
    /// <summary>
    /// One process-wide setup, as the app's start does it: a data folder of the run, app metadata
    /// and the container's registrations (the container locks after its first resolve).
    /// </summary>
    public static class TestEnvironment
    {
        private static readonly object Gate = new object();
        private static bool _started;

        public static string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "mivelia-tests-" + Guid.NewGuid().ToString("N"));

        public static void Start()
        {
            lock (Gate)
            {
                if (_started)
                    return;
                Directory.CreateDirectory(DataFolder);
                Environment.SetEnvironmentVariable("HOME", DataFolder);
                Environment.SetEnvironmentVariable("MIVELIA_DATA_DIR", DataFolder);
                AppMetaData.Current = new AppMetaData { AppName = "mivelia", AppDatabaseName = "mivelia", ApplicationVersion = "1.0", BaseServiceUri = "http://localhost:5080/api/" };
                IOCManagerBase.RegisterClasses();
                MIVELIA.Portable.IOCManagerPortable.RegisterClasses();
                _started = true;
            }
        }
    }
}
