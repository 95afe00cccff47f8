/*
 * Drives the running app through its task and appointment screens the way a user does, tapping and
 * typing by visible text and asserting on the printed outline of the top screen. Each test calls
 * the shared Start, which on every call after the first puts the app back on a signed-out landing
 * page. Open therefore signs in on the way when it needs to. Open, Go and Back each wait for the
 * app to settle, so the next Screen read sees the finished state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Host;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Launcher;
using Employment.Mobile.MIVELIA.AndroidUI;
using Plugin.Calendars;
using Xunit;
using static Employment.Mobile.Tests.TestEnvironment;

namespace Employment.Mobile.Tests.App
{
    /// <summary>
    /// Tasks to do, attendance and appointments, as a signed-in user reaches them from the
    /// dashboard (the server stand-in holds Alex's tasks and appointments, Data/tasks.json).
    /// </summary>
    public class TasksTests
    {
        public TasksTests()
        {
            // Start launches the app only on the first call; on later calls it resets the app, so
            // each test begins signed out.
            Start();
        }

        [Fact]
        public void TasksAreGroupedByWhenTheyFallDueAndAJobReferralAnswerIsSaved()
        {
            Open("Tasks To Do", "ToDoList");
            var list = Screen;
            // Multiline makes ^ and $ match at every line, so this counts lines whose only text is
            // Toolbar; exactly one must exist.
            Assert.Single(Regex.Matches(list, "^\\s+Toolbar$", RegexOptions.Multiline));
            // Order in the outline stands for order on screen: the current task precedes Today,
            // Today precedes Upcoming, and past tasks sit under Historical. The outline itself is
            // the failure message.
            Assert.True(list.IndexOf("Apply for the jobs") < list.IndexOf("\"Today\"") && list.IndexOf("\"Today\"") < list.IndexOf("\"Upcoming\"")
                && list.IndexOf("Update your résumé") < list.IndexOf("\"Historical\"") && list.IndexOf("\"Historical\"") < list.IndexOf("Did not attend"), list);

            // Saving an answer, leaving the task and reopening it checks that the answer comes
            // back from storage rather than from the page still in memory.
            Tap("Apply for the jobs your provider referred");
            Tap("I applied for the Barista job at Bean There Cafe");
            Tap("Save");
            Assert.Contains("Your referral task status has been successfully updated.", Screen);
            Tap("OK");
            Back();
            Open("Tasks To Do", "ToDoList");
            Tap("Apply for the jobs your provider referred");
            // Singleline lets .* cross lines, so the saved referral's switch must be on and the
            // later referral's switch still off.
            Assert.Matches(new Regex("Bean There Cafe\"\\s+Switch \\[on\\].*Harbour Grill\"\\s+Switch \\[off\\]", RegexOptions.Singleline), Screen);
        }

        [Fact]
        public void AttendanceAgreedOnATaskIsRecorded()
        {
            Open("Tasks To Do", "ToDoList");
            Tap("Attend your progress review");
            Tap("Record attendance");
            // The confirm button stays disabled until the agreement is ticked.
            Assert.Contains("Confirm Attendance\" (disabled)", Screen);
            Tap("I agree that I have attended");
            Tap("Confirm Attendance");
            Assert.Contains("AlertDialog \"Attendance Confirmed\"", Screen);
            Tap("OK");

            // Dismissing the dialog leaves the app on the task's details, which now show Attended
            // and no longer offer to record attendance.
            Assert.IsType<ToDoDetailsActivity>(AndroidHost.TopActivity);
            Assert.Contains("Label Text=\"Attended\"", Screen);
            Assert.DoesNotContain("Record attendance", Screen);
        }

        [Fact]
        public void SessionsAreConfirmedByTheirCodeTypedOrScannedAndAWrongCodeIsTold()
        {
            Open("Tasks To Do", "ToDoList");
            Tap("Job skills workshop");
            Tap("Record attendance");

            // A code for the other session, typed into the morning row, must be refused with a
            // message.
            Type("Morning session", "AFT17");
            Tap("Confirm");
            Assert.Contains("That code doesn't match this session.", Screen);
            Tap("OK");

            // The host's camera hands back this PNG when the app scans, so the scan reads the
            // morning code from a real QR image.
            AndroidHost.CameraImage = QrCode("MORN42");
            Tap("Scan QR code");
            Assert.Contains("AlertDialog \"Session Confirmed\": one session to go", Screen);
            Tap("OK");

            // The afternoon's row is the second with a Confirm button.
            Type("Afternoon session", "aft17");
            // With two Confirm buttons, a tap by text would be ambiguous. The button is found by
            // walking the top screen's nodes and is clicked on the UI thread. The confirmation
            // that follows shows the lower-case code is accepted.
            AndroidHost.Run(() => ScreenNode.Walk(Finger.TopScreen).Select(n => n.Target).OfType<Xamarin.Forms.Button>().Where(b => b.Text.EndsWith("Confirm")).ElementAt(1).SendClicked());
            // SendClicked does not go through Act, so the wait for the app to settle is done here
            // by hand.
            AndroidHost.Settle(Timeout);
            Assert.Contains("AlertDialog \"Attendance Confirmed\"", Screen);
            Tap("OK");
            Assert.Contains("Label Text=\"Attended\"", Screen);
        }

        [Fact]
        public void AnAppointmentShowsItsDetailsItsLetterAndGoesToTheCalendar()
        {
            Open("Appointments", "ListAppointment");
            Assert.Matches(new Regex("Progress review\".*\"10:00 AM\".*\"10:30 AM\".*Medical", RegexOptions.Singleline), Screen);
            Assert.Matches("CollectionView\\s+Label Text=\"\\d\\d \\w+ \\d{4}\"\\s+Row", Screen);     // the first day's date heads its appointments

            Tap("Progress review");
            Assert.Matches("Format:\"\\s+Label Text=\"Face to face\"", Screen);
            Tap("Notifications");
            Tap("Appointment letter");
            var letter = AndroidHost.TopActivity;
            Assert.Equal("Appointment letter", letter.Title);
            Assert.Contains("Text \"Dear Alex,\"", Screen);
            // The letter's intent path is read on the UI thread, and the file's first four bytes
            // must be the PDF signature.
            var pdf = File.ReadAllBytes(AndroidHost.Run(() => letter.Intent.Data.Path));
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));

            Back();
            Back();
            Back();
            Tap("Sync to calendar");
            Tap("OK");
            Assert.Contains(AndroidHost.Toasts, t => t.Text == "Syncronised appointments to device calendar");
            // DeviceEventId reads the event id that the sync stored on the listed appointment, and
            // the calendar plugin must find that event.
            Assert.NotNull(CrossCalendars.Current.GetEventByIdAsync(DeviceEventId("Progress review")).Result);
        }

        [Fact]
        public void APersonalAppointmentIsCheckedAddedEditedAndDeleted()
        {
            Open("Appointments", "ListAppointment");
            Tap("Add appointment");
            Assert.Equal("Add Personal Appointment", AndroidHost.TopActivity.Title);
            // An empty form fails on the reason first; choosing the interview type then makes the
            // employer field required.
            Tap("Submit");
            Assert.Contains("A reason must be selected", Screen);
            Pick("Reason", "Job interview");
            Tap("Submit");
            Assert.Contains("Events of type Job interview require this field", Screen);
            Type("Employer", "Harbour Grill");
            Tap("Submit");

            Assert.IsType<ListAppointmentActivity>(AndroidHost.TopActivity);
            Tap("Job interview");
            Assert.Equal("Edit Personal Appointment", AndroidHost.TopActivity.Title);
            Assert.Contains("Entry Text=\"Harbour Grill\"", Screen);
            Type("Details", "Ask for the manager");
            Tap("Submit");
            Tap("Job interview");
            Assert.Contains("Entry Text=\"Ask for the manager\"", Screen);
            Back();

            Tap("Delete Appointment");
            Tap("Delete");
            Assert.DoesNotContain("Job interview", Screen);
        }

        /// <summary>
        /// Opens a screen as the signed-in menu item or dashboard button called ITEM does, else (where
        /// the start's screens don't offer it) as the item's link does: an authenticated screen signs
        /// the user in on the way (as a deep link to it does), then the screen opens signed in.
        /// </summary>
        static void Open(string item, string link)
        {
            // When the top screen already shows the item under that quoted name, tapping it is the
            // user's own path.
            if (Screen.Contains($"\"{item}\""))
            {
                Tap(item);
                return;
            }
            // Opening the appointment list while signed out signs in on the way; going back from
            // it then lets the requested link open signed in.
            if (!AndroidHost.Run(() => AuthenticationController.IsAuthenticated))
            {
                Go("ListAppointment");
                Back();
            }
            Go(link);
        }

        static void Go(string link)
        {
            // The link's name serves as both arguments of the item passed to the navigation
            // service.
            AndroidHost.Run(() => ServiceFactory.Resolve<INavigationService>().StartView(new LinkItem(link, link)));
            AndroidHost.Settle(Timeout);
        }

        static void Back()
        {
            AndroidHost.PressBack();
            AndroidHost.Settle(Timeout);
        }

        /// <summary>The device's calendar event of an appointment the list shows.</summary>
        static string DeviceEventId(string title) => AndroidHost.Run(() =>
            ((Employment.Mobile.MIVELIA.XForms.VMs.MyProfile.AppointmentListVM)AndroidHost.TopActivity.FormsPages().Single().BindingContext)
                .AppointmentGroups.SelectMany(g => g).Single(a => a.DisplayTitle == title).Model.DeviceEventId);

        /// <summary>A picture of the QR code of TEXT, as a session's facilitator shows it.</summary>
        static string QrCode(string text)
        {
            // Writes a 240 by 240 QR code of the text as raw pixel data.
            var pixels = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 240, Height = 240 } }.Write(text);
            // The file name carries the text, so each code gets its own file in the data folder,
            // and the same text overwrites its file.
            var file = Path.Combine(DataFolder, $"qr-{text}.png");
            using (var bitmap = new SkiaSharp.SKBitmap(pixels.Width, pixels.Height, SkiaSharp.SKColorType.Bgra8888, SkiaSharp.SKAlphaType.Premul))
            {
                // The pixel bytes are copied straight into the bitmap's memory, so the bitmap's
                // BGRA format must match the writer's layout.
                System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
                using (var stream = File.Create(file))
                    bitmap.Encode(stream, SkiaSharp.SKEncodedImageFormat.Png, 100);
            }
            return file;
        }
    }
}
