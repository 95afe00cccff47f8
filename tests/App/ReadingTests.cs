/*
 * Checks the reading screens a signed-in user opens from the dashboard, each ending back there.
 * Navigation goes through Back and BackTo, which settle after each key press, and browser or store
 * openings are checked in the recorded intents. Some tests call services directly through
 * ServiceFactory: to read the inbox, or to use the content service from two threads. One test
 * starts a separate launcher process with a deep link and a list of commands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Android.Host;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.AndroidUI;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.SystemPortable.Models;
using Firebase.Messaging;
using Xunit;

namespace Employment.Mobile.Tests.App
{
    /// <summary>
    /// Reading jobs as a signed-in user goes through them from the dashboard (news, tips, nudges,
    /// notices, inbox, push messages, about and links, system information); each ends back there.
    /// </summary>
    public class ReadingTests
    {
        public ReadingTests()
        {
            TestEnvironment.SignIn();
            AndroidHost.ClearRecords();
        }

        [Fact]
        public void NewsOpensFromTheCarouselAndFromTheList()
        {
            TestEnvironment.Tap("Home");
            TestEnvironment.Tap("Harvest work across Australia");
            Assert.Contains("National Harvest Information Service", TestEnvironment.Screen);

            Back();
            TestEnvironment.Tap("News");
            TestEnvironment.Tap("Five tips for a better resume");
            Assert.Contains("Keep it to two pages", TestEnvironment.Screen);
            // An article past its expiry date is not listed.
            BackTo<NewsListActivity>();
            Assert.DoesNotContain("Christmas office hours", TestEnvironment.Screen);
            BackToDashboard();
        }

        [Fact]
        public void TipsAndAdviceOpenTheirPageOrScreen()
        {
            TestEnvironment.Tap("Tips and Advice");
            TestEnvironment.Tap("Find volunteering near you");
            Assert.IsType<XamarinWebPageActivity>(AndroidHost.TopActivity);
            // The tip opens its address inside the app's web view, not through an external intent.
            Assert.Contains("WebView \"https://govolunteer.com.au/\"", TestEnvironment.Screen);

            Back();
            TestEnvironment.Tap("Update your career profile");
            Assert.Contains("Manage your Profile", TestEnvironment.Screen);
            BackToDashboard();
        }

        [Fact]
        public void NudgesOpenTheirScreenOrLink()
        {
            TestEnvironment.Tap("Did You Know?");
            TestEnvironment.Tap("Interview tips");
            Assert.IsType<InterviewPracticeActivity>(AndroidHost.TopActivity);

            Back();
            TestEnvironment.Tap("Harvest work");
            // Opened checks every recorded intent by prefix, so a longer address that starts this
            // way also counts.
            Assert.True(Opened("https://jobactive.gov.au/harvest"));
            BackToDashboard();
        }

        [Fact]
        public void ImportantNoticesShowTheirContentOrOpenTheirLink()
        {
            TestEnvironment.Tap("Important Notices");
            TestEnvironment.Tap("Changes to mutual obligations");
            Assert.Contains("You report your job search in the app each month", TestEnvironment.Screen);

            Back();
            TestEnvironment.Tap("Office closure");
            // This notice has a link in place of content, so it leaves the app for the browser.
            Assert.True(Opened("https://jobactive.gov.au"));
            BackToDashboard();
        }

        [Fact]
        public void ReadingAnInboxMessageMarksItReadAndLowersTheBadge()
        {
            // The inbox is read straight from the service with the cache cleared, so the unread
            // set reflects the server and not an earlier screen.
            var unread = Inbox().Where(m => !m.ReadStatus).ToList();
            // The test needs at least one unread message to mean anything.
            Assert.NotEmpty(unread);

            TestEnvironment.Tap("Inbox");
            TestEnvironment.Tap(unread[0].Subject);
            Assert.IsType<InboxMessageActivity>(AndroidHost.TopActivity);
            BackToDashboard();

            // After backing out, a fresh read from the service must show the opened message as
            // read.
            Assert.True(Inbox().Single(m => m.Subject == unread[0].Subject).ReadStatus);
            // The badge must drop by exactly one: with 3 unread, the counter must read 2.
            var badge = unread.Count - 1;
            // When no unread message is left, the condition is true at once and no counter text is
            // needed. Otherwise WaitFor polls the outline until the timeout, and the screen
            // becomes the failure message.
            Assert.True(AndroidHost.WaitFor(() => TestEnvironment.Screen.Contains("TextView#counter_textview \"" + badge + "\"") || badge == 0, TestEnvironment.Timeout), TestEnvironment.Screen);
        }

        [Fact]
        public void LinksInAnInboxMessageOpenScreensAndTheBrowser()
        {
            TestEnvironment.Tap("Inbox");
            TestEnvironment.Tap("A job that matches your profile");
            // A link inside the message body opens an app screen, not the browser.
            TestEnvironment.Tap("news");
            Assert.IsType<NewsListActivity>(AndroidHost.TopActivity);

            Back();
            TestEnvironment.Tap("jobactive.gov.au");
            Assert.True(Opened("https://jobactive.gov.au"));
            BackToDashboard();
        }

        [Fact]
        public void APushMessageShowsANotificationWhoseDetailsOpenTheScreenItNames()
        {
            // The data a push carries: a device id, a title, a short text, the full message, the
            // screen to open and the label of the button that opens it.
            AndroidHost.DeliverPush(Push(("deviceId", "1001"), ("adwDescription", "Appointment reminder"), ("messageToDisplay", "You have an appointment"),
                ("message", "Your appointment is on Monday at 10am."), ("screenToAction", "InboxMessages"), ("buttonText", "Open inbox")));
            // The newest notification is the one just delivered, titled from adwDescription.
            var notification = AndroidHost.Notifications.Last();
            Assert.Equal("Appointment reminder", notification.Title);

            AndroidHost.Run(notification.Tap);
            // The details activity starts some time after the tap, so the test waits for it and
            // lets it settle before reading the text.
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is Employment.Mobile.Base.AndroidUI.NotificationDetails.AuthenticatedBaseNotificationDetailsActivity, TestEnvironment.Timeout));
            AndroidHost.Settle(TestEnvironment.Timeout);
            Assert.Contains("Your appointment is on Monday at 10am.", TestEnvironment.Screen);
            TestEnvironment.Tap("Open inbox");
            Assert.IsType<InboxMessagesActivity>(AndroidHost.TopActivity);
            // The notification started the app's task afresh: home, then the details.
            BackTo<LandingActivity>();
            // From the landing page, Dashboard returns to where every test ends.
            TestEnvironment.Tap("Dashboard");
        }

        [Fact]
        public void APushMessageWithoutADeviceOrATextShowsNothing()
        {
            var shown = AndroidHost.Notifications.Count;
            // One push lacks deviceId and the other lacks messageToDisplay; neither may add a
            // notification.
            AndroidHost.DeliverPush(Push(("adwDescription", "No device"), ("messageToDisplay", "Ignored")));
            AndroidHost.DeliverPush(Push(("deviceId", "1001"), ("adwDescription", "No text")));

            // Comparing with the count read first keeps the test independent of notifications left
            // by earlier tests.
            Assert.Equal(shown, AndroidHost.Notifications.Count);
        }

        [Fact]
        public void ContentFetchedOffTheMainThreadLeavesTheContentCacheFreeForTheApp()
        {
            // A content page link fetches on a pool thread, whose await may end on another thread.
            var cms = ServiceFactory.Resolve<Employment.Mobile.Base.Portable.Services.Interface.ICMSService>();
            ((Employment.Mobile.SystemPortable.Services.Interface.IClearable)cms).ClearCache();
            // Task.Run puts the fetch on a pool thread, which blocks there until it finishes; the
            // test thread then blocks for the list.
            var list = System.Threading.Tasks.Task.Run(() => cms.GetPublishedList("PbasTemplates").GetAwaiter().GetResult()).Result;
            Assert.NotEmpty(list);

            // AndroidHost.Run makes this call on the app's main thread and hands back its task for
            // the test thread to wait on.
            var feature = AndroidHost.Run(() => cms.IsFeatureEnabled("DigitalVolunteersExit"));
            // The five-second bound turns a cache still held by the earlier fetch into a failed
            // assertion rather than a hung test.
            Assert.True(feature.Wait(TimeSpan.FromSeconds(5)));
            Assert.True(feature.Result);
        }

        [Fact]
        public void AboutContactPrivacyAndRatingOpenTheirPagesOrTheBrowser()
        {
            TestEnvironment.Tap("About jobactive Job Seeker");
            Assert.Contains("Search for jobs, manage your appointments", TestEnvironment.Screen);

            Back();
            TestEnvironment.Tap("Contact Us");
            Assert.Contains("Employment Services Information Line", TestEnvironment.Screen);

            Back();
            TestEnvironment.Tap("Privacy and conditions");
            TestEnvironment.Tap("Rate this App");
            // Both taps happen before the checks, and both intents are still recorded, so each
            // address is looked up separately.
            Assert.True(Opened("https://jobactive.gov.au/privacy-and-conditions"));
            Assert.True(Opened("market://details/?id=au.gov.employment.mivelia"));
            BackToDashboard();
        }

        [Fact]
        public void SystemInformationOffersTheTestingPageOutsideProductionOnly()
        {
            TestEnvironment.Tap("System Information");
            Assert.Contains("Device Type", TestEnvironment.Screen);
            Assert.DoesNotContain("Testing page", TestEnvironment.Screen);
            Back();

            var metaData = AppMetaData.Current;
            try
            {
                // IsProduction is changed on the shared metadata for this part only. The finally
                // block sets it back to true, the state the first half showed, even if an
                // assertion fails.
                metaData.IsProduction = false;
                TestEnvironment.Tap("System Information");
                TestEnvironment.Tap("Testing page");
                Assert.IsType<TestingPageActivity>(AndroidHost.TopActivity);
            }
            finally
            {
                metaData.IsProduction = true;
                BackToDashboard();
            }
        }

        /// <summary>The native home (a deep link reaches it): its news pager opens the article, a tile its own link.</summary>
        [Fact]
        public void TheNativeHomeOpensItsNewsAndItsTiles()
        {
            // The deep link opens the native home in a separate launcher; the commands open an
            // article, go back and open a tile.
            var output = RunLauncher("miveliaLaunchScheme://au.gov.employment.mivelia/Home", "tap Five tips", "back", "tap Contact Us");

            // The checks read the launcher's transcript: the article's date and text, then the web
            // page the tile opened.
            Assert.Contains("Text \"Friday, March 01, 2024\"", output);
            Assert.Contains("Text \"Keep it to two pages.\"", output);
            Assert.Contains("WebViewActivity \"Contact Us\"", output);
        }

        /// <summary>
        /// clearCache asks the service for a fresh read; Run makes the call on the app's main
        /// thread, and the messages are taken from the task's result.
        /// </summary>
        private static List<MIVELIA.Portable.Models.JobSeeker.Inbox.InboxMessage> Inbox() =>
            AndroidHost.Run(() => ServiceFactory.Resolve<IInboxService>().GetJobSeekerInbox(clearCache: true)).Result.Messages.ToList();

        /// <summary>Whether the browser (or the store) was asked to open an address starting so.</summary>
        private static bool Opened(string url) => AndroidHost.ExternalIntents.Any(i => i.Data?.ToString().StartsWith(url) == true);

        /// <summary>
        /// ToDictionary throws on a repeated key, so each key may be given only once. Keys that are
        /// left out are simply absent from the message.
        /// </summary>
        private static RemoteMessage Push(params (string Key, string Value)[] data) =>
            new RemoteMessage(data.ToDictionary(d => d.Key, d => d.Value));

        /// <summary>The Back key, then the app settles (as the launcher waits before the next command).</summary>
        private static void Back()
        {
            AndroidHost.PressBack();
            AndroidHost.Settle(TestEnvironment.Timeout);
        }

        private static void BackTo<T>()
        {
            // Up to ten Back presses; IsType fails the test if the screen is not reached by then.
            for (var i = 0; i < 10 && !(AndroidHost.TopActivity is T); i++)
                Back();
            Assert.IsType<T>(AndroidHost.TopActivity);
        }

        private static void BackToDashboard() => BackTo<JobSeekerDashboardActivity>();

        /// <summary>The app on another device (the launcher in a process of its own), given these commands.</summary>
        private static string RunLauncher(string deepLink, params string[] commands)
        {
            // A new folder for each run gives the launcher its own data, separate from the
            // in-process app.
            var folder = Path.Combine(TestEnvironment.DataFolder, "device-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var launcher = Path.Combine(AppContext.BaseDirectory, "Employment.Mobile.Launcher.dll");
            var device = Process.Start(new ProcessStartInfo("dotnet", $"\"{launcher}\" --data \"{folder}\" --manifest \"{AndroidHost.ManifestPath}\" {deepLink}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // Commands go to standard input one per line, ending with quit so that the launcher
            // exits.
            foreach (var command in commands.Append("quit"))
                device.StandardInput.WriteLine(command);
            // Reading starts before the wait, so a full output pipe cannot keep the launcher from
            // exiting.
            var output = device.StandardOutput.ReadToEndAsync();
            // The launcher gets twice the usual timeout to run all commands and exit.
            Assert.True(device.WaitForExit((int)TestEnvironment.Timeout.TotalMilliseconds * 2), "the launcher did not end");
            return output.Result;
        }
    }
}
