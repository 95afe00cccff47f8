/*
 * Checks app start-up. In process, the landing page must get the server's news with downloaded
 * images, and the splash screen must be gone. In a separate launcher process with an edited
 * manifest, an older version must see the update dialog, be sent to the store and never reach the
 * landing page. The helper writes the changed manifest into a fresh data folder and reads the
 * launcher's output line by line until the awaited line appears. Only then does it send the answer
 * and quit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Linq;
using Android.App;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Employment.Mobile.MIVELIA.XForms.VMs.Landing;
using Xunit;

namespace Employment.Mobile.Tests.App
{
    public class StartTests
    {
        public StartTests()
        {
            TestEnvironment.Start();
        }

        [Fact]
        public void StartReachesTheLandingPageWithTheServersNews()
        {
            // The view model is the binding context of the single Forms page on the first landing
            // activity, read on the app's main thread.
            var landing = (LandingVM)AndroidHost.Run(() => AndroidHost.Activities.OfType<LandingActivity>().First().FormsPages().Single().BindingContext);

            // News arrives some time after start, so WaitFor polls until at least one article is
            // there; a null list counts as not yet loaded.
            Assert.True(AndroidHost.WaitFor(() => landing.NewsArticles?.Count > 0, TestEnvironment.Timeout), "no news on the landing page");
            var titles = AndroidHost.Run(() => landing.NewsArticles.Select(n => n.NewsItem.ClickThroughTitle).ToList());
            Assert.Contains(titles, t => t.Contains("Harvest work across Australia"));
            // Every article must carry a non-empty image byte array; a null array fails the check.
            Assert.True(AndroidHost.Run(() => landing.NewsArticles.All(n => n.NewsItem.ImageFileByteArray?.Length > 0)), "the news images were not downloaded");
            Assert.DoesNotContain(AndroidHost.Activities, a => a is SplashScreenActivity);
        }

        [Fact]
        public void ALockedVersionShowsTheUpdateDialogAndGoesNoFurther()
        {
            // Only the version name changes, from 1.0 to 0.8. The helper waits for the update
            // dialog's line and then sends dialog 2 as the answer.
            var output = RunAnotherDevice("android:versionName=\"1.0\"", "android:versionName=\"0.8\"",
                "dialog-shown: AlertDialog \"New app version available\"", "dialog 2");

            Assert.Contains("external-intent", output);
            Assert.Contains("market://", output);
            Assert.DoesNotContain("LandingActivity", output);
        }

        /// <summary>
        /// The app installed on another device (the launcher in a process of its own) with one
        /// change to its manifest; answers the dialog that appears with the given input.
        /// </summary>
        private static string RunAnotherDevice(string manifestText, string replacement, string awaitedLine, string answer)
        {
            var folder = Path.Combine(TestEnvironment.DataFolder, "device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var manifest = Path.Combine(folder, "AndroidManifest.xml");
            // The shared manifest is read, one text is replaced, and the copy is written into the
            // device folder, leaving the shared file unchanged.
            File.WriteAllText(manifest, File.ReadAllText(AndroidHost.ManifestPath).Replace(manifestText, replacement));
            var launcher = Path.Combine(AppContext.BaseDirectory, "Employment.Mobile.Launcher.dll");
            var device = Process.Start(new ProcessStartInfo("dotnet", $"\"{launcher}\" --data \"{folder}\" --manifest \"{manifest}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            var output = new StringBuilder();
            var shown = new ManualResetEventSlim();
            // Lines arrive on a reader thread, hence the lock. e.Data is null once the stream
            // ends, which the null-conditional check handles.
            device.OutputDataReceived += (sender, e) =>
            {
                lock (output) output.AppendLine(e.Data);
                if (e.Data?.StartsWith(awaitedLine) == true) shown.Set();
            };
            device.BeginOutputReadLine();

            // The answer is sent only after the dialog line appears; on a timeout the test fails
            // with the output read so far.
            Assert.True(shown.Wait(TestEnvironment.Timeout), "not shown: " + output);
            device.StandardInput.WriteLine(answer);
            device.StandardInput.WriteLine("quit");
            Assert.True(device.WaitForExit((int)TestEnvironment.Timeout.TotalMilliseconds));
            // After the timed wait, the parameterless WaitForExit also waits for the asynchronous
            // output handlers to finish, so no lines are missed.
            device.WaitForExit();
            // The lock keeps a late handler from appending while the text is being read.
            lock (output) return output.ToString();
        }
    }
}
