using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.AndroidUI;
using Employment.Mobile.MIVELIA.iOSUI.Shared;
using Newtonsoft.Json;
using Xunit;

namespace Employment.Mobile.Tests.Android
{
    public class PlatformTests
    {
        public PlatformTests()
        {
            // xUnit builds a new instance for every test, so the environment is started before
            // each one.
            TestEnvironment.Start();
        }

        [Fact]
        public void MessageServiceShowsTheDialogOnTheTopViewAndReturnsThePressedButton()
        {
            // The returned task stays incomplete while the dialog is open, so it is read only
            // after a button has been pressed.
            var answer = AndroidHost.Run(() => ServiceFactory.Resolve<IMessageService>().DisplayAlertMessageDialogForResult("Confirm", "Are you sure?", "Yes", "No"));

            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopDialog?.Title == "Confirm", TestEnvironment.Timeout));
            Assert.Equal("Are you sure?", AndroidHost.TopDialog.Message);
            AndroidHost.Run(() => AndroidHost.TopDialog.GetButton(DialogButtonType.Positive).PerformClick());

            Assert.True(answer.Wait(TestEnvironment.Timeout));
            Assert.True(answer.Result);

            // An action sheet closed with Back gives no choice.
            var choice = AndroidHost.Run(() => ServiceFactory.Resolve<IMessageService>().DisplayActionSheetForResult("Add", new System.Collections.Generic.List<string> { "Add new", "Add from history" }));
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopDialog?.Title == "Add", TestEnvironment.Timeout));
            AndroidHost.PressBack();
            Assert.True(choice.Wait(TestEnvironment.Timeout));
            // Back yields the empty string, not null and not either option.
            Assert.Equal(string.Empty, choice.Result);
        }

        [Fact]
        public void ConnectivityServiceAnswersFromTheDevicesNetwork()
        {
            var connectivity = ServiceFactory.Resolve<IConnectivityService>();
            try
            {
                AndroidHost.Run(() => AndroidHost.SetNetwork(null));
                // Every SetNetwork is followed by ConnectionState.Reset before the service is
                // asked, so each answer is read after the change; a null network means none is
                // active.
                AndroidHost.Run(() => connectivity.ConnectionState.Reset());
                Assert.False(AndroidHost.Run(() => connectivity.IsDeviceOnline));

                AndroidHost.Run(() => AndroidHost.SetNetwork(global::Android.Net.ConnectivityType.Mobile));
                AndroidHost.Run(() => connectivity.ConnectionState.Reset());
                Assert.True(AndroidHost.Run(() => connectivity.IsDeviceOnline));
                // A mobile network counts both as online and as a mobile connection.
                Assert.True(AndroidHost.Run(() => connectivity.IsDeviceConnectedMobileNetwork));
            }
            finally
            {
                // Wifi is restored even when an assertion above throws, so later tests run with a
                // network.
                AndroidHost.Run(() => AndroidHost.SetNetwork(global::Android.Net.ConnectivityType.Wifi));
                AndroidHost.Run(() => connectivity.ConnectionState.Reset());
            }
            Assert.False(AndroidHost.Run(() => connectivity.IsDeviceConnectedMobileNetwork));
            // Also leaves the app knowing it is online again (its back-end check reads that).
            Assert.True(AndroidHost.Run(() => connectivity.IsDeviceOnline));
        }

        [Fact]
        public void AHostedPageGetsTheLinkDataOfItsScreen()
        {
            var before = AndroidHost.TopActivity;
            // The screen is chosen by the LinkItem's name, and its arguments travel as JSON in
            // Data; the page must give back the same Title and CTA link name.
            var args = new WebsiteRedirectArgs("Manage your Profile", "View or update your Profile.", "Go to Profile", new LinkItem("Profile", "sso://jobseekers/careerprofile"));
            AndroidHost.Run(() => ServiceFactory.Resolve<INavigationService>().StartView(new LinkItem("Profile", "WebsiteRedirect") { Data = JsonConvert.SerializeObject(args) }));

            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity is WebsiteRedirectActivity, TestEnvironment.Timeout));
            // The casts require the top activity's Page to be the redirect page; any other type
            // throws InvalidCastException.
            var model = AndroidHost.Run(() => ((MIVELIA.XForms.Views.WebsiteRedirect.Page)((WebsiteRedirectActivity)AndroidHost.TopActivity).Page).VM.Model);
            Assert.Equal("Manage your Profile", model.Title);
            Assert.Equal("sso://jobseekers/careerprofile", model.CTALink.Name);

            AndroidHost.Run(AndroidHost.PressBack);
            // Back must return to the activity that was on top before the view was started.
            Assert.True(AndroidHost.WaitFor(() => AndroidHost.TopActivity == before, TestEnvironment.Timeout));
        }
    }
}
