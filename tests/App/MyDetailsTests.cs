/*
 * Drives the My Details screen of a signed-in user through the shared test environment. One test
 * checks the shown contact details, the messages that block a save, and that saved values survive
 * a fresh sign-in. The other runs two sessions of another user on a separate device: the first
 * exits volunteer services, the second signs in again.
 */
using System;
using System.Linq;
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
            // xUnit builds a new instance for each test, so every test starts from its own
            // sign-in.
            TestEnvironment.SignIn();
        }

        [Fact]
        public void MyContactDetailsAreShownCheckedAndUpdated()
        {
            TestEnvironment.Tap("My Details");
            var details = TestEnvironment.Screen;
            Assert.Contains("\"3101001\"", details);
            Assert.Contains("Entry Text=\"0412345678\" Placeholder=\"Mobile phone\"", details);
            // This user is not offered the exit; only the volunteer in the second test is.
            Assert.DoesNotContain("Exit volunteer services", details);

            TestEnvironment.Type("Email", "alex.example.com");
            TestEnvironment.Tap("Save");
            Assert.Equal("Please enter a valid email address", AndroidHost.TopDialog.Message);
            TestEnvironment.Tap("OK");
            TestEnvironment.Type("Email", "alex@example.org");
            // With the email now valid, clearing the mobile reaches the SMS rule, so the save is
            // refused again.
            TestEnvironment.Type("Mobile phone", "");
            TestEnvironment.Tap("Save");
            Assert.Equal("You must provide a mobile number to receive notifications via SMS", AndroidHost.TopDialog.Message);
            TestEnvironment.Tap("OK");
            TestEnvironment.Type("Mobile phone", "0400111222");
            TestEnvironment.Type("Home phone", "62819034");
            TestEnvironment.Tap("Save");
            // Signing in again reloads the details, so the checks below read saved values and not
            // the form's own entries.
            TestEnvironment.SignIn();

            TestEnvironment.Tap("My Details");
            details = TestEnvironment.Screen;
            Assert.Contains("Entry Text=\"0400111222\" Placeholder=\"Mobile phone\"", details);
            Assert.Contains("Entry Text=\"alex@example.org\" Placeholder=\"Email\"", details);
            Assert.Contains("Entry Text=\"62819034\" Placeholder=\"Home phone\"", details);
        }

        [Fact]
        public void ADigitalVolunteerExitsWithAReasonAndTheDeclaration()
        {
            // Each command string is one session on the same fresh device folder, and output holds
            // one transcript per session in the same order.
            var output = TestEnvironment.OnAnotherDevice("Sam", TestEnvironment.NewDeviceFolder(),
                "tap Sign in\ntap My Details\ntap Exit volunteer services\ntap Submit\ntap OK\ntap I found a job\ntap Declaration\ntap Submit\ntap My Details",
                "tap Sign in\ntap My Details");

            Assert.Contains("\"Error\": Please select a reason", output[0]);
            Assert.Contains("toast: Success", output[0]);
            // Only the transcript after the success toast is searched, because the button appears
            // earlier when the exit starts. The assertion above guarantees the toast is there, so
            // IndexOf does not return -1.
            Assert.DoesNotContain("Exit volunteer services", output[0].Substring(output[0].IndexOf("toast: Success")));
            Assert.Contains("\"3101002\"", output[1]);
            Assert.DoesNotContain("Exit volunteer services", output[1]);
        }
    }
}
