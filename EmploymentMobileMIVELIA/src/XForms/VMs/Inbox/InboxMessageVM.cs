/*
 * Shows one inbox message. When its model is set, the subject, date and HTML body are copied into
 * bindable properties, and an unread message is marked read through the inbox service. Taps on
 * links in the body pass through WebViewNavigating. Local file URLs load normally, mapped paths
 * and "view" scheme links become in-app navigation, and every other URL is cancelled and opened on
 * the device instead.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker.Inbox;
using Employment.Mobile.MIVELIA.Portable.Models.Vacancy;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Inbox
{
    public class InboxMessageVM : BaseViewModel<InboxMessage>
    {
        /// <summary>
        /// Keys are matched as case-insensitive substrings of the tapped URL; values are screen
        /// names passed to StartView.
        /// </summary>
        private readonly static Dictionary<string, string> urlToScreenMapping = new Dictionary<string, string>
        {
            { "jobseekers/CareerProfile", "ResumeAndCoverLetterList" }
        };

        /// <summary>
        /// Both services are resolved from the service factory on each access, not cached.
        /// </summary>
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IInboxService _inboxService => ServiceFactory.Resolve<IInboxService>();

        private string _subject;
        public string Subject
        {
            get => _subject;
            set => SetProperty(ref _subject, value);
        }

        private DateTime _received;
        public DateTime Received
        {
            get => _received;
            set => SetProperty(ref _received, value);
        }

        private HtmlWebViewSource _content;
        public HtmlWebViewSource Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        private bool _read;
        public bool Read
        {
            get => _read;
            set => SetProperty(ref _read, value);
        }

        public InboxMessageVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                Subject = "You have been selected to Parachute from space onto the Lourve";
                Received = Base.Portable.Helpers.Utilities.RandomDateTime(DateTimeHelper.CurrentDateTime.AddDays(-2), DateTimeHelper.CurrentDateTime);
                Read = Base.Portable.Helpers.Utilities.RandomBool(0.3);
                Content = new HtmlWebViewSource()
                {
                    Html = Base.Portable.HtmlHelper.InjectDeviceViewPort(
                    $@"
You have been chosen to recieve <strong>$50,000</strong> for jumping out of the <i>ISS</i> landing on or near the Lourve Paris with an all expenseses paid job driving a Tesla Model 3 to Germany, Antartica and Canada via Japan.
This is a difficult job and you the successful applicant will need to possess clothes, some spending money, a passport, driving skills and a willingness to dive out of the ISS and parachute into France at a moments notice
Coding skills may be needed, a selection of your own favorite music and episodes will be of benefit during the job.
You can email Alex Carter <a href='mailto:alex.carter@mail.example'>here</a> or call <a href='tel:0200000000'>here</a>
Otherwise we expect you at the landing pad for the trip to the ISS on 12/08/2019 at 13:45 EST Cape Caranvil ready to start work
")
                };
            }
        }

        protected override async Task ModelUpdated()
        {
            if (Model != null)
            {
                Subject = Model.Subject;
                Received = Model.Received;
                // The message HTML goes through the known URL replacements first, then gets the
                // device viewport injected, before the web view shows it.
                Content = new HtmlWebViewSource()
                {
                    Html = Base.Portable.HtmlHelper.InjectDeviceViewPort(
                        Base.Portable.HtmlHelper.PerformKnownUrlReplacements(Model.Message))
                };
                // Only unread messages call the service. The flag is then set locally, and the
                // dashboard is told to refresh its inbox data.
                if (!Model.ReadStatus)
                {
                    await _inboxService.MarkMessageRead(this.Model);
                    Model.ReadStatus = true; //Stop the alerts reminding the user to check the inbox if they already have done.
                    _jobSeekerService.DashboardCacheUpdateFor = Employment.Mobile.MIVELIA.Portable.Models.DashboardItems.DashboardCacheUpdateFor.Inbox;
                }
                // ReadStatus is true after either branch, so Read ends true whenever a model is
                // present and the service call did not throw.
                Read = Model.ReadStatus;
            }
        }

        public void WebViewNavigating(WebNavigatingEventArgs e)
        {
            // Empty URLs and local file URLs are not cancelled, so the web view can load the
            // message body itself.
            if (!string.IsNullOrEmpty(e.Url) && !e.Url.StartsWith("file:///", StringComparison.Ordinal))
            {
                // Parsed before branching; only its scheme, query and absolute URI are used below.
                Uri uri = new Uri(e.Url);

                //Check the url based on the above replacements
                var urlKey = urlToScreenMapping.Keys.FirstOrDefault(k => e.Url.Contains(k, StringComparison.OrdinalIgnoreCase));
                // A mapped path takes priority over the scheme check, and the navigation is
                // cancelled so the web view never loads it.
                if (urlKey != null)
                {
                    if (urlToScreenMapping.TryGetValue(urlKey, out var name))
                        _navigateToScreen.StartView(new LinkItem() { Name = name });
                    e.Cancel = true;
                }
                else if (uri.Scheme.Equals("view", StringComparison.Ordinal))
                {
                    Log.Verbose("InboxMessageVM.WebViewNavigating: Opening view:" + e.Url);
                    var name = MenuService.GetLinkName(uri.AbsoluteUri);
                    // Job details links carry the vacancy id after the last '='; for example,
                    // query "?id=42" gives 42. If no number parses, the link is still cancelled
                    // and nothing opens.
                    if (name.Equals("JobDetails", StringComparison.OrdinalIgnoreCase))
                    {
                        if (uri.Query.Contains('=') && long.TryParse(uri.Query.Substring(uri.Query.LastIndexOf('=') + 1), out long id))
                        {
                            //Go directly to the job details
                            _navigateToScreen.OpenScreen(new VacancySearchModel() { VacancyId = id });
                        }
                        e.Cancel = true;
                    }
                    else
                    {
                        // Other view links open the named screen with the query, minus its leading
                        // '?', as data: "?a=1" becomes "a=1". With no query the data is null.
                        _navigateToScreen.StartView(new LinkItem() { Name = name, Data = string.IsNullOrEmpty(uri.Query) ? null : uri.Query.Substring(1) });
                        e.Cancel = true;
                    }
                }
                else
                {
                    // Any other URL is kept out of the web view and handed to the device to open.
                    e.Cancel = true;
                    Base.Portable.Helpers.Utilities.OpenUrlOnDevice(e.Url, "InboxMessageVM", "External_Inbox_link");
                }
            }
        }
    }
}
