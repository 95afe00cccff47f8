/*
 * Fills the header's text and image from a Dashboard through SetHeaderData. Each property goes
 * through SetProperty, so bound views update. HasContract and IsAboutContractVisible are computed
 * from other values, so the setters of WelcomeToContract and AboutContract raise change notices
 * for them when they change. The about-contract command uses the inherited busy flag, tracking
 * service and screen navigator.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard
{
    /// <summary>
    /// Dashboard header: greeting, last visit, contract logo and welcome text, and a link about the
    /// contract (to the My Provider screen). SetHeaderData fills it from the dashboard model.
    /// </summary>
    public class HeaderVM : DashboardBaseVM
    {
        private string _greeting;
        private string _lastVisitAt;
        private byte[] _contractTypeImage;
        private string _welcomeToContract;
        private LinkItem _aboutContract;

        public ICommand AboutContractCommand => new Command(OpenAboutContract);

        public string Greeting
        {
            get => _greeting;
            set => SetProperty(ref _greeting, value);
        }

        public string LastVisitAt
        {
            get => _lastVisitAt;
            set => SetProperty(ref _lastVisitAt, value);
        }

        public byte[] ContractTypeImage
        {
            get => _contractTypeImage;
            set => SetProperty(ref _contractTypeImage, value);
        }

        public string WelcomeToContract
        {
            get => _welcomeToContract;
            set
            {
                // The notice for HasContract is raised only when the text actually changed.
                if (SetProperty(ref _welcomeToContract, value))
                {
                    OnPropertyChanged(nameof(HasContract));
                }
            }
        }

        /// <summary>
        /// The contract area shows when there is welcome text or an about link, either one being
        /// enough.
        /// </summary>
        public bool HasContract => !string.IsNullOrEmpty(WelcomeToContract) || IsAboutContractVisible;

        /// <summary>
        /// Null when the job seeker has no contract or no access to My Provider; the info button is
        /// then hidden.
        /// </summary>
        public LinkItem AboutContract
        {
            get => _aboutContract;
            set
            {
                if (SetProperty(ref _aboutContract, value))
                {
                    OnPropertyChanged(nameof(IsAboutContractVisible));
                    OnPropertyChanged(nameof(HasContract));
                }
            }
        }

        public bool IsAboutContractVisible => AboutContract != null;

        public void SetHeaderData(Dashboard dashboard)
        {
            if (dashboard == null)
            {
                // A null dashboard leaves every header value as it was.
                return;
            }

            var now = DateTimeHelper.CurrentDateTime;
            // Hours 0 to 11 give morning, 12 to 17 afternoon and 18 to 23 evening, so 17:59 is
            // still afternoon.
            var partOfDay = now.Hour < 12 ? "morning" : now.Hour < 18 ? "afternoon" : "evening";
            // A blank or whitespace-only name gives the greeting without a name, such as "Good
            // evening".
            Greeting = string.IsNullOrWhiteSpace(dashboard.Name)
                ? $"Good {partOfDay}"
                : $"Good {partOfDay}, {dashboard.Name.Trim()}";
            // With no last login the text is empty rather than null.
            LastVisitAt = dashboard.LastLogin.HasValue
                ? $"Last visit {dashboard.LastLogin.Value:d MMM yyyy h:mm tt}"
                : string.Empty;
            ContractTypeImage = dashboard.ContractTypeImage;
            WelcomeToContract = dashboard.WelcomeToContractText;
            // The link needs both a contract type and My Provider access; missing either leaves it
            // null.
            AboutContract = !string.IsNullOrEmpty(dashboard.ContractType) && dashboard.HasAccessToMyProvider
                ? new LinkItem($"About {dashboard.ContractType}", "MyProviderDetails") { IconImageName = "\uf05a" }
                : null;
        }

        private void OpenAboutContract()
        {
            // Taps during a refresh, or when there is no link, do nothing.
            if (_busyRefreshing || AboutContract == null)
            {
                return;
            }

            Log.Verbose($"HeaderVM.{nameof(OpenAboutContract)}");
            // The tap is recorded before navigating, tagged with the Dashboard screen.
            _trackService.TrackEvent("Open_AboutContract", new Dictionary<string, string> { { "screen", "Dashboard" } });
            _navigateToScreen.StartView(AboutContract);
        }
    }
}
