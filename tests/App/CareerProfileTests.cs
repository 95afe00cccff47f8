using System;
using System.IO;
using System.Linq;
using Android.Host;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.AndroidUI;
using Xunit;

namespace Employment.Mobile.Tests.App
{
    /// <summary>The career profile, resumes and cover letters, document upload.</summary>
    public class CareerProfileTests
    {
        public CareerProfileTests()
        {
            TestEnvironment.SignIn();
        }

        [Fact]
        public void ALinkOpensTheProfileOnItsTabAfterSignInAndAnOccupationChosenIsSaved()
        {
            // A tab named in the link becomes the firstTab query, so the profile must open on
            // Locations.
            OpenProfileFromLink("Locations");
            Assert.Contains("Label Text=\"LOCATIONS\"", TestEnvironment.Screen);

            TestEnvironment.Tap("Occupa");
            Assert.Contains("\"Software and Applications Programmers\"", TestEnvironment.Screen);   // legacy, from the server
            TestEnvironment.Tap("Action");
            TestEnvironment.Pick("Industry", "Community and Personal Service Workers");
            TestEnvironment.Pick("Occupation", "Child Carers");
            // The first Action opens editing and this one saves; the app must stay on the profile
            // activity and show the new occupation.
            TestEnvironment.Tap("Action");

            Assert.True(AndroidHost.Run(() => AndroidHost.TopActivity is CareerProfileActivity));
            Assert.Contains("\"Child Carers\"", TestEnvironment.Screen);
        }

        [Fact]
        public void WorkHistoryEndingBeforeItStartsIsRefusedWithTheCodesMessageThenSaved()
        {
            // Null adds no firstTab query, so the profile opens on its default tab.
            OpenProfileFromLink(null);
            Assert.Contains("Label Text=\"https://www.linkedin.com/in/alex-citizen-cook\"", TestEnvironment.Screen);   // My Profile, read once signed in
            TestEnvironment.Tap("Work History");
            TestEnvironment.Tap("Action");
            TestEnvironment.Tap("Add New");                         // a new entry, not one of the provider's (read once signed in)
            TestEnvironment.Type("Enter Job Title", "Barista");
            TestEnvironment.Type("Enter Employer", "Cafe Sol");
            // Dates are typed in the current culture's short date format ("d"); here the From date
            // falls after the To date, which the app refuses.
            TestEnvironment.Pick("From Date", new DateTime(2022, 8, 1).ToString("d"));
            TestEnvironment.Pick("To Date", new DateTime(2022, 3, 1).ToString("d"));
            TestEnvironment.Pick("Industry", "Sales Workers");
            TestEnvironment.Tap("Action");

            Assert.Contains("\"Error\": From Date cannot be greater than To Date", TestEnvironment.Screen);
            // -1 is Android's BUTTON_POSITIVE, the dialog's OK button.
            AndroidHost.Run(() => AndroidHost.TopDialog.GetButton(-1).PerformClick());
            // A To date after the From date passes, and the entry is listed as a month range
            // beside the entry kept from the server.
            TestEnvironment.Pick("To Date", new DateTime(2023, 3, 1).ToString("d"));
            TestEnvironment.Tap("Action");

            var screen = TestEnvironment.Screen;
            Assert.Contains("Label Text=\"WORK HISTORY\"", screen);
            Assert.Contains("\"August 2022 to March 2023\"", screen);
            Assert.Contains("\"Harbour Bistro\"", screen);                                          // kept from the server
        }

        [Fact]
        public void SignedInTheProfileIsEditedOnTheWebsiteThroughSingleSignOn()
        {
            TestEnvironment.Tap("Profile");
            TestEnvironment.Tap("Go to Profile");

            // Last is the newest intent handed to an app outside this one, here the browser opened
            // for the website.
            var browser = AndroidHost.ExternalIntents.Last();
            Assert.StartsWith(TestEnvironment.ServerUrl + "/sso?ticket=", browser.Data.ToString());
        }

        [Fact]
        public void AResumeUploadedFromTheDevicesPickerIsListedAndADeletedOneGoes()
        {
            TestEnvironment.Tap("Resumes and Cover Letters");
            TestEnvironment.Tap("Add Resumé");
            TestEnvironment.Tap("Select a File");
            AnswerPicker("Sous chef.rtf", "{\\rtf1 Alex Citizen, sous chef}");
            TestEnvironment.Type("Document name", "Alex sous chef");
            TestEnvironment.Tap("Please confirm that you have");
            TestEnvironment.Tap("Submit");

            Assert.Contains("\"Alex sous chef\"", TestEnvironment.Screen);
            TestEnvironment.Tap("Delete cover letter Cover letter restaurants");
            AndroidHost.Run(() => AndroidHost.TopDialog.GetButton(-1).PerformClick());
            // Settle lets the deletion finish before the screen is read, so the letter is not seen
            // still listed.
            AndroidHost.Settle(TestEnvironment.Timeout);
            Assert.DoesNotContain("\"Cover letter restaurants\"", TestEnvironment.Screen);
        }

