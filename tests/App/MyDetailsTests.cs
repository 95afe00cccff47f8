using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Xunit;

namespace Employment.Mobile.Tests.App
{
    /// <summary>My details and a digital volunteer's exit (the website redirect: CareerProfileTests; the declaration: EffortTests).</summary>
    public class MyDetailsTests
    {
        public MyDetailsTests()
        {
            TestEnvironment.SignIn();
        }

        [Fact]
        public void MyContactDetailsAreShownCheckedAndUpdated()
        {
            TestEnvironment.Tap("My Details");
            var details = TestEnvironment.Screen;
            Assert.Contains("\"3101001\"", details);
            Assert.Contains("Entry Text=\"0412345678\" Placeholder=\"Mobile phone\"", details);
            Assert.DoesNotContain("Exit volunteer services", details);

            TestEnvironment.Type("Email", "alex.example.com");
            TestEnvironment.Tap("Save");
            Assert.Equal("Please enter a valid email address", AndroidHost.TopDialog.Message);
            TestEnvironment.Tap("OK");
            TestEnvironment.Type("Email", "alex@example.org");
            TestEnvironment.Type("Mobile phone", "");
            TestEnvironment.Tap("Save");
            Assert.Equal("You must provide a mobile number to receive notifications via SMS", AndroidHost.TopDialog.Message);
            TestEnvironment.Tap("OK");
            TestEnvironment.Type("Mobile phone", "0400111222");
            TestEnvironment.Tap("Save");
            TestEnvironment.SignIn();

            TestEnvironment.Tap("My Details");
            details = TestEnvironment.Screen;
            Assert.Contains("Entry Text=\"0400111222\" Placeholder=\"Mobile phone\"", details);
            Assert.Contains("Entry Text=\"alex@example.org\" Placeholder=\"Email\"", details);
        }

        [Fact]
        public void ADigitalVolunteerExitsWithAReasonAndTheDeclaration()
        {
            var output = RunAsUser("Sam",
                "tap Sign In\ntap My Details\ntap Exit volunteer services\ntap Submit\ntap OK\ntap I found a job\ntap Declaration\ntap Submit",
                "tap Sign In\ntap My Details");

            Assert.Contains("\"Error\": Please select a reason", output[0]);
            Assert.Contains("toast: Success", output[0]);
            Assert.Contains("\"3101002\"", output[1]);
            Assert.DoesNotContain("Exit volunteer services", output[1]);
        }

        /// <summary>
        /// The app on another device (the launcher), started once for each session of commands,
        /// against a server stand-in of its own on which USER signs in; returns what it printed.
        /// </summary>
        private static string[] RunAsUser(string user, params string[] sessions)
        {
            var folder = Path.Combine(TestEnvironment.DataFolder, "device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var manifest = Path.Combine(folder, "AndroidManifest.xml");
            File.WriteAllText(manifest, File.ReadAllText(AndroidHost.ManifestPath).Replace(TestEnvironment.ServerUrl + "/", url + "/"));
            var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            var serverDll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "Server", "bin", configuration, "net10.0", "Employment.Mobile.Server.dll"));
            using var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{serverDll}\" --urls {url} --user {user}") { RedirectStandardOutput = true });
            try
            {
                using (var client = new HttpClient())
                    while (!client.GetAsync(url + "/api/Address?regions=true").ContinueWith(t => t.IsCompletedSuccessfully).Result)
                        Assert.False(server.HasExited, "the server stand-in did not start");
                var launcher = Path.Combine(AppContext.BaseDirectory, "Employment.Mobile.Launcher.dll");
                return sessions.Select(commands =>
                {
                    using var device = Process.Start(new ProcessStartInfo("dotnet", $"\"{launcher}\" --data \"{folder}\" --manifest \"{manifest}\"")
                    {
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true
                    });
                    device.StandardInput.Write(commands + "\nquit\n");
                    var output = device.StandardOutput.ReadToEndAsync();
                    Assert.True(device.WaitForExit((int)TestEnvironment.Timeout.TotalMilliseconds * 2), "the launcher did not end");
                    return output.Result;
                }).ToArray();
            }
            finally
            {
                server.Kill();
            }
        }
    }
}
