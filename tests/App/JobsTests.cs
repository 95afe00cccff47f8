/*
 * Tests searching, viewing, saving, applying for and being alerted to jobs in the shared app. The
 * constructor starts the environment. Tests begin and often end with ToLanding, and sign in
 * through SignedIn only when not already authenticated, because sign-in state and settings stay in
 * place between tests. Values on Xamarin.Forms pages are read through Run from the top activity's
 * single Forms page view model rather than from screen text. OpenFromPush delivers a push message
 * and taps its notification to reach a screen the way a user would.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Xunit;
using static Employment.Mobile.Tests.TestEnvironment;

namespace Employment.Mobile.Tests.App
{
    /// <summary>Finding jobs: search, results, a job's details, saved jobs.</summary>
    public class JobsTests
    {
        public JobsTests()
        {
            // xUnit makes a new instance for each test, so Start runs before every test in this
            // class.
            Start();
        }

        [Fact]
        public void ASearchListsTheOpenJobsOfItsLocationInTheOrderChosen()
        {
            // Empty keywords with a location make the location the only filter.
            SearchFromLanding("", "Sydney - City and Inner South");

            var results = Screen;
            Assert.Contains("Found 4 jobs", results);
            Assert.DoesNotContain("Cook - Aged Care Kitchen", results);   // Parramatta
            Assert.DoesNotContain("Kitchen Hand", results);               // the Sydney one has closed
            // Comparing positions in the screen text shows that, without a chosen order, newer
            // jobs come first.
            Assert.True(results.IndexOf("Chef de Partie") < results.IndexOf("Sales Assistant"), "not newest first");

            Tap("Title descending");
            // The sorted titles are read from the list view model, so the assert checks the exact
            // order and that only these four are listed.
            Assert.Equal(new[] { "Sales Assistant", "Chef de Partie", "Cafe All-rounder", "Barista" }, Run(() => ListVM().Items.Select(i => i.Title).ToArray()));
            ToLanding();
        }

        [Fact]
        public void AJobsDetailsShowItsAdvertItsMapAndItsShareText()
        {
            SearchFromLanding("chef");
            Tap("Chef de Partie");

            // The advert is checked in the HTML the details view model gives its web view.
            var html = Run(() => DetailsVM().HtmlWebViewSource.Html);
            Assert.Contains("Chef de Partie", html);
            Assert.Contains("1 Martin Place, SYDNEY, NSW", html);
            Assert.Contains("jobs/logo?empid=101", html);
            Assert.Contains("Please select Apply Online", html);

            Tap("Share");
            var shared = AndroidHost.ExternalIntents.Last().GetStringExtra(Intent.ExtraText);
            // The share intent is taken from the last external intent raised, and its text must
            // end with the job's link.
            Assert.EndsWith(" - https://jobactive.gov.au/Job/View/Details/5001001", shared);

            Tap("Map");
            Assert.IsType<XamarinMapPageActivity>(AndroidHost.TopActivity);
            // The latitude is compared to 4 decimal places.
            Assert.Equal(-33.8679, Run(() => ((MapPageVM)AndroidHost.TopActivity.FormsPages().Single().BindingContext).SelectedLocation.Latitude), 4);
            ToLanding();
        }

        [Fact]
        public void AFavouriteShowsAmongSavedJobsAndGoesWhenRemoved()
        {
            ToLanding();
            // SignedIn is called because Favourites belong to a signed-in user.
            SignedIn();
            Tap("Job Search");
            Loaded();
            Type("Enter job title or keyword", "child care");
            Tap("Search");
            Tap("Child Care Educator");
            Tap("Favourite");
            ToLanding();
            Tap("Favourites");
            Assert.Contains("Child Care Educator", Screen);

            // Opened again: the first opening was counted, and the heart is on.
            Tap("Child Care Educator");
            // The view count is checked on this second opening, after the first opening above.
            Assert.Contains("1 person has viewed this job.", Run(() => DetailsVM().HtmlWebViewSource.Html));
            // A second tap on Favourite turns it off. Going back and settling reloads Favourites,
            // which must then no longer list the job.
            Tap("Favourite");
            AndroidHost.PressBack();
            Settle(Timeout);
            Assert.DoesNotContain("Child Care Educator", Screen);

            // A saved job that has closed since says so and goes back.
            Tap("Kitchen Hand");
            // A saved job that has since closed shows a dialog instead of its details. After OK,
            // the app must still be on the Favourites list.
            Assert.Contains("This job closed on", Screen);
            Tap("OK");
            Assert.IsType<FavouriteJobsActivity>(AndroidHost.TopActivity);
        }

        [Fact]
        public void MistakesInASearchGetTheCodesOwnMessages()
        {
            ToLanding();
            Tap("ADVANCED SEARCH");
            Loaded();
            // A job id with letters is refused by the form's check before any search runs.
            Type("Enter a specific job id", "12ab");
            Tap("Search");
            Assert.Contains("Job Id must only contain numbers or please clear the field", Screen);
            Tap("OK");

            // The id is cleared first; otherwise it would fail the same check again.
            Type("Enter a specific job id", "");
            Type("Enter job title or keyword", "chef");
            Tap("Select a location");
            Tap("Victoria");
            Tap("Search");
            Assert.Contains("No jobs found. Please refine your search.", Screen);
            ToLanding();
        }

        [Fact]
        public void AnOnlineApplicationAnswersTheEmployersQuestionsAndIsRecorded()
        {
            ToLanding();
            SignedIn();
            SearchFromLanding("chef");
            Tap("Chef de Partie");
            Tap("Apply Online");
            Loaded();
            Pick("Include a resume", "Alex Citizen cook");
            Type("Please enter an answer", "Slow-cooked lamb shoulder");
            Tap("Read and agree to the Conditions of Use");
            Tap("Read and agree to the Privacy Notice");
            Tap("Send application");
            // Sending without the yes-or-no answer names the unanswered question.
            Assert.Contains("Please answer the employer's question: Can you work weekends?", Screen);
            Tap("OK");

            Tap("Yes");
            Tap("Send application");
            Assert.Contains("Your application has been successfully sent to the employer.", Screen);
            Tap("OK");
            Assert.IsType<JobDetailsActivity>(AndroidHost.TopActivity);

            // Applying a second time for the same job must be refused with its own message.
            Tap("Apply Online");
            Loaded();
            Pick("Include a resume", "Alex Citizen cook");
            Tap("Yes");
            Tap("Read and agree to the Conditions of Use");
            Tap("Read and agree to the Privacy Notice");
            Tap("Send application");
            Assert.Contains("You have already applied for this job.", Screen);
            Tap("OK");

            // Among the job applications of the effort page.
            ToLanding();
            // A sent application must appear among the job applications on the effort page.
            Tap("My Job Search Effort");
            Loaded();
            Assert.Contains("Label Text=\"Chef de Partie\"", Screen);
        }

        [Fact]
        public void AnEmailToTheEmployerIsSentOnceItsFormIsRight()
        {
            ToLanding();
            SignedIn();
            // The email form is opened straight from a launch link carrying the job as escaped
            // JSON, without going through search.
            AndroidHost.Launch(typeof(Main).Assembly, "miveliaLaunchScheme://au.gov.employment.mivelia/JobApplyEmail?" + System.Uri.EscapeDataString(
                "{\"Id\":5001002,\"Title\":\"Cook - Aged Care Kitchen\",\"VacancyLocation\":\"PARRAMATTA, NSW\",\"AgentEmailAddr\":\"jobs@parramattacare.example\"}"));
            Settle(Timeout);
            Loaded();
            Assert.Contains("Job title: Cook - Aged Care Kitchen", Screen);
            Type("Email", "alex.citizen@example");
            Tap("Send");
            // The address has no domain ending, so Send is refused with an inline error.
            Assert.Contains("(error: Please enter a valid email address)", Screen);

            Type("alex.citizen@example", "alex.citizen@example.com");
            Type("Name", "Alex Citizen");
            Type("Phone", "0400 123 456");
            Type("Additional information", "I have cooked for aged care residents for three years.");
            Tap("Send");
            Assert.Contains("Email sent successfully.", Screen);
            Tap("OK");
        }

        [Fact]
        public void AJobAlertNotificationListsTheAlertsJobsUntilSettingsTurnAlertsOff()
        {
            ToLanding();
            SignedIn();
            // Opening a job alert from a push notification lands on the notification list.
            OpenFromPush(typeof(NotificationListActivity));
            Assert.Contains("4 job(s) match your job alert \"Jobs in Sydney - City and Inner South\"", Screen);
            Tap("4 job(s) match your job alert");
            // The job list loads after the tap, so the test waits until the text appears, and
            // shows the screen if the wait fails.
            Assert.True(AndroidHost.WaitFor(() => Screen.Contains("4 job(s) found"), Timeout), Screen);
            Tap("Chef de Partie, SYDNEY, NSW");
            Assert.Contains("Please select Apply Online", Run(() => DetailsVM().HtmlWebViewSource.Html));

            ToLanding();
            Tap("Settings");
            Tap("Job alerts enabled");
            // Turning push notifications off with no category left brings up a warning. Its OK is
            // tapped before going back.
            Tap("Push notifications enabled");
            Assert.Contains("Please select at least one push notification category, or push notifications will be disabled.", Screen);
            Tap("OK");
            ToLanding();
            OpenFromPush(typeof(NotificationListActivity));
            Assert.Contains("You do not have any notifications.", Screen);
            ToLanding();
            Tap("Settings");
            // Turning job alerts back on restores the setting that sign-in state and settings
            // share with later tests.
            Tap("Job alerts enabled");
        }

        /// <summary>
        /// Runs f through AndroidHost.Run and returns its result, so view model values are read on
        /// the app's side.
        /// </summary>
        static T Run<T>(System.Func<T> f) => AndroidHost.Run(f);

        /// <summary>A push message to this device (its registered id) that opens a screen arrives, and the user taps its notification.</summary>
        static void OpenFromPush(System.Type screen)
        {
            // The message is addressed with this device's stored DeviceId. screenToAction carries
            // the activity's assembly-qualified type name, which is the screen the notification
            // should open.
            AndroidHost.DeliverPush(new Firebase.Messaging.RemoteMessage(new System.Collections.Generic.Dictionary<string, string>
            {
                ["deviceId"] = $"{Employment.Mobile.Base.Portable.Helpers.Settings.DeviceId}", ["adwDescription"] = "Job alerts", ["messageToDisplay"] = "New jobs match your job alert", ["screenToAction"] = screen.AssemblyQualifiedName,
            }));
            // The latest notification is tapped through AndroidHost.Run.
            AndroidHost.Run(() => AndroidHost.Notifications.Last().Tap());
            // The ?. allows for a moment with no top activity while the screen is opening.
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity?.GetType() == screen, Timeout), "not opened: " + screen.Name);
            Settle(Timeout);
            Loaded();
        }

        static void SearchFromLanding(string keywords, string location = null)
        {
            ToLanding();
            Type("Enter job title or keyword", keywords);
            // The location field is cleared on every search so a location from an earlier search
            // does not carry over. A null location then means the search has no location filter.
            Tap("Tap to clear Location field");
            if (location != null)
            {
                Tap("Select a location");
                Tap(location);
            }
            Tap("SEARCH");
        }

        /// <summary>Signs in from the landing page unless signed in already (then stays there).</summary>
        static void SignedIn()
        {
            // Checking first avoids signing in twice, because the sign-in state stays in place
            // between tests.
            if (!Run(() => Employment.Mobile.Base.Portable.AuthenticationController.IsAuthenticated))
                SignIn();
        }

        static void ToLanding()
        {
            // Back is pressed at most 10 times. If the landing page has not been reached by then,
            // the assert fails instead of looping on.
            for (var i = 0; i < 10 && !(AndroidHost.TopActivity is LandingActivity); i++)
            {
                AndroidHost.PressBack();
                Settle(Timeout);
            }
            Assert.IsType<LandingActivity>(AndroidHost.TopActivity);
        }

        /// <summary>Waits for the screen's progress dialog to go (its work is not always on the main thread or HTTP).</summary>
        static void Loaded() => Assert.True(AndroidHost.WaitFor(() => !AndroidHost.Dialogs.Any(d => d.IsShowing), Timeout), "still loading");

        static void Settle(System.TimeSpan timeout) => AndroidHost.Settle(timeout);

        /// <summary>
        /// Single throws unless the top activity hosts exactly one Forms page, and the cast fails
        /// if its binding context is not a GenericListVM.
        /// </summary>
        static GenericListVM ListVM() => (GenericListVM)AndroidHost.TopActivity.FormsPages().Single().BindingContext;

        /// <summary>
        /// Same lookup as ListVM, for a job details page.
        /// </summary>
        static JobDetailsVM DetailsVM() => (JobDetailsVM)AndroidHost.TopActivity.FormsPages().Single().BindingContext;
    }
}