        [Fact]
        public void AFileThatIsNoDocumentAndANameWithOtherCharactersAreRefusedWithTheCodesMessages()
        {
            TestEnvironment.Tap("Resumes and Cover Letters");
            TestEnvironment.Tap("Add Cover Letter");
            TestEnvironment.Tap("Select a File");
            AnswerPicker("letter.txt", "Dear employer");
            // A .txt file is refused as soon as it is picked, before any name is typed.
            Assert.Contains("Only document files can be uploaded; docx, rtf and pdf formats are supported.", TestEnvironment.Screen);
            AndroidHost.Run(() => AndroidHost.TopDialog.GetButton(-1).PerformClick());

            TestEnvironment.Tap("Select a File");
            AnswerPicker("letter.rtf", "{\\rtf1 Dear employer}");
            // The '#' is what the name check refuses.
            TestEnvironment.Type("Document name", "Letter #2");
            TestEnvironment.Tap("Please confirm that you have");
            TestEnvironment.Tap("Submit");
            Assert.Contains("\"Error\": Name can only contain alphanumeric characters", TestEnvironment.Screen);
        }

        [Fact]
        public void PhotosChosenOnTheDocumentUploadScreenAreSent()
        {
            // A launch link opens the document upload screen directly.
            AndroidHost.Launch(typeof(Main).Assembly, "miveliaLaunchScheme://au.gov.employment.mivelia/DocumentUpload?MessageId=REQ42");
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is DocumentUploadActivity, TestEnvironment.Timeout));
            AndroidHost.Settle(TestEnvironment.Timeout);
            foreach (var name in new[] { "payslip.png", "letter.png" })
            {
                TestEnvironment.Tap("Choose photo");
                // Both photos reuse the same PNG bytes, taken from the stubs Server data folder
                // four levels above the test output folder.
                AnswerPicker(name, File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "Server", "Data", "News", "resume.png")));
            }
            // An empty picture, which the server refuses, is counted as failed.
            TestEnvironment.Tap("Choose photo");
            AnswerPicker("blank.png", new byte[0]);
            // The empty picture still counts among the selected ones; it is refused only once
            // sent.
            Assert.Contains("\"3 Selected\"", TestEnvironment.Screen);

            TestEnvironment.Tap("Send");

            Assert.Contains("2 documents have been sent successfully.1 document failed.", TestEnvironment.Screen);
        }

        /// <summary>
        /// Signed out, the user opens a link to the profile (as from a message): the app asks them to
        /// sign in, then shows the profile on the tab the link names (signed in, the link goes to
        /// the website instead).
        /// </summary>
        private static void OpenProfileFromLink(string firstTab)
        {
            TestEnvironment.Tap("Sign Out");
            // Waits until sign-out has finished and the landing screen is on top, so the launch
            // below starts signed out.
            Assert.True(AndroidHost.WaitFor(() => !AuthenticationController.IsAuthenticated && AndroidHost.TopActivity is LandingActivity, TestEnvironment.Timeout));
            AndroidHost.Launch(typeof(Main).Assembly, "miveliaLaunchScheme://au.gov.employment.mivelia/CareerProfile" + (firstTab == null ? "" : "?firstTab=" + firstTab));
            // With the user authenticated, a non-null Title on the page's view model marks the
            // profile as loaded; the message names the failure if the wait times out.
            Assert.True(AndroidHost.WaitFor(() => AuthenticationController.IsAuthenticated && AndroidHost.TopActivity is CareerProfileActivity profile
                && ((Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile.PageVM)profile.Page.BindingContext).Title != null, TestEnvironment.Timeout), "no profile tab after sign-in");
            AndroidHost.Settle(TestEnvironment.Timeout);
        }

        /// <summary>The device's open picker returns a file of the given name and content, as the picker app does.</summary>
        private static void AnswerPicker(string name, object content)
        {
            // A fresh folder per call keeps the given file name while letting two picks share one,
            // and the picker's cached copy keeps that name for the app.
            var file = Path.Combine(TestEnvironment.DataFolder, "picked-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Byte arrays are written as they are; any other content is cast to string, so another
            // type throws InvalidCastException.
            if (content is byte[] bytes) File.WriteAllBytes(file, bytes); else File.WriteAllText(file, (string)content);
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.AwaitingExternal.Any(), TestEnvironment.Timeout), "no picker open");
            // The newest waiting external activity is answered with Ok and a file URI, whose path
            // the picker copies into the app's cache.
            AndroidHost.FinishExternal(AndroidHost.AwaitingExternal.Last(), global::Android.App.Result.Ok,
                new global::Android.Content.Intent().SetData(global::Android.Net.Uri.FromFile(new Java.IO.File(file))));
            // Settle lets the app handle the picked file before the test goes on.
            AndroidHost.Settle(TestEnvironment.Timeout);
        }
    }
}
