/*
 * Wraps an Appointment model for display. Computed properties turn its start time, duration,
 * category, notes and notification date into strings, an icon glyph and visibility flags. The
 * description properties are filled in ModelUpdated, which looks up the model's category,
 * notification method, format, reason and type codes through _adwService, one awaited call after
 * another. ModelUpdated then raises change notifications for every computed property that reads
 * the model or those descriptions. Deleting is not done here: the command only broadcasts the
 * model through MessagingCenter.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Appointments
{
    public class AppointmentVM : BaseViewModel<Appointment>
    {
        #region Properties
        public ICommand DeleteAppointmentCommand
        {
            // The sender is a string and the argument an Appointment. Only subscribers registered
            // with those same types and the message name "AppointmentList.OnDeleteAppointment"
            // receive it.
            get { return new Command(() => { Xamarin.Forms.MessagingCenter.Send("GenericStringSource", "AppointmentList.OnDeleteAppointment", Model); }); }
        }

        public string StartTimeString => Model?.StartDateTime.ToString("h:mm tt") ?? string.Empty;

        public string EndDateTimeString => EndDateTime.ToString("dMMMyyyy H:mm:ss");

        /// <summary>
        /// Built from the date of StartDateTime plus EndTime, so an end past midnight rolls into
        /// the next day. A 23:30 start lasting 60 minutes gives a TimeSpan of one day and 30
        /// minutes, which is 00:30 the following day. With no model, the current time from
        /// DateTimeHelper is used.
        /// </summary>
        public DateTime EndDateTime => Model?.StartDateTime.Date.Add(EndTime) ?? DateTimeHelper.CurrentDateTime;

        /// <summary>
        /// StartTime plus Duration taken as minutes: 9:30 with a Duration of 45 gives 10:15. A null
        /// model gives a zero TimeSpan.
        /// </summary>
        public TimeSpan EndTime => Model?.StartTime.Add(new TimeSpan(0, Model?.Duration ?? 0, 0)) ?? new TimeSpan();

        public string EndTimeString => EndDateTime.ToString("h:mm tt");

        /// <summary>
        /// True only for "PERS" appointments that are not recurring. With a null model the first
        /// test is false, so Model.IsRecurring is never read.
        /// </summary>
        public bool DeleteButtonVisible => Model?.Category == "PERS" && !Model.IsRecurring;

        public string DisplayDescription
        {
            get
            {
                // When no format code is set, the raw notes are shown. Otherwise the looked-up
                // format description is shown, and it stays null until ModelUpdated fills it.
                if (string.IsNullOrEmpty(Model?.Format))
                    return Model?.Notes;

                return FormatDescription;
            }
        }

        public string AppointmentTypeIcon
        {
            get
            {
                // Unknown or null categories fall through to the default glyph.
                switch(Model?.Category)
                {
                    case "ACTA":
                        return "\uF19D";
                    case "PERS":
                        return "\uF007";
                    case "PROV":
                        return "\uF0B1";
                    case "DHSA":
                        return "\uF19C";
                    default:
                        return "\uF073";
                }
            }
        }
        
        public string DisplayTitle
        {
            get
            {
                if (Model != null)
                {
                    // A title equal to one of the raw codes is swapped for its looked-up
                    // description. Type is tested first, so when Title and Type are both null,
                    // TypeDescription is returned.
                    if (Model.Title == Model.Type)
                        return TypeDescription;
                    if (Model.Title == Model.Reason)
                        return ReasonDescription;
                    if (Model.Title == Model.Category)
                        return CategoryDescription;
                }

                // When Model is null this returns null.
                return Model?.Title;
            }
        }

        public string DisplayNotificationDate
        {
            get
            {
                var dateStringValue = Model?.NotificationDateString ?? string.Empty;
                // First tries the exact pattern of day, abbreviated month, four-digit year and
                // 24-hour time, the same pattern EndDateTimeString writes. If that fails, a
                // culture-based TryParse is tried, and when both fail dd stays at
                // default(DateTime).
                if (!DateTime.TryParseExact(dateStringValue, "dMMMyyyy H:mm:ss", null, System.Globalization.DateTimeStyles.None, out var dd))
                {
                        DateTime.TryParse(dateStringValue, out dd);
                }

                // Any value DateTimeHelper.IsNullOrEmpty treats as empty is shown as an empty
                // string instead of a formatted date.
                if (DateTimeHelper.IsNullOrEmpty(dd))
                    return string.Empty;

                return dd.ToString("d MMMM yyyy");
            }
        }

        public long DeviceEventIdAsLong
        {
            get
            {
                // A null or non-numeric DeviceEventId leaves v at 0.
                long.TryParse(Model?.DeviceEventId, out var v);
                return v;
            }
        }

        string _categoryDescription;
        public string CategoryDescription
        {
            get { return _categoryDescription;}
            set { SetProperty(ref _categoryDescription, value); }
        }

        string _notificationMethodUri;
        public string NotificationMethodUri
        {
            get { return _notificationMethodUri;}
            set { SetProperty(ref _notificationMethodUri, value); }
        }

        string _formatDescription;
        public string FormatDescription
        {
            get { return _formatDescription;}
            set { SetProperty(ref _formatDescription, value); }
        }

        string _reasonDescription;
        public string ReasonDescription
        {
            get { return _reasonDescription;}
            set { SetProperty(ref _reasonDescription, value); }
        }

        string _typeHelpUri;
        public string TypeHelpUri
        {
            get { return _typeHelpUri;}
            set { SetProperty(ref _typeHelpUri, value); }
        }

        string _typeDescription;
        public string TypeDescription
        {
            get { return _typeDescription;}
            set { SetProperty(ref _typeDescription, value); }
        }
        #endregion

        public AppointmentVM()
        {
            // Sample text is generated only for the designer previewer; at runtime the description
            // fields stay null until ModelUpdated sets them.
            if (!DesignMode.IsDesignModeEnabled)
                return;

            CategoryDescription = Utilities.GenerateWords();
            CategoryDescription = Utilities.GenerateWords();
            NotificationMethodUri = Utilities.GenerateWords();
            FormatDescription = Utilities.GenerateWords();
            ReasonDescription = Utilities.GenerateWords();
            TypeHelpUri = Utilities.GenerateWords();
            TypeDescription = Utilities.GenerateWords();
        }

        protected override async Task ModelUpdated()
        {
            // Each lookup is skipped for an empty code, so that description keeps its earlier
            // value rather than being cleared.
            if (Model != null)
            {
                if (!string.IsNullOrEmpty(Model.Category))
                    CategoryDescription = await _adwService.GetAdwDescription("AGT", Model.Category);
                if (!string.IsNullOrEmpty(Model.NotificationMethod))
                    NotificationMethodUri = await _adwService.GetAdwDescription("JTT", Model.NotificationMethod);
                if (!string.IsNullOrEmpty(Model.Format))
                    FormatDescription = await _adwService.GetAdwDescription("FTS", Model.Format);
                if (!string.IsNullOrEmpty(Model.Reason))
                    ReasonDescription = await _adwService.GetAdwDescription("RPA", Model.Reason);
                // NotificationMethodUri and TypeHelpUri both come from the "JTT" table, keyed by
                // different model fields. Without a type code, TypeDescription falls back to the
                // category description fetched above, which is why the category lookup must run
                // first.
                if (!string.IsNullOrEmpty(Model.Type))
                {
                    TypeHelpUri = await _adwService.GetAdwDescription("JTT", Model.Type);
                    TypeDescription = await _adwService.GetAdwDescription("TYS", Model.Type);
                }
                else
                    TypeDescription = CategoryDescription;

                // These properties are computed from Model and the description fields and have no
                // setters, so they must be re-announced by name after the lookups for bindings to
                // refresh.
                OnPropertyChanged(nameof(DisplayTitle));
                OnPropertyChanged(nameof(AppointmentTypeIcon));
                OnPropertyChanged(nameof(DisplayDescription));
                OnPropertyChanged(nameof(DeleteButtonVisible));
                OnPropertyChanged(nameof(EndTimeString));
                OnPropertyChanged(nameof(EndTime));
                OnPropertyChanged(nameof(EndDateTime));
                OnPropertyChanged(nameof(EndDateTimeString));
                OnPropertyChanged(nameof(StartTimeString));
            }
        }
    }
}
