using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Android.App;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Employment.Mobile.Launcher;
using Employment.Mobile.MIVELIA.XForms.VMs.Landing;
using Rg.Plugins.Popup.Services;
using Xunit;

// The app is one process with shared state (container, databases, settings): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Employment.Mobile.Tests
{
    /// <summary>
    /// Starts the program once for all tests as the launcher starts it: the server stand-in on
    /// localhost, then the app on the stand-in device, up to its landing page.
    /// </summary>
    public static class TestEnvironment
    {
        /// <summary>The server stand-in's address: localhost:5080, or the port MIVELIA_PORT names (the app's manifest is pointed at it).</summary>
        public static readonly string ServerUrl = "http://localhost:" + (Environment.GetEnvironmentVariable("MIVELIA_PORT") ?? "5080");
        private static readonly object Gate = new object();
        private static bool _started;
        private static Process _server;

        public static string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "mivelia-tests-" + Guid.NewGuid().ToString("N"));

        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        /// <summary>Starts the program once; later calls (each test's) bring it back to where a user starts.</summary>
        public static void Start()
        {
            lock (Gate)
            {
                if (_started)
                {
                    Reset();
                    return;
                }
                Directory.CreateDirectory(DataFolder);
                Environment.SetEnvironmentVariable("HOME", DataFolder);
                Environment.SetEnvironmentVariable("MIVELIA_DATA_DIR", DataFolder);
                AndroidHost.DataDir = DataFolder;
                StartServer();
                Launcher.Device.Prepare(Manifest(DataFolder, ServerUrl));
                AndroidHost.Launch(typeof(Main).Assembly);
                Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is LandingActivity, Timeout), "the app did not reach its landing page");
                // Started: the landing page has loaded its news (the last of the start's downloads).
                var landing = (LandingVM)AndroidHost.Run(() => AndroidHost.TopActivity.FormsPages().Single().BindingContext);
                Assert.True(AndroidHost.WaitFor(() => landing.NewsArticles?.Count > 0 && landing.NewsArticles.All(n => n.NewsItem.ImageFileByteArray != null || n.NewsItem.ImageFilePath != null), Timeout), "no news on the landing page");
                AndroidHost.WaitForIdle(Timeout);
                _started = true;
            }
        }

        /// <summary>
        /// Brings the app back to where a new user starts, whatever an earlier test left open: no
        /// dialog or popup, signed out through the app's own sign-out screen, a landing page alone.
        /// </summary>
        private static void Reset()
        {
            // The device looks at its connection and the back end afresh (as on a reconnection), whatever an earlier test did to its network.
            var connectivity = Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<Employment.Mobile.Base.Portable.Services.Interface.IConnectivityService>();
            AndroidHost.Run(() => { connectivity.ConnectionState.Reset(); return connectivity.IsDeviceOnline; });
            AndroidHost.Run(() => connectivity.IsBackEndAvailable(true)).Wait(Timeout);
            bool SignedIn() => Employment.Mobile.Base.Portable.AuthenticationController.IsAuthenticated;
            if (AndroidHost.Run(() => !AndroidHost.Dialogs.Any() && !PopupNavigation.Instance.PopupStack.Any() && !SignedIn()
                && AndroidHost.Activities.Count == 1 && AndroidHost.TopActivity is LandingActivity))
                return;
            if (AndroidHost.Run(SignedIn))
                Open(typeof(LogoutActivity), 0);
            AndroidHost.Run(() =>
            {
                foreach (var dialog in AndroidHost.Dialogs)
                    dialog.Cancel();
                PopupNavigation.Instance.PopAllAsync(false);
            });
            Open(typeof(LandingActivity), global::Android.Content.ActivityFlags.ClearTask);
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.Activities.Count == 1 && AndroidHost.TopActivity is LandingActivity, Timeout), "the app did not go back to its landing page");
        }

        private static void Open(Type screen, global::Android.Content.ActivityFlags flags)
        {
            AndroidHost.Run(() => Application.Context.StartActivity(new global::Android.Content.Intent(Application.Context, screen).AddFlags(global::Android.Content.ActivityFlags.NewTask | flags)));
            AndroidHost.Settle(Timeout);
        }

        /// <summary>
        /// Signs in as a user does (through the sign-in pages of the server stand-in), unless
        /// signed in already; ends on the dashboard.
        /// </summary>
        public static void SignIn()
        {
            Start();
            // On the landing page its own button signs in before the dashboard opens; elsewhere the drawer's row.
            if (!AndroidHost.Run(() => Employment.Mobile.Base.Portable.AuthenticationController.IsAuthenticated))
                Tap(AndroidHost.Run(() => AndroidHost.TopActivity is LandingActivity) ? "Sign in" : "Sign In");
            Assert.True(AndroidHost.WaitFor(() => Employment.Mobile.Base.Portable.AuthenticationController.IsAuthenticated
                && !AndroidHost.Activities.Any(a => a is AuthWebPageActivity), Timeout), "not signed in");
            for (var i = 0; i < 10 && !AndroidHost.WaitFor(() => AndroidHost.TopActivity is JobSeekerDashboardActivity, TimeSpan.FromSeconds(1)); i++)
                AndroidHost.PressBack();
            Assert.True(AndroidHost.Run(() => AndroidHost.TopActivity is JobSeekerDashboardActivity), "not on the dashboard");
            AndroidHost.Settle(Timeout);
        }

        /// <summary>Taps what is called TEXT on the screen on top, as a finger does, and waits until the app has settled.</summary>
        public static void Tap(string text) => Act(() => Finger.Tap(text));

        /// <summary>Types VALUE into the input called TEXT, as the keyboard does, and waits until the app has settled.</summary>
        public static void Type(string text, string value) => Act(() => Finger.Type(text, value));

        /// <summary>Picks VALUE in the picker called TEXT and waits until the app has settled.</summary>
        public static void Pick(string text, string value) => Act(() => Finger.Pick(text, value));

        /// <summary>The outline of the screen on top (top dialog, popup or activity), as the launcher prints it.</summary>
        public static string Screen => AndroidHost.Run(() => AndroidHost.Describe(Finger.TopScreen));

        private static void Act(Func<string> action)
        {
            AndroidHost.Run(action);
            AndroidHost.Settle(Timeout);
        }

        /// <summary>The installed app's manifest in FOLDER, its BaseServiceUri pointed at URL.</summary>
        private static string Manifest(string folder, string url)
        {
            var manifest = Path.Combine(folder, "AndroidManifest.xml");
            File.WriteAllText(manifest, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Replace("http://localhost:5080/", url + "/"));
            return manifest;
        }

        /// <summary>
        /// Runs the server stand-in built beside the tests, unless one already answers.
        /// </summary>
        private static void StartServer()
        {
            if (ServerAnswers(ServerUrl))
                return;
            _server = RunServer(ServerUrl, "");
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { _server.Kill(); } catch (InvalidOperationException) { } };
        }

        /// <summary>Starts the server stand-in on URL (with OPTIONS) and waits until it answers.</summary>
        private static Process RunServer(string url, string options)
        {
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{ServerDll}\" --urls {url} {options}")
            {
                WorkingDirectory = Path.GetDirectoryName(ServerDll),
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            var deadline = DateTime.Now + Timeout;
            while (!ServerAnswers(url))
            {
                Assert.True(DateTime.Now < deadline && !server.HasExited, "the server stand-in did not start");
                Thread.Sleep(200);
            }
            return server;
        }

        /// <summary>The server stand-in built beside the tests.</summary>
        public static string ServerDll => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "Server", "bin",
            new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "Employment.Mobile.Server.dll"));

        /// <summary>A new folder for another device's files.</summary>
        public static string NewDeviceFolder() => Directory.CreateDirectory(Path.Combine(DataFolder, "device-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// The app on another device (its files in FOLDER), run by the launcher in a process of its
        /// own against a server stand-in of its own on which USER signs in: the launcher is started
        /// once for each session (commands a line each); returns what it printed in each.
        /// </summary>
        public static string[] OnAnotherDevice(string user, string folder, params string[] sessions)
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://localhost:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var manifest = Manifest(folder, url);
            using var server = RunServer(url, "--user " + user);
            try
            {
                var launcher = Path.Combine(AppContext.BaseDirectory, "Employment.Mobile.Launcher.dll");
                return sessions.Select(commands =>
                {
                    using var device = Process.Start(new ProcessStartInfo("dotnet", $"\"{launcher}\" --data \"{folder}\" --manifest \"{manifest}\"")
                    {
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true
                    });
                    var output = new System.Text.StringBuilder();
                    device.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                    device.BeginOutputReadLine();
                    device.StandardInput.Write(commands + "\nquit\n");
                    Assert.True(device.WaitForExit((int)Timeout.TotalMilliseconds * 4), "the launcher did not end");
                    device.WaitForExit();
                    return output.ToString();
                }).ToArray();
            }
            finally
            {
                server.Kill();
            }
        }

        private static bool ServerAnswers(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) })
                    return client.GetAsync(url + "/api/Address?regions=true").Result.IsSuccessStatusCode;
            }
            catch (AggregateException)
            {
                return false;
            }
        }
    }
}
