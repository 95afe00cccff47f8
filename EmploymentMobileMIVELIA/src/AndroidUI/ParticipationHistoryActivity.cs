/*
 * Shows the participation history page with an info action in its options menu. On creation it
 * asks the participation history service for the compliance information reference and has the file
 * storage service load that file's content. Pressing the info icon reads the file as a string and
 * wraps it with a title in an HTML content object. That object is serialised to JSON and the web
 * page view is opened through the navigation service. The home button finishes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.ParticipationHistory;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using JoanZapata.XamarinIconify;
using JoanZapata.XamarinIconify.Fonts;
using Newtonsoft.Json;
using Serilog;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ParticipationHistoryActivity : XFAuthenticatedBaseActivity
    {
        IParticipationHistoryService _participationHistoryService => IoC.ServiceFactory.Resolve<IParticipationHistoryService>();
        INavigateToScreen _navigateToScreen => IoC.ServiceFactory.Resolve<INavigateToScreen>();
        IFileStorageService _fileStorageService => IoC.ServiceFactory.Resolve<IFileStorageService>();
        FileService _fileService => IoC.ServiceFactory.Resolve<FileService>();

        /// <summary>
        /// Filled asynchronously in OnCreate; an info press before that fetch completes still sees
        /// the initial value.
        /// </summary>
        string _infoPageForJobseeker = string.Empty;
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            Page = new Page();
            base.OnCreate(savedInstanceState);
            // The reference is stored before its file content is loaded, so the info action later
            // reads the same file that was loaded here.
            _infoPageForJobseeker = await _participationHistoryService.GetComplianceInformation();
            await _fileStorageService.LoadFileContentAsync(_infoPageForJobseeker);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.graph_menu, menu);
            // The info item from graph_menu gets an info-circle icon sized for the action bar and
            // tinted with the contact_phone_title colour.
            var infoIcon = new IconDrawable(this, FontAwesomeIcons.FaInfoCircle).WithActionBarSize().WithColorRes(Resource.Color.contact_phone_title);
            menu.FindItem(Resource.Id.action_info).SetIcon(infoIcon);
            return true;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home closes the activity directly by calling Finish.
                case (Android.Resource.Id.Home):
                    {
                        this.Finish();
                    }
                    break;
                case (Resource.Id.action_info):
                    {
                        Log.Verbose("ParticipationHistoryActivity.InfoButtonClicked: Opening XamarinWebPage for " + _infoPageForJobseeker);
                        var htmlContent = new HtmlContent { Title = "Participation History Information", Content = _fileService.GetFileAsString(_infoPageForJobseeker) };
                        // The serialised HTML content travels as the link data for the
                        // XamarinWebPage view.
                        _navigateToScreen.StartView(new LinkItem { Name = "XamarinWebPage", Data = JsonConvert.SerializeObject(htmlContent) });
                    }
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }
            return true;
        }
    }
}
