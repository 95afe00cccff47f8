/*
 * Shows a dialog date picker whose range and starting date come from optional caller arguments,
 * and passes the picked date to a callback. NewInstance fills in any missing dates and moves the
 * minimum earlier when it would fall after the maximum or the default. It also works out the
 * device's current UTC offset and stores everything both in fields and in the fragment's argument
 * bundle. OnCreate reads the bundle back, OnCreateDialog applies the values to the Android dialog,
 * and OnDateSet turns the chosen year, month and day into a DateTime for the callback.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Employment.Mobile.SystemPortable.Helpers;
using Java.Util;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI.CustomView
{
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Evaluates to "X:DATEPICKERFRAGMENT" and is the tag Show uses with the fragment manager.
        /// </summary>
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        private Action<DateTime> _dateSelectedHandler = delegate { };

        private DateTime _defaultDate;

        private DateTime _minimumDate;

        private DateTime _maximumDate;

        private int _timeZoneOffset;

        private Activity _activity;

        /// <summary>
        /// Missing dates default to now for the default and maximum, and to 28 days before now for
        /// the minimum. Suppose a maximum at day 100 is given and the default minimum falls after
        /// it: the minimum becomes day 72. The check against the default date runs last, so it can
        /// move the minimum earlier again.
        /// </summary>
        public static DatePickerFragment NewInstance(Activity activity, Action<DateTime> onDateSelected, DateTime? defaultDate = null, DateTime? minimumDate = null, DateTime? maximumDate = null, bool useTimeZoneOffset = true)
        {
            if (DateTimeHelper.IsNullOrEmpty(defaultDate))
            {
                defaultDate = DateTimeHelper.CurrentDateTime;
            }

            if (DateTimeHelper.IsNullOrEmpty(minimumDate))
            {
                minimumDate = DateTimeHelper.CurrentDateTime.AddDays(-28);
            }

            if (DateTimeHelper.IsNullOrEmpty(maximumDate))
            {
                maximumDate = DateTimeHelper.CurrentDateTime;
            }
            else if (minimumDate > maximumDate)
            {
                minimumDate = maximumDate.Value.AddDays(-28);
            }

            if (minimumDate > defaultDate)
            {
                minimumDate = defaultDate.Value.AddDays(-28);
            }

            // The offset is the zone's raw offset in milliseconds, plus its DST savings only if
            // daylight time is in effect now. A +10:00 zone in daylight time with one hour of
            // savings gives 39,600,000. The offset is 0 when useTimeZoneOffset is false.
            var isDaylightTime = (Java.Util.TimeZone.Default.InDaylightTime(new Java.Util.Date()));

            var timeZoneOffset = useTimeZoneOffset ? Java.Util.TimeZone.Default.RawOffset + (isDaylightTime ? Java.Util.TimeZone.Default.DSTSavings : 0) : 0;

            var frag = new DatePickerFragment
            {
                _activity = activity,
                _dateSelectedHandler = onDateSelected,
                _defaultDate = defaultDate.Value,
                _minimumDate = minimumDate.Value,
                _maximumDate = maximumDate.Value,
                _timeZoneOffset = timeZoneOffset
            };

            // DateTime.ToBinary keeps the DateTime Kind, so FromBinary in OnCreate rebuilds the
            // same values when Android recreates the fragment from its arguments.
            var args = new Bundle();
            args.PutLong(ArgDefaultDate, defaultDate.Value.ToBinary());
            args.PutLong(ArgMinimumDate, minimumDate.Value.ToBinary());
            args.PutLong(ArgMaximumDate, maximumDate.Value.ToBinary());
            args.PutInt(ArgTimeZoneOffset, timeZoneOffset);
            frag.Arguments = args;

            return frag;
        }

        private const string ArgDefaultDate = "defaultDate";
        private const string ArgMinimumDate = "minimumDate";
        private const string ArgMaximumDate = "maximumDate";
        private const string ArgTimeZoneOffset = "timeZoneOffset";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Only the three dates and the offset are read back here; the callback and activity
            // fields come from NewInstance.
            if (Arguments != null)
            {
                _defaultDate = DateTime.FromBinary(Arguments.GetLong(ArgDefaultDate));
                _minimumDate = DateTime.FromBinary(Arguments.GetLong(ArgMinimumDate));
                _maximumDate = DateTime.FromBinary(Arguments.GetLong(ArgMaximumDate));
                _timeZoneOffset = Arguments.GetInt(ArgTimeZoneOffset);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var mCurrentDate = DateTimeHelper.CurrentDateTime;
            // DatePickerDialog takes a zero-based month, hence Month - 1. The initializer then
            // sets the picker's bounds and date, each from the helper's millisecond value minus
            // the stored offset.
            var datePickerDialog = new DatePickerDialog(Activity, this, mCurrentDate.Year, mCurrentDate.Month - 1, mCurrentDate.Day)
            {
                DatePicker =
                {
                    MinDate = DateTimeHelper.ToUnixTimeInMs(_minimumDate, 0) - _timeZoneOffset,
                    MaxDate = DateTimeHelper.ToUnixTimeInMs(_maximumDate, 0) - _timeZoneOffset,
                    DateTime = DateTimeHelper.FromUnixTimeInMs(DateTimeHelper.ToUnixTimeInMs(_defaultDate, 0) - _timeZoneOffset)
                }
            };

            datePickerDialog.SetCancelable(true);

            return datePickerDialog;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Android reports monthOfYear zero-based, so 0 becomes January. The result has no time
            // part and an unspecified Kind.
            var selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);

            Log.Verbose($"{nameof(DatePickerFragment)}.{nameof(OnDateSet)}: Selected Date:{selectedDate}");

            // Invoke user callback
            _dateSelectedHandler(selectedDate);
        }

        /// <summary>
        /// Needs the activity stored by NewInstance to reach its fragment manager.
        /// </summary>
        public void Show()
        {
            Show(_activity.FragmentManager, TAG);
        }
    }
}
