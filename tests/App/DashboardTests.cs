using System;
using System.IO;
using System.Linq;
using Android.Host;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.AndroidUI;
using Xunit;

namespace Employment.Mobile.Tests.App
{
    /// <summary>Sign in, the dashboard after it, sign out.</summary>
    public class DashboardTests
    {
        public DashboardTests()
        {
            TestEnvironment.Start();
        }

        [Fact]
        public void SignInShowsTheJobSeekersDashboardAndSignOutEndsIt()
        {
            TestEnvironment.SignIn();

            var screen = TestEnvironment.Screen;
            Assert.Contains(", Alex Citizen\"", screen);
            Assert.Matches("\"\\d+ of 100\"", screen);                    // PBAS points reported this period
            Assert.Contains("Attend your progress review", screen);        // a to-do (tasks.json)
            Assert.Contains("\"You missed an appointment.", screen);       // the compliance banner
            Assert.Contains("\"Tasks To Do\"", screen);                    // the signed-in menu
            Assert.Contains("Name=\"Interview Practice\"", screen);        // a frequent button
            // The badge: the unread messages of the user's inbox (other tests may have read some).
            var unread = AndroidHost.Run(() => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<Employment.Mobile.MIVELIA.Portable.IInboxService>().GetJobSeekerInbox(clearCache: true)).Result.UnreadMessages;
            Assert.Equal($"{unread}", AndroidHost.Run(() => ((TextView)AndroidHost.TopActivity.OptionsMenu
                .FindItem(Resource.Id.action_inbox).ActionView.FindViewById(Resource.Id.counter_textview)).Text));

            TestEnvironment.Tap("Sign Out");

            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is LandingActivity, TestEnvironment.Timeout));
            Assert.Contains(AndroidHost.Toasts, t => t.Text == "Signed out successfully");
            Assert.False(AuthenticationController.IsAuthenticated);
            Assert.Contains("\"Sign In\"", TestEnvironment.Screen);
        }

        [Fact]
        public void ADismissedNoticeIsNotReadAgain()
        {
            TestEnvironment.SignIn();
            Assert.Contains("\"Office closure\"", TestEnvironment.Screen);

            TestEnvironment.Tap("Dismiss message banner");

            // The dashboard is read again after the dismissal: the server now sends the next notice.
            var screen = TestEnvironment.Screen;
            Assert.DoesNotContain("\"Office closure\"", screen);
            Assert.Contains("\"Reporting reminder\"", screen);
            AndroidHost.Run(AndroidHost.PressBack);
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is LandingActivity, TestEnvironment.Timeout));
        }

        [Fact]
        public void ARoleTheAppDoesNotKnowIsRefusedWithItsMessage()
        {
            var output = SignInOnAnotherDevice("Casey");

            Assert.Contains("\"Error\": Login user role is invalid.", output);
            Assert.DoesNotContain("Label Text=\"Good ", output);          // no dashboard greets anyone
            Assert.DoesNotContain("crash", output);
        }

        /// <summary>
        /// The app on another device, run by the launcher, against a server stand-in of its own on
        /// which USER signs in; taps the drawer's Sign In and returns what the launcher printed.
        /// </summary>
        private static string SignInOnAnotherDevice(string user) =>
            TestEnvironment.OnAnotherDevice(user, TestEnvironment.NewDeviceFolder(), "tap Sign In")[0];
    }
}
