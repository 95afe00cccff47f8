/*
 * Shows a time picker dialog whose minute wheel moves in fixed steps, and reports the chosen time
 * on today's date through a callback. NewInstance stores the callback, an optional starting time
 * and the step size. OnCreateDialog then opens a TimePickerDialogIntervals at that starting time,
 * or at the current clock time if none was given. That dialog divides minutes by the step on the
 * way in and multiplies them on the way out. OnTimeSet then builds the DateTime and passes it to
 * the handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text.Format;
using Android.Widget;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI.CustomView
{
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "MyTimePickerFragment";

        /// <summary>
        /// When null, the dialog opens at the current clock time; otherwise it opens at this time
        /// of day on today's date.
        /// </summary>
        protected TimeSpan? InitialTime;

        /// <summary>
        /// Minutes per wheel step; it must be positive, since minutes are divided by it and it is
        /// the loop step.
        /// </summary>
        protected int MinuteInterval;

        /// <summary>
        /// Defaults to a no-op delegate for instances not built through NewInstance.
        /// </summary>
        private Action<DateTime> timeSelectedHandler = delegate { };

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected, TimeSpan? initialTime = null, int minuteInterval = 15)
        {
            var frag = new TimePickerFragment
            {
                InitialTime = initialTime,
                timeSelectedHandler = onTimeSelected,
                MinuteInterval = minuteInterval
            };

            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var currentTime = GetCurrentTime();

            var is24HourFormat = DateFormat.Is24HourFormat(Activity);

            var timeDialog = new TimePickerDialogIntervals(Activity, this, currentTime.Hour, currentTime.Minute, is24HourFormat, MinuteInterval);

            return timeDialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            var currentTime = GetCurrentTime();

            // The date comes from GetCurrentTime, so the result falls on today and seconds are
            // zero.
            var selectedTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, hourOfDay, minute, 0);

            Log.Debug($"TimePickerFragment.OnTimeSet: {selectedTime.ToLongTimeString()}");

            timeSelectedHandler(selectedTime);
        }

        private DateTime GetCurrentTime()
        {
            if (!InitialTime.HasValue)
            {
                return DateTimeHelper.CurrentDateTime;
            }

            // Example: an InitialTime of 09:30 yields today at 09:30:00.
            return DateTimeHelper.CurrentDateTime.Date.Add(InitialTime.Value);
        }
    }

    public class TimePickerDialogIntervals : TimePickerDialog
    {
        public int TimePickerInterval = 1;

        /// <summary>
        /// The minute wheel holds step indexes. With Interval 15, minute 37 opens as index 37/15 =
        /// 2 (shown as 30), and a selected index 2 is reported as 2*15 = 30.
        /// </summary>
        public TimePickerDialogIntervals(Context context, IOnTimeSetListener callBack, int hourOfDay, int minute, bool is24HourView, int Interval = 1) : base(context, (sender, e) => { callBack.OnTimeSet((TimePicker)sender, e.HourOfDay, e.Minute * Interval); }, hourOfDay, minute / Interval, is24HourView)
        {
            TimePickerInterval = Interval;
        }

        protected TimePickerDialogIntervals(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void SetView(Android.Views.View view)
        {
            // Relabels the minute wheel before the base class takes the view.
            SetupMinutePicker(view);

            base.SetView(view);
        }

        private void SetupMinutePicker(Android.Views.View view)
        {
            var minuteNumberPicker = FindMinuteNumberPicker(view as Android.Views.ViewGroup);

            if (minuteNumberPicker != null)
            {
                var displayedValues = new System.Collections.Generic.List<string>();

                // Interval 15 gives 00, 15, 30, 45, so the wheel runs from 0 to 3.
                for (var i = 0; i < 60; i += TimePickerInterval)
                {
                    displayedValues.Add(i.ToString("D2"));
                }

                minuteNumberPicker.MinValue = 0;
                minuteNumberPicker.MaxValue = displayedValues.Count - 1;
                minuteNumberPicker.SetDisplayedValues(displayedValues.ToArray());
            }
        }

        private NumberPicker FindMinuteNumberPicker(Android.Views.ViewGroup viewGroup)
        {
            for (var i = 0; i < viewGroup.ChildCount; i++)
            {
                var child = viewGroup.GetChildAt(i);

                // A NumberPicker whose MaxValue is 59 is taken as the minute wheel. The search is
                // depth-first, stops at the first match, and returns null when nothing matches.
                if (child is NumberPicker picker && picker.MaxValue == 59)
                {
                    return picker;
                }

                if (child is Android.Views.ViewGroup childViewGroup)
                {
                    var result = FindMinuteNumberPicker(childViewGroup);

                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }
    }
}
