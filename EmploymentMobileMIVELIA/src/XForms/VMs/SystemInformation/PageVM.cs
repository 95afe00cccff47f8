/*
 * View model for a system information screen. It builds a label-to-value dictionary describing the
 * device, connectivity, environment, date-time offset, proxy settings and authentication claims,
 * and lets non-production builds shift the app clock. In design mode the constructor fills Items
 * with random sample values; otherwise it calls LoadData. The offset is edited as text in
 * "d:hh:mm" form with an optional leading minus. SetOffset parses that text, passes it to
 * DateTimeHelper.ProcessDateTimeOffset and reloads, and ShareDetails flattens Items into one text
 * block for the platform share sheet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.Infrastructure.Security;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Models;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;

namespace Employment.Mobile.MIVELIA.XForms.VMs.SystemInformation
{
    public class PageVM : BaseViewModel
    {
        private Dictionary<string, string> _items;
        private bool _canSetOffset;
        private string _dateTimeOffsetText;
        /// <summary>
        /// Both services are resolved from ServiceFactory on every access rather than held in a
        /// field.
        /// </summary>
        private IConnectivityService _connectivityService => ServiceFactory.Resolve<IConnectivityService>();
        private IOAuthProxySettings _oAuthProxySettings => ServiceFactory.Resolve<IOAuthProxySettings>();

        #region Commands

        /// <summary>
        /// Each read of these command properties builds a new Command instance.
        /// </summary>
        public ICommand Touch_OpenTestingPage => new Command(() =>
        {
            _navigateToScreen.StartView(new LinkItem("Testing page", "TestingPage"));
        });

        /// <summary>
        /// When AppMetaData.Current is null, the comparison null == false is false, so the command
        /// stays disabled; the visibility flags below follow the same rule.
        /// </summary>
        public ICommand Touch_SetOffset => new Command(SetOffset, () => AppMetaData.Current?.IsProduction == false);

        public ICommand Touch_ClearOffset => new Command(() =>
        {
            // Only the text is cleared; SetOffset then treats empty text as TimeSpan.Zero, which
            // removes the offset.
            DateTimeOffsetText = string.Empty;
        });

        public ICommand Touch_ShareTestingPage => new Command(() =>
        {
            ShareDetails();
        });

        #endregion

        #region public properties

        public string AppVersion => "App Version: " + AppMetaData.Current.ApplicationVersion + " (" +
                                     AppMetaData.Current.ReleaseVersion + ")";

        public string AppLogoImage => DeviceInfo.Platform == DevicePlatform.iOS ? "IconSysInfo.png" : "icon_jobsearch.png";

        public string CoatOfArmsImage => "footer_gov.png";

        public bool ShowTestingPageLink => AppMetaData.Current?.IsProduction == false;

        public bool ShowShareTestingButton => AppMetaData.Current?.IsProduction == false;

        public Dictionary<string, string> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public bool CanSetOffset
        {
            get => _canSetOffset;
            set => SetProperty(ref _canSetOffset, value);
        }

        public string DateTimeOffsetText
        {
            get => _dateTimeOffsetText;
            set => SetProperty(ref _dateTimeOffsetText, value);
        }

        /// <summary>
        /// DateTime offset entered by user
        /// </summary>
        public DateTime DateTimeOffset
        {
            get => _dateTimeOffset;
            set
            {
                // SetProperty returns true only on a real change, and dates at or before MinDate
                // leave the text untouched. Example: now is the 10th at 12:00 and the chosen value
                // is the 8th at 09:30, so the difference is 2 days 2:30. The current date is
                // later, so the text becomes "-2:02:30", which SetOffset reads back as a negative
                // offset.
                if (SetProperty(ref _dateTimeOffset, value) && DateTimeOffset > MinDate)
                {
                    var currentDateTime = DateTime.Now;
                    var isAhead = currentDateTime.Date > DateTimeOffset.Date;
                    DateTimeOffsetText = (isAhead ? "-" : string.Empty) + (currentDateTime - DateTimeOffset).ToString(@"d\:hh\:mm");
                }
            }
        }

        #endregion

        /// <summary>
        /// Lower bound below which a chosen date does not update DateTimeOffsetText.
        /// </summary>
        public DateTime MinDate = new DateTime(1900, 1, 1);
        private DateTime _dateTimeOffset = DateTime.Now;

        public PageVM()
        {
            // Random sample rows let the designer preview show both the optional and the
            // always-present rows.
            if (DesignMode.IsDesignModeEnabled)
            {
                var envNames = new List<string> { "DEV", "TEST", "DEVFIX", "TESTFIX" };

                Items = new Dictionary<string, string>
                {
                    {"Device Type", Utilities.RandomBool() ? "iPhone" : "Android"},
                    {"OS Platform", Utilities.RandomBool() ? "Apple iOS" : "Android"},
                    {"Is Online", Utilities.RandomBool() ? "Yes" : "No"},
                    {"Environment", Utilities.RandomEntryFromList(envNames)},
                    {"DateTime Offset", Utilities.RandomBool() ? "No offset set" : Utilities.RandomDateTime(DateTimeHelper.CurrentDateTime).ToString("dd MMM yyyy hh:mm tt")},
                    {"Token", Utilities.RandomBool() ? string.Empty : $"{Guid.NewGuid()}"}
                };

                if (Utilities.RandomBool())
                {
                    Items.Add("Valid From", Utilities.RandomDateTime().ToString("dd MMM yyyy hh:mm tt"));
                    Items.Add("Expires At", Utilities.RandomDateTime(DateTimeHelper.CurrentDateTime).ToString("dd MMM yyyy hh:mm tt"));
                    Items.Add("ID", $"{Guid.NewGuid()}");
                    Items.Add("Role", Utilities.RandomBool() ? "JSP" : "JSR");
                }

                if (Utilities.RandomBool())
                {
                    Items.Add("Fiddler APN Config", "Enabled for 10.0.2.2");
                }
            }
            else
            {
                LoadData();
            }
        }

        /// <summary>
        /// Rebuilds the whole dictionary on each call and assigns Items once at the end, so
        /// bindings get a single change notification. Every key is added once; Dictionary.Add would
        /// throw on a repeated key.
        /// </summary>
        public void LoadData()
        {
            var items = new Dictionary<string, string>
            {
                {"Device Type", DeviceInfo.Manufacturer + " " + DeviceInfo.Model},
                {"OS Platform", $"{DeviceInfo.Platform}"},
                {"OS Version", DeviceInfo.VersionString},
                {"Is Online", _connectivityService.IsDeviceOnline ? "Yes" : "No"},
                {"Token", !string.IsNullOrEmpty(AppMetaData.Current?.DeviceToken) ? AppMetaData.Current.DeviceToken : "No token set"}
            };

            if (AppMetaData.Current?.IsProduction == false)
            {
                items.Add("Environment", AppMetaData.Current.EnvironmentName);
                items.Add("DateTime Offset", GetFullDetailsForOffset());

                // A minus sign is prefixed when the real date is after the helper's current date,
                // that is, when the clock is shifted back. The custom format itself writes no
                // sign.
                if (DateTimeHelper.HasOffset)
                {
                    var isAhead = DateTime.Now.Date > DateTimeHelper.CurrentDate;
                    DateTimeOffsetText = (isAhead ? "-" : string.Empty) + DateTimeHelper.DateTimeOffset.ToString(@"d\:hh\:mm");
                }
                else
                {
                    // Writes "0:00:00", so the entry always shows a value in the expected format.
                    DateTimeOffsetText = TimeSpan.Zero.ToString(@"d\:hh\:mm");
                }
            }

            if (_oAuthProxySettings.UseProxy)
            {
                items.Add("Fiddler Proxy Config", $"Enabled for {_oAuthProxySettings.WebProxyAddress}:{_oAuthProxySettings.WebProxyPort}");
            }

            // Claim rows need both an authenticated state and a non-null token; the role is read
            // from the claim set by its claim type key.
            if (AuthenticationController.IsAuthenticated && AuthenticationController.AuthenticationToken != null)
            {
                var claimSet = AuthenticationController.AuthenticationToken.ClaimSet;

                items.Add("Valid From", claimSet.ValidNotBefore.ToString("dd MMM yyyy hh:mm tt"));
                items.Add("Expires At", claimSet.ValidExpiry.ToString("dd MMM yyyy hh:mm tt"));
                items.Add("ID", claimSet.UniqueId);
                items.Add("Role", claimSet["http://renneza.gov.au/es/2011/03/claims/generalrole"]);
            }

            Items = items;

            CanSetOffset = AppMetaData.Current?.IsProduction == false;
        }

        private void SetOffset()
        {
            // Keeps the raw text so the log message can include it if parsing fails.
            var dto = DateTimeOffsetText;

            try
            {
                var ts = TimeSpan.Zero;

                if (!string.IsNullOrEmpty(dto))
                {
                    // A leading "-" marks a negative offset. For example, "-1:02:30" parses to 1
                    // day 2 hours 30 minutes and is then negated. TrimStart removes every leading
                    // minus, not just one.
                    var isAhead = dto.StartsWith("-");
                    // Text not matching the "d:hh:mm" pattern throws here. The catch below then
                    // leaves both the offset and the list unchanged.
                    ts = TimeSpan.ParseExact(dto.TrimStart('-'), @"d\:hh\:mm", CultureInfo.InvariantCulture);

                    if (isAhead)
                    {
                        ts = ts.Negate();
                    }
                }

                // The offset is applied before LoadData so that the reload reads the new clock.
                DateTimeHelper.ProcessDateTimeOffset(ts);
                LoadData();
            }
            catch (Exception ex)
            {
                // The failure is logged at verbose level only; the user sees no message, and the
                // text keeps what was typed.
                Log.Verbose("PageVM.SetOffset: Failed parsing TimeSpan from Entry " + dto, ex);
            }
        }

        /// <summary>
        /// Yields the offset row text: either a fixed "No offset set" or the pretty-printed offset
        /// followed by the shifted current date and time.
        /// </summary>
        private string GetFullDetailsForOffset()
        {
            if (!DateTimeHelper.HasOffset)
            {
                return "No offset set";
            }

            return DateTimeHelper.PrettyPrint(DateTimeHelper.DateTimeOffset) + " - " + DateTimeHelper.CurrentDateTime.ToString("dd MMM yyyy hh:mm tt");
        }

        public void ShareDetails()
        {
            // Each entry becomes "Key: Value\n", for example "Is Online: Yes\n". Aggregate has no
            // seed, so Items must hold at least one entry.
            var state = Items.Select(k => k.Key + ": " + k.Value + "\n").Aggregate((acc, v) => acc + v);

            var request = new ShareTextRequest
            {
                Text = state,
                Title = "JobActive System Information"
            };

            // The returned task is not awaited, so this method returns before the share sheet
            // completes.
            Share.RequestAsync(request);
        }
    }
}
