/*
 * Walks a signed-in user through the program screens: internship search, details and filtering;
 * approving an internship agreement and sending its evaluation; activity search by postcode and
 * distance; interview videos filtered by industry; and the server links to skills match and an
 * occupation's job outlook. Each test drives the app by tapping, typing and picking by visible
 * text. It then reads the rendered screen outline or the recorded external intents. Where a test
 * needs saved state reloaded, it signs in again.
 */
using System.Linq;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Xunit;

namespace Employment.Mobile.Tests.App
{
    /// <summary>Internships, local activities, interview practice, skills match and job outlook, as a signed-in user goes.</summary>
    public class ProgramsTests
    {
        public ProgramsTests()
        {
            // A fresh instance per test means each test starts from a new sign-in.
            TestEnvironment.SignIn();
        }

        [Fact]
        public void InternshipsAreFoundNearTheChosenPlaceAndOpen()
        {
            TestEnvironment.Tap("Internships");
            TestEnvironment.Tap("Search");
            // Searching without a location is refused with a dialog, which has to be dismissed
            // before the form can be used again.
            Assert.Equal("Please enter a location", AndroidHost.TopDialog.Message);
            TestEnvironment.Tap("OK");

            TestEnvironment.Type("Enter location", "sydney");
            // Typing only offers suggestions; the search needs one of them picked.
            TestEnvironment.Tap("Sydney NSW 2000");
            TestEnvironment.Tap("Search");
            var list = TestEnvironment.Screen;
            Assert.Contains("Found 3 internships", list);
            // Comparing IndexOf positions in the outline compares display order: a lower index is
            // higher in the list.
            Assert.True(list.IndexOf("Kitchen hand internship") < list.IndexOf("Office administration internship"), "nearest first");
            Assert.DoesNotContain("Child care internship", list);

            TestEnvironment.Tap("Office administration internship");
            var details = TestEnvironment.Screen;
            Assert.Contains("JobDetailsPage Title=\"Internship details\"", details);
            Assert.Contains("Text \"Posted yesterday\"", details);   // the list's "1 d"
            Assert.Contains("Text \"PARRAMATTA, NSW\"", details);

            // Two Back presses leave the details page and then the result list, returning to the
            // search form. The search below runs without retyping, so the chosen location is kept.
            AndroidHost.Run(AndroidHost.PressBack);
            AndroidHost.Run(AndroidHost.PressBack);
            TestEnvironment.Pick("Industry", "Sales Workers");
            TestEnvironment.Pick("Occupation", "Sales Assistants (General)");
            TestEnvironment.Tap("Search");
            // The closing quote makes the match exact, so a text such as Found 1 internships would
            // not pass.
            Assert.Contains("Found 1 internship\"", TestEnvironment.Screen);
        }

        [Fact]
        public void ApprovingAnAgreementAndGivingFeedbackChangeMyInternships()
        {
            TestEnvironment.Tap("Internships");
            TestEnvironment.Tap("MY INTERNSHIPS");
            TestEnvironment.Tap("View and Approve");
            Assert.IsType<PdfPageActivity>(AndroidHost.TopActivity);
            // Approve is tapped twice before no Approve button is left on the screen.
            TestEnvironment.Tap("Approve");
            TestEnvironment.Tap("Approve");
            Assert.DoesNotContain("Button Text=\"Approve\"", TestEnvironment.Screen);
            AndroidHost.Run(AndroidHost.PressBack);

            TestEnvironment.Tap("Evaluation");
            TestEnvironment.Tap("N/A");
            TestEnvironment.Tap("Submit");
            Assert.Contains(AndroidHost.Toasts, t => t.Text == "Feedback Submitted");
            // A new sign-in reloads My Internships, so the checks below see the approval and the
            // feedback as saved.
            TestEnvironment.SignIn();

            TestEnvironment.Tap("Internships");
            TestEnvironment.Tap("MY INTERNSHIPS");
            var mine = TestEnvironment.Screen;
            Assert.DoesNotContain("To Sign", mine);
            Assert.Contains("Button Text=\"Evaluation\" (disabled)", mine);
        }

        [Fact]
        public void ActivitiesAreFoundByPostcodeNearestFirstAndOpenWithTheirDetails()
        {
            TestEnvironment.Tap("Activities");
            Assert.Contains("Entry Text=\"2000\"", TestEnvironment.Screen);     // the postcode of my details
            // Clearing the prefilled postcode is what lets the empty-postcode message appear.
            TestEnvironment.Type("Postcode", "");
            TestEnvironment.Tap("Search");
            Assert.Equal("Please enter a postcode", AndroidHost.TopDialog.Message);
            TestEnvironment.Tap("OK");

            TestEnvironment.Type("Postcode", "2000");
            TestEnvironment.Pick("Distance", "Within 5 km");
            // With the 5 km limit three activities remain and the farther one is left out.
            TestEnvironment.Tap("Search");
            var list = TestEnvironment.Screen;
            Assert.Contains("Found 3 activities", list);
            Assert.True(list.IndexOf("Op shop retail skills") < list.IndexOf("Community garden maintenance"), "nearest first");
            Assert.DoesNotContain("Digital skills at the library", list);

            TestEnvironment.Tap("Community garden maintenance");
            Assert.Contains("DetailsAndMapPage Title=\"Activity Details\"", TestEnvironment.Screen);
        }

        [Fact]
        public void InterviewPracticeShowsTheIndustrysVideosAndOpensOne()
        {
            TestEnvironment.Tap("Interview Practice");
            var all = TestEnvironment.Screen;
            // Before any industry is picked, the recommended video is listed first.
            Assert.True(all.IndexOf("Interviewing for a retail job") < all.IndexOf("Interviewing for a kitchen job"), "recommended first");
            Assert.Contains("Common interview questions", all);

            TestEnvironment.Pick("Select an industry", "Managers");
            // An industry with no videos shows the empty message in place of a list.
            Assert.Contains("We don't have any videos that match your industry", TestEnvironment.Screen);
            TestEnvironment.Pick("Select an industry", "Labourers");
            Assert.DoesNotContain("Interviewing for a retail job", TestEnvironment.Screen);
            TestEnvironment.Tap("Interviewing for a labouring job");
            Assert.Equal("https://jobactive.gov.au/jobseekers/interview-practice/labouring", AndroidHost.ExternalIntents.Last().Data.ToString());
        }

        [Fact]
        public void ServerLinksOpenSkillsMatchAndTheJobOutlookOfAnOccupation()
        {
            TestEnvironment.Tap("Match your skills to jobs");     // a tip of the dashboard
            TestEnvironment.Tap("Skills Match");
            Assert.Equal("https://joboutlook.gov.au/skills-match.aspx", AndroidHost.ExternalIntents.Last().Data.ToString());

            // Signing in again returns to the dashboard, from where the nudges are reached.
            TestEnvironment.SignIn();
            TestEnvironment.Tap("Did You Know?");
            TestEnvironment.Tap("job outlook for chefs");         // a link in a nudge
            var outlook = TestEnvironment.Screen;
            Assert.Contains("TextView#lblTitle \"Chefs\"", outlook);
            Assert.Contains("\"Strong future growth\"", outlook);
            TestEnvironment.Tap("More information");
            // The More information link carries the occupation's code from the outlook page to the
            // browser.
            Assert.Equal("http://joboutlook.gov.au/occupation.aspx?code=3513", AndroidHost.ExternalIntents.Last().Data.ToString());
        }
    }
}
