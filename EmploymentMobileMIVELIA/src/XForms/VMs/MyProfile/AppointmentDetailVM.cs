/*
 * Backs an appointment detail screen that wraps an AppointmentVM. OnAppearing copies display
 * values from the wrapped model into bindable properties, and Init loads the appointment's
 * notifications through the appointment service behind a progress dialog. Tapping notifications
 * fills an HTML template with those notifications and opens a web page view. Tapping the map logs
 * a tracking event and opens a map view with the location serialized as JSON. The notification
 * array is shared between Init and GenerateHtmlContent, so the page lists notifications only once
 * Init has stored them.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.Appointments;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.MyProfile
{
    public class AppointmentDetailVM : BaseViewModel<AppointmentVM>
    {
        /// <summary>
        /// Resolved from ServiceFactory on every access rather than held in a field.
        /// </summary>
        private IAppointmentService _appointmentService => ServiceFactory.Resolve<IAppointmentService>();
        /// <summary>
        /// Stays null until Init stores the service result; GenerateHtmlContent treats null or
        /// empty as having no notifications.
        /// </summary>
        private AppointmentNotification[] _appointmentNotifications;
        /// <summary>
        /// GenerateHtmlContent replaces each brace placeholder through HtmlHelper. The
        /// AppointmentHelp block starts hidden by its inline display:none style.
        /// </summary>
        private const string _htmlTemplate = @"<html>
    <head>
        <link href='styles/mobile.css' rel='stylesheet' type='text/css' />
        <meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1' />
    </head>
    <body>
        <h2>Primary Notifications</h2>
        <hr />
        Your primary notification for this appointment was:
        <br />
        <br />
        {PrimaryNotifications}
        <div id='OtherNotifications'>
            <h2>Other Notifications</h2>
            <hr />
            You may also have received the following:
            <br />
            <br />
            {OtherNotifications}
        </div>
        <br />
        <div id='AppointmentHelp' style='display:none'>
            <div style='position:fixed; width:100%; padding:5px; bottom:0px'>
                <a href='{AppointmentHelp}'><img src='images/info.png' />Appointment Help</a>
            </div>
        </div>
    </body>
</html>";

        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public ICommand NotificationCommand => new Command(OnNotificationsTapped);
        public ICommand MapCommand => new Command(() => OnMapTapped());

        #region Properties
        /// <summary>
        /// Both coordinates must be present; the Latitude and Longtitude setters raise change
        /// notifications for this property.
        /// </summary>
        public bool HasMapCoordinates => Latitude.HasValue && Longtitude.HasValue;
        /// <summary>
        /// Gives a two-digit day, an abbreviated month name and a four-digit year.
        /// </summary>
        public string AppointmentDateString => AppointmentDate.ToString("dd MMM yyyy");

        private string _category;
        public string Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }
        private DateTime _appointmentDate;
        public DateTime AppointmentDate
        {
            get => _appointmentDate;
            set
            {
                // SetProperty returns true only when the value actually changed, so the dependent
                // string is announced only then.
                if (SetProperty(ref _appointmentDate, value))
                    OnPropertyChanged(nameof(AppointmentDateString));
            }
        }
        private string _startTimeString;
        public string StartTimeString
        {
            get => _startTimeString;
            set => SetProperty(ref _startTimeString, value);
        }
        private string _endTimeString;
        public string EndTimeString
        {
            get => _endTimeString;
            set => SetProperty(ref _endTimeString, value);
        }
        private string _format;
        public string Format
        {
            get => _format;
            set => SetProperty(ref _format, value);
        }
        private string _location;
        public string Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }
        private string _contact;
        public string Contact
        {
            get => _contact;
            set => SetProperty(ref _contact, value);
        }
        private string _phoneContact;
        public string PhoneContact
        {
            get => _phoneContact;
            set => SetProperty(ref _phoneContact, value);
        }
        private string _notificationDate;
        public string NotificationDate
        {
            get => _notificationDate;
            set => SetProperty(ref _notificationDate, value);
        }
        private double? _latitude;
        public double? Latitude
        {
            get => _latitude;
            set
            {
                // Announces HasMapCoordinates again because it is derived from this value.
                if (SetProperty(ref _latitude, value))
                    OnPropertyChanged(nameof(HasMapCoordinates));
            }
        }
        private double? _longtitude;
        public double? Longtitude
        {
            get => _longtitude;
            set
            {
                if (SetProperty(ref _longtitude, value))
                    OnPropertyChanged(nameof(HasMapCoordinates));
            }
        }
        private bool _notificationButtonEnabled;

        /// <summary>
        /// Set by Init once notifications load; it is true only when at least one came back.
        /// </summary>
        public bool NotificationButtonEnabled
        {
            get => _notificationButtonEnabled;
            set => SetProperty(ref _notificationButtonEnabled, value);
        }

        private string _appointmentResult;
        public string AppointmentResult
        {
            get => _appointmentResult;
            set => SetProperty(ref _appointmentResult, value);
        }
        #endregion

        #region Constructor
        public AppointmentDetailVM()
        {
            // Sample data exists only for the designer; at run time the properties keep their
            // defaults until OnAppearing fills them.
            if (DesignMode.IsDesignModeEnabled)
            {
                Title = Utilities.GenerateWords(1);
                Category = Utilities.GenerateWords(1);
                AppointmentDate = Utilities.RandomDateTime();
                StartTimeString = "1:45 PM";
                EndTimeString = "2:00 PM";
                Format = "Face to Face";
                Location = Utilities.GenerateAddress();
                Latitude = -32;
                Longtitude = 116;
                Contact = "John Smith";
                PhoneContact = Utilities.GeneratePhone();
                NotificationDate = DateTimeHelper.CurrentDate.AddDays(1).ToString("dd MMM yyyy");
                // If the first random bool is false the result is "Missed". If both are true it is
                // an empty string, and true then false gives "Attended".
                AppointmentResult = Utilities.RandomBool() ? Utilities.RandomBool() ? string.Empty : "Attended" : "Missed";
            }
        }
        #endregion

        #region Job Events
        private void OnNotificationsTapped()
        {
            // The HTML is built at tap time, so it reflects whatever Init has loaded by then.
            _navigateToScreen.StartView(new LinkItem
            {
                Title = "Notification Details",
                Name = "XamarinWebPage",
                Data = GenerateHtmlContent(_htmlTemplate)
            });
        }
        
        private void OnMapTapped()
        {
            _trackService.TrackEvent("view_on_map", new Dictionary<string, string> { { "purpose", "Appointment_Location" } });
            // Takes the location, description and coordinates straight from the wrapped model, not
            // from the bound Latitude and Longtitude properties.
            var jobLocation = new MIVELIA.Portable.Models.Forms.Location(Model.Model.Location, Model.DisplayDescription, Convert.ToDouble(Model.Model.Latitude), Convert.ToDouble(Model.Model.Longtitude));
            // The map view receives a JSON-serialized MapPage whose only set member is
            // SelectedLocation.
            _navigateToScreen.StartView(new LinkItem("Appointment Location", "XamarinMapPage")
            {
                Data = JsonConvert.SerializeObject(new MapPage
                {
                    SelectedLocation = jobLocation
                })
            });
        }

        private string GenerateHtmlContent(string html)
        {
            var primaryNotificationHtml = string.Empty;
            var otherNotificationHtml = string.Empty;
            // With a null array, the null-conditional call yields null and the ?? turns it into
            // false.
            if (_appointmentNotifications?.Any() ?? false)
            {
                // Placeholder {1} appears twice, so the type description becomes both the title
                // query value and the link text.
                var primaryNotificationItemTemplate = "<span class='ListItem'><a href='view:AppointmentNotificationLetter?printRequestId={0}&title={1}'>{1}</a></span><br />";
                var primaryNotificationItemUrlTemplate = "<span class='ListItem'><a href='{0}'>{1}</a></span><br />";
                foreach (var notification in _appointmentNotifications.Where(n => n.IsPrimary))
                {
                    // An empty or null TypeUrl gives an in-app view: link keyed by PrintRequestId;
                    // otherwise the notification's own URL is linked.
                    primaryNotificationHtml += string.IsNullOrEmpty(notification.TypeUrl) ? string.Format(primaryNotificationItemTemplate, notification.PrintRequestId, notification.TypeDescription)
                        : string.Format(primaryNotificationItemUrlTemplate, notification.TypeUrl, notification.TypeDescription);
                }

                // Non-primary notifications are listed as plain text with no link.
                var otherNotificationItemTemplate = "<span class='ListItem'>{0}</span><br />";
                foreach (var notification in _appointmentNotifications.Where(n => !n.IsPrimary))
                {
                    otherNotificationHtml += string.Format(otherNotificationItemTemplate, notification.TypeDescription);
                }
            }

            // All three placeholders are replaced even with no notifications, which puts empty
            // strings in place of the brace tokens.
            html = HtmlHelper.ReplaceTemplateWithValue(html, "PrimaryNotifications", primaryNotificationHtml);
            html = HtmlHelper.ReplaceTemplateWithValue(html, "OtherNotifications", otherNotificationHtml);
            // A null Model or TypeHelpUri leaves the help link's href empty.
            html = HtmlHelper.ReplaceTemplateWithValue(html, "AppointmentHelp", Model?.TypeHelpUri ?? string.Empty);
            return html;
        }
        #endregion


        public override async Task Init()
        {
            CancellationTokenSource cancellationToken = new CancellationTokenSource();

            // The progress dialog stays up while the load runs, and the load awaits the service
            // before setting the button state.
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Loading data...", async () =>
            {
                //Load Notifications
                _appointmentNotifications = await _appointmentService.GetAppointmentNotificationListAsync(cancellationToken.Token, Model.Model);
                // A null result or an empty array leaves the button disabled.
                NotificationButtonEnabled = _appointmentNotifications?.Any() ?? false;
            });
        }

        public override async Task OnAppearing()
        {
            // When either model level is null, every property keeps its previous value.
            if(Model?.Model != null)
            {
                Title = Model.DisplayTitle;
                Category = Model.CategoryDescription;
                // Only the date part is kept; start and end times come as preformatted strings
                // from the wrapper.
                AppointmentDate = Model.Model.StartDateTime.Date;
                StartTimeString = Model.StartTimeString;
                EndTimeString = Model.EndTimeString;
                Format = Model.FormatDescription;
                Location = Model.Model.Location;
                // A null coordinate stays null, which keeps HasMapCoordinates false. Otherwise the
                // value is cast to double.
                Latitude = Model.Model.Latitude == null ? (double?)null : (double)Model.Model.Latitude.Value;
                Longtitude = Model.Model.Longtitude == null ? (double?)null : (double)Model.Model.Longtitude.Value;
                Contact = Model.Model.ContactName;
                // The raw contact phone is passed through the Utilities phone-link conversion
                // before display.
                PhoneContact = Utilities.ConvertHtmlToPhoneNumberLinks(Model.Model.ContactPhone);
                NotificationDate = Model.DisplayNotificationDate;
                AppointmentResult = Model.Model.Result;
            }
        }
    }
}
