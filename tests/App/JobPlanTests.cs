/*
 * Checks Alex's job plans and participation history in the shared app. Each test signs in and
 * moves by tapping visible text, then checks Screen, the top activity or the top dialog. Accepting
 * the pending plan changes the data the list shows afterwards: it is checked for one pending entry
 * left, a superseded one and an approved one that no longer offers agreement.
 */
using System.Linq;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Xunit;
using static Employment.Mobile.Tests.TestEnvironment;

namespace Employment.Mobile.Tests.App
{
    /// <summary>Job plans and participation history, as Alex reaches them from the dashboard (the stand-in's Data/jobplans.json).</summary>
    public class JobPlanTests
    {
        [Fact]
        public void APendingJobPlanIsReadAgreedToAndApproved()
        {
            SignIn();
            Tap("Job Plan");
            Assert.Contains("Status: Pending approval", Screen);

            Tap("Status: Pending approval");
            // Tapping a plan opens it in the PDF page activity, whose Screen text is its rendered
            // lines.
            Assert.IsType<PdfPageActivity>(AndroidHost.TopActivity);
            var pdf = Screen;
            Assert.Contains("Text \"Plan 7002, version 1: Pending approval", pdf);
            Assert.Contains("Text \"- Work for the Dole: community garden, 15 hours a week\"", pdf);

            Tap("Agree to terms and conditions");
            Assert.Contains("Button Text=\"Accept\" (disabled)", Screen);
            Tap("I agree");
            Tap("Accept");
            Tap("Accept Job Plan");
            Assert.Equal("Job Plan successfully accepted.", AndroidHost.TopDialog.Message);
            Tap("OK");

            Assert.IsType<EppListActivity>(AndroidHost.TopActivity);
            var list = Screen;
            // Splitting on the text yields one more piece than there are matches, so this asserts
            // exactly one pending entry is left.
            Assert.Equal(1, list.Split("Status: Pending approval").Length - 1);     // the withdrawn placement's
            Assert.Contains("Status: Superseded", list);
            Tap("Status: Approved");
            pdf = Screen;
            Assert.Contains("Text \"Plan 7002, version 1: Approved", pdf);
            Assert.DoesNotContain("Agree to terms and conditions", pdf);
        }

        [Fact]
        public void AWithdrawnPlanIsNotOpened()
        {
            SignIn();
            Tap("Job Plan");
            Tap("Withdrawn");
            Assert.Equal("This WEP has been withdrawn by the provider for update", AndroidHost.TopDialog.Message);
            Tap("OK");
            Assert.IsType<EppListActivity>(AndroidHost.TopActivity);
        }

        [Fact]
        public void ParticipationHistoryShowsTheZoneAndEachEventsDetails()
        {
            SignIn();
            Tap("Participation History");
            var page = Screen;
            Assert.Contains("Label Text=\"Your compliance as of ", page);
            Assert.Contains("Label Text=\"1 Demerit\"", page);
            // The order of these three entries on the page is checked, and the page text is passed
            // as the message shown on failure.
            Assert.True(page.IndexOf("Expires:") < page.IndexOf("View details to see result") && page.IndexOf("View details to see result") < page.IndexOf("Expired:"), page);

            Tap("Expires:");
            var detail = Screen;
            Assert.Contains("Label Text=\"Demerit\"", detail);
            Assert.Contains("Label Text=\"Reason: Did not attend an appointment with your provider\"", detail);
            // Back is pressed inside AndroidHost.Run, and Settle waits for the history page before
            // the next tap.
            AndroidHost.Run(AndroidHost.PressBack);
            AndroidHost.Settle(Timeout);

            Tap("View details to see result");
            Assert.Contains("Label Text=\"Result: Your Job Plan was changed to suit your circumstances\"", Screen);
        }
    }
}
