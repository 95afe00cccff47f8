/*
 * Tests the job search effort screens by two routes. Alex's tests drive the shared app in this
 * process through the TestEnvironment helpers (SignIn, Tap, Pick, Type, Screen) and read the
 * reported points off the screen text before and after each report. Jordan's and Sam's tests go
 * through On instead: a fresh device folder, a script of launcher commands that always begins with
 * "tap Sign in", and the printed output cut per command into a Run. Uploads need an image in the
 * device's file-picker folder, which WaitingFile copies there from the server's Data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Host;
using Employment.Mobile.MIVELIA.AndroidUI;
using Xunit;
using static Employment.Mobile.Tests.TestEnvironment;

namespace Employment.Mobile.Tests.App
{
    /// <summary>
    /// Job search effort and points. Alex (the first seed user) reports points (PBAS) and is
    /// tested in the shared app; Jordan reports job search effort with a re-engagement
    /// requirement and signs in on a device of his own, as Sam, who has no requirement, does.
    /// </summary>
    public class EffortTests
    {
        [Fact]
        public void PointsClaimedForAnActivityRaiseThePeriodsTotal()
        {
            OpenMyPoints();
            Assert.Contains("RelativeLayout \"Tasks\"", Screen); // the effort screen has the bottom toolbar
            // Totals are compared with this starting value, not with a fixed number, because
            // several tests in this class add points for the same user in the same app.
            var before = ReportedPoints();

            // Picking the type shows its value before anything is saved; the 10 shown here is the
            // amount every later total in this test is checked against.
            Pick("Select a points type to add", "Attend a job fair");
            Assert.Contains("Label Text=\"10 points\"", Screen);
            Tap("I agree");
            Tap("Save");

            Assert.Equal(before + 10, ReportedPoints());
            Assert.Contains("Label Text=\"Attend a job fair\"", Screen);
            // Going back to the dashboard and settling lets it show its own total. ReportedPoints
            // then parses that screen with the same "Reported points" pattern, so the dashboard
            // must carry that label and the new sum.
            AndroidHost.PressBack();
            AndroidHost.Settle(Timeout);
            Assert.Equal(before + 10, ReportedPoints());   // the dashboard's too
        }

        [Fact]
        public void PaidWorkHoursMustNotBeNegativeAndEarnAPointAnHour()
        {
            OpenMyPoints();
            var before = ReportedPoints();

            Pick("Select a points type to add", "Paid work");
            Type("Business name", "Corner Cafe");
            // A negative hour count must both show the validation text and disable Save, so the
            // two asserts that follow check the form's state before anything can be saved.
            Type("Hours", "-3");
            Tap("I agree");
            Assert.Contains("Cannot be less than 0", Screen);
            Assert.Contains("Button Text=\"Save\" (disabled)", Screen);

            // Typing 12 replaces the -3. At one point an hour the total rises by exactly 12: a
            // starting value of 40, for example, becomes 52.
            Type("Hours", "12");
            Tap("Save");
            Assert.Equal(before + 12, ReportedPoints());
            Assert.Contains("<li>Corner Cafe : 12", Screen);
        }

        [Fact]
        public void AJobAppliedForOutsideTheAppNeedsAContactAndEarnsPoints()
        {
            OpenMyPoints();
            var before = ReportedPoints();

            Pick("Select a points type to add", "Job application");
            Pick("How did you apply", "Phone");
            Type("Job title", "Cleaner");
            Type("Employer name", "Shine Co");
            // With Phone chosen but no contact given, Save brings up an error dialog instead of
            // saving. OK closes it so the contact field can be filled in.
            Tap("Save");
            Assert.Contains("\"Error\": Please enter either Email or Phone details", Screen);
            Tap("OK");

            Type("Contact phone", "0295552222");
            Tap("Save");
            // A job application reported by phone adds 5 points.
            Assert.Equal(before + 5, ReportedPoints());
            Assert.Contains("Label Text=\"Cleaner\"", Screen);

            // Choosing the same type again must show a form with no Entry holding text, so the
            // fields of the job just saved do not carry over.
            Pick("Select a points type to add", "Job application");
            Assert.DoesNotContain("Entry Text=", Screen);   // the next job starts from an empty form
        }

        [Fact]
        public void EvidenceOfSeveralApplicationsEarnsPointsForEachJobAndCanBeViewed()
        {
            OpenMyPoints();
            var before = ReportedPoints();
            // A random six-character suffix makes the document name unique, so the later tap on
            // "name, 3 jobs" finds this upload and no other evidence row.
            var document = "Evidence " + Guid.NewGuid().ToString("N").Substring(0, 6);

            Pick("Select a points type to add", "Job applications (upload evidence)");
            // The picker folder must hold a file before "Select a File" and "Select file" are
            // tapped.
            WaitingFile("applications.png");
            Tap("Select a File");
            Tap("Select file");
            Pick("Enter Number of Jobs", "3");
            Type("Enter Document Name", document);
            Tap("By selecting this");
            Tap("Save");
            // Evidence for 3 jobs at 5 points each gives 15.
            Assert.Equal(before + 15, ReportedPoints());

            Tap(document + ", 3 jobs");
            // All whitespace is collapsed to single spaces, so the label, its value and the image
            // after it can be matched as one string even when the screen text puts them on
            // separate lines.
            var shown = Regex.Replace(Screen, "\\s+", " ");
            Assert.Contains("Label Text=\"Number of jobs:\" Label Text=\"3\" Image", shown);
            Assert.Contains("Label Text=\"" + document + "\"", shown);
        }

        [Fact]
        public void AnEarlierPeriodShowsItsOwnPointsAndCannotBeReportedTo()
        {
            OpenMyPoints();
            // The first label on the page shaped like "dd Month yyyy - dd Month yyyy" is taken as
            // the current period, and tapping it opens the list of periods.
            var current = Regex.Match(Screen, "Label Text=\"(\\d\\d \\w+ \\d{4} - \\d\\d \\w+ \\d{4})\"").Groups[1].Value;

            Tap(current);
            var periods = Regex.Matches(Screen, "Label Text=\"(\\d\\d \\w+ \\d{4} - \\d\\d \\w+ \\d{4})\"").Select(m => m.Groups[1].Value).ToList();
            // Index 1 skips the first period label on the list screen and opens the next one.
            Tap(periods[1]);

            var shown = Screen;
            Assert.Contains("Label Text=\"" + periods[1] + "\"", shown);
            // The points in that period must come to 15, a value that does not move when other
            // tests add points to the current period.
            Assert.Equal(15, ReportedPoints());
            Assert.Contains("Label Text=\"Career Profile\"", shown);
            // Without the "Select a points type to add" picker the earlier period cannot be
            // reported to.
            Assert.DoesNotContain("Select a points type to add", shown);
        }

        [Fact]
        public void JobSearchEffortIsReportedRemovedAndCountedTowardsTheReEngagementRequirement()
        {
            // Jordan's run uploads evidence, opens it and deletes it, adds a phone job counted
            // towards the re-engagement requirement, and then uploads a second piece of evidence
            // to that requirement. Each assert reads the part of the output after one command.
            var run = Jordan(
                "tap My Job Search Effort",
                "tap Upload evidence", "tap Select a File", "tap Select file", "pick Enter Number of Jobs = 2",
                "type Enter Document Name = Cafe applications", "tap By selecting this", "tap Save",
                "tap Cafe applications", "tap Close", "tap Delete job application button",
                "tap Add a job", "pick How did you apply = Phone", "type Job title = Kitchen Hand", "type Employer name = Harbour Bistro",
                "type Contact phone = 0291234567", "tap Count this job towards my re-engagement", "tap Save",
                "tap Upload evidence", "tap Select a File", "tap Select file", "pick Enter Number of Jobs = 2",
                "type Enter Document Name = Bar applications", "tap By selecting this", "tap Save",
                "tap Bar applications", "tap Upload to Re-engagement Requirement");

            // After(command) with no occurrence given reads what followed the first time that
            // command appears in the script.
            Assert.Contains("you have met 0 of 3 jobs", run.After("tap My Job Search Effort"));
            Assert.Contains("Label Text=\"Three jobs left\"", run.After("tap My Job Search Effort"));
            Assert.Contains("Label Text=\"Upload evidence\"", run.After("tap Upload evidence"));
            Assert.Contains("Label Text=\"Doc Name: Cafe applications\"", run.After("tap Save"));
            Assert.Contains("Label Text=\"Number of jobs:\"", run.After("tap Cafe applications"));
            Assert.Contains("Label Text=\"View uploaded evidence\"", run.After("tap Cafe applications"));
            Assert.DoesNotContain("Cafe applications", run.After("tap Delete job application button"));
            // Occurrence 1 is the second "tap Save", the one that saved the Kitchen Hand job.
            // Counting it takes the requirement from three jobs left to two.
            Assert.Contains("Label Text=\"Two jobs left\"", run.After("tap Save", 1));
            // Once the Bar applications evidence has been uploaded to the requirement, no "jobs
            // left" text remains and the page shows the general applied-for count.
            var met = run.After("tap Upload to Re-engagement Requirement");
            Assert.DoesNotContain("jobs left", met);
            Assert.Contains("you have applied for 5 of 20 jobs", met);
            Assert.DoesNotContain("crash", run.Output);
        }

        [Fact]
        public void TheDiversificationSurveyIsReachedFromTheEffortPageAndKeepsTheAnswers()
        {
            // Submit is tapped once with no answer and once after "Would you travel further".
            // Opening the survey again shows whether that answer was kept.
            var run = Jordan("tap My Job Search Effort", "tap Tell us what you've tried", "tap Submit", "tap Would you travel further", "tap Submit", "tap Tell us what you've tried");

            // With no answer chosen, Submit is disabled, so the first "tap Submit" leaves the
            // survey open.
            Assert.Contains("Button Text=\"Submit\" (disabled)", run.After("tap Tell us what you've tried"));
            Assert.Contains("JobSearchEffortActivity", run.After("tap Submit", 1));
            // The regex requires a label of exactly one character just before the question's label
            // on the reopened survey, and the test takes it as the sign that the answer was kept.
            Assert.Matches("Label Text=\"[^\"]\"\\s+Label Text=\"Would you travel further for work\\?\"", run.After("tap Tell us what you've tried", 1));
        }

        [Fact]
        public void TheReEngagementDeclarationMustBeAcceptedAndEndsTheRequirement()
        {
            var run = Jordan("tap Restore your payment", "tap Submit", "tap OK", "tap I will meet", "tap Submit", "tap Ok", "tap My Job Search Effort");

            // During is used because the error dialog comes up while the first Submit runs, before
            // the launcher answers that command. "tap OK" then closes it.
            Assert.Contains("\"Error\": Please indicate that you accept the declaration", run.During("tap Submit"));
            Assert.Contains("Label Text=\"Success!\"", run.After("tap Submit", 1));
            Assert.DoesNotContain("Restore your payment", run.After("tap Ok"));     // the dashboard's nudge to it goes
            var effort = run.After("tap My Job Search Effort");
            Assert.DoesNotContain("Re-engagement", effort);
            Assert.Contains("you have applied for", effort);
        }

        [Fact]
        public void WithoutARequirementJobsAreReportedInTheCurrentPeriodAsTheDashboardCountsThem()
        {
            // Sam has no re-engagement requirement. Because On puts "tap Sign in" first,
            // After("tap Sign in") is the dashboard he lands on.
            var run = On("Sam", "tap jobs applied for in the last month", "tap Add a job", "pick How did you apply = Phone",
                "type Job title = Waiter", "type Employer name = Cafe Roma", "type Contact phone = 0295551234", "tap Save");

            // The dashboard's count and the effort page's count must agree at 2. Adding the Waiter
            // job must make it 3, with the new job listed.
            Assert.Matches("Label Text=\"2\"\\s+Label Text=\"jobs applied for in the last month\"", run.After("tap Sign in"));
            var effort = run.After("tap jobs applied for in the last month");
            Assert.Contains("you have applied for 2 jobs", effort);
            Assert.Matches("Label Text=\"\\d\\d \\w+ \\d{4} - \\d\\d \\w+ \\d{4}\"", effort);
            Assert.Contains("you have applied for 3 jobs", run.After("tap Save"));
            Assert.Contains(", Waiter\"", run.After("tap Save"));
        }

        /// <summary>Signs in (Alex) and opens the drawer's "My Job Search Effort", as a user does.</summary>
        private static void OpenMyPoints()
        {
            // The effort page is reached through the drawer item. WaitFor confirms the activity
            // opened, and Settle lets its content load before Screen is read.
            SignIn();
            Tap("My Job Search Effort");
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is JobSearchEffortActivity, Timeout), "the effort page did not open");
            AndroidHost.Settle(Timeout);
        }

        /// <summary>
        /// Takes the first number of the "Reported points" value "N of M". If the label is absent,
        /// Groups[1].Value is an empty string, int.Parse throws a FormatException and the test
        /// fails.
        /// </summary>
        private static int ReportedPoints() =>
            int.Parse(Regex.Match(Screen, "Label Text=\"Reported points\"\\s+Label Text=\"(\\d+) of \\d+\"").Groups[1].Value);

        /// <summary>A file waiting in the device's picker (the stand-in's file-picker folder).</summary>
        private static void WaitingFile(string name, string dataFolder = null)
        {
            // Directory.CreateDirectory returns the folder whether or not it already exists. When
            // no dataFolder is given, the shared app's DataFolder is used.
            var picker = Directory.CreateDirectory(Path.Combine(dataFolder ?? DataFolder, "file-picker")).FullName;
            // The copy overwrites any file already there, so the same name can be set up again by
            // later tests.
            File.Copy(Path.Combine(ServerData, "Effort", "evidence.png"), Path.Combine(picker, name), true);
        }

        /// <summary>
        /// The server data is read from the Data folder next to ServerDll.
        /// </summary>
        private static string ServerData => Path.GetDirectoryName(ServerDll) + "/Data";

        /// <summary>
        /// What a launcher run printed, cut at the launcher's answer to each command ("tapped ...",
        /// "typed into ...", "picked ...", "? ..."): During(c) ends with what command c raised
        /// (dialogs, screens opened) up to its answer, After(c) is what was shown next.
        /// </summary>
        private sealed class Run
        {
            /// <summary>
            /// The whole printed output, kept so tests can search all of it, for example for
            /// "crash".
            /// </summary>
            public string Output;
            /// <summary>
            /// The script as run, including the leading "tap Sign in", in the same order as the
            /// launcher's answers.
            /// </summary>
            public string[] Commands;
            /// <summary>
            /// Parts[0] holds the output before the first answer. Part i+1 begins with the answer
            /// to command i. With Commands {"tap Sign in", "tap A"}, During("tap A") is Parts[1]
            /// and After("tap A") is Parts[2].
            /// </summary>
            public string[] Parts;

            public string During(string command, int occurrence = 0) => Parts[Index(command, occurrence)];

            public string After(string command, int occurrence = 0) => Parts[Index(command, occurrence) + 1];

            /// <summary>
            /// Finds the occurrence-th position (counting from 0) of an exact command string.
            /// ElementAt throws when the command appears fewer times than that.
            /// </summary>
            private int Index(string command, int occurrence) =>
                Enumerable.Range(0, Commands.Length).Where(i => Commands[i] == command).ElementAt(occurrence);
        }

        private static Run Jordan(params string[] commands) => On("Jordan", commands);

        /// <summary>
        /// The user signs in on another device (the launcher in a process of its own, against a
        /// server stand-in of its own) and gives the commands; returns what the launcher printed,
        /// cut at each command.
        /// </summary>
        private static Run On(string user, params string[] commands)
        {
            // Each call gets a new device folder, so its sign-in and its files are kept apart from
            // the shared app and from other runs.
            var folder = NewDeviceFolder();
            // Two picker files are set up because some scripts upload evidence twice.
            WaitingFile("1.png", folder);
            WaitingFile("2.png", folder);
            var all = new[] { "tap Sign in" }.Concat(commands).ToArray();
            // The commands go to the launcher one per line, and element 0 of what OnAnotherDevice
            // returns is taken as the printed output.
            var printed = OnAnotherDevice(user, folder, string.Join("\n", all))[0];
            // The multiline lookahead splits just before each answer line without removing it, so
            // every part after the first starts with its answer.
            var parts = Regex.Split(printed, "(?m)^(?=tapped |typed into |picked |\\? )");
            // One answer per command plus the leading part. A command the launcher did not answer,
            // or an extra line that looks like an answer, fails the run here rather than shifting
            // every later part.
            Assert.Equal(all.Length + 1, parts.Length);
            return new Run { Output = printed, Commands = all, Parts = parts };
        }
    }
}
