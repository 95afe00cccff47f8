/*
 * Wraps an Android DatePicker in an AlertDialog that is built once in the constructor, and reports
 * the picked date through the DateChanged event. The title shows today's date, not the preset
 * date. DefaultDate, MinDate and MaxDate only configure the picker and can be set at any time
 * before Show. MinDate and MaxDate are shifted by the device's UTC offset, which is captured in
 * the constructor.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Employment.Mobile.SystemPortable.Helpers;
using Java.Util;

namespace Employment.Mobile.Base.AndroidUI
{        
    public class DatePickerEx
    {
        #region Global Variables

        private Context context;
        private AlertDialog datePickerDialog;
        private DatePicker datePickerView;
        private int timeZoneOffset;

        #endregion


        #region Constructors
        public DatePickerEx(Context context)
        {
            this.context = context;

            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetTitle(DateTimeHelper.CurrentDateTime.ToString("ddd, MMM dd, yyyy"));
            builder.SetCancelable(true);

            this.datePickerView = new DatePicker(context);

            // Remove detail view
            this.datePickerView.CalendarViewShown = false;
                        
            builder.SetView(datePickerView);
            // The button labelled "Set" raises DateChanged with the picker's year, zero-based
            // month and day, then closes the dialog; with no subscriber it only closes the dialog.
            builder.SetNegativeButton("Set", (sender, e) =>
            {
                if (DateChanged != null)
                {
                    var m = new DatePickerDialog.DateSetEventArgs(this.datePickerView.Year, this.datePickerView.Month, this.datePickerView.DayOfMonth);
                    this.DateChanged(sender, m);
                }

                (sender as IDialogInterface)?.Dismiss();
            });

            builder.SetPositiveButton("Cancel", (sender, e) =>
            {
                (sender as IDialogInterface)?.Dismiss();
            });

            this.datePickerDialog = builder.Create();

            var isDstInEffect = Java.Util.TimeZone.Default.InDaylightTime(new Date());

            // The offset, in milliseconds, is the raw zone offset plus the daylight saving amount
            // if daylight saving applies right now; for example, UTC+10 with daylight saving
            // active gives 36,000,000 + 3,600,000 = 39,600,000. It is read only once, so a later
            // switch into or out of daylight saving is not reflected.
            this.timeZoneOffset = Java.Util.TimeZone.Default.RawOffset + (isDstInEffect ? Java.Util.TimeZone.Default.DSTSavings : 0);
        }
        #endregion

        #region Events
        public event EventHandler<DatePickerDialog.DateSetEventArgs> DateChanged;
        #endregion

        #region Properties
        public DateTime DefaultDate
        {
            set
            {
                // The picker counts months from zero, hence Month - 1: 15 March becomes Init(year,
                // 2, 15). Passing null registers no change callback.
                this.datePickerView?.Init(value.Year, value.Month-1, value.Day, null);
            }
        }

        public DateTime MaxDate
        {
            set
            {
                if(this.datePickerView != null)
                {
                    // The picker takes a millisecond instant; the captured device offset is
                    // subtracted from the converted value before it is applied.
                    this.datePickerView.MaxDate = value.ToUnixTimeInMs() - timeZoneOffset;
                }
                
            }
        }

        public DateTime MinDate
        {
            set
            {
                if(this.datePickerView != null)
                {
                    this.datePickerView.MinDate = value.ToUnixTimeInMs() - timeZoneOffset;
                }
            }
        }
        #endregion

        #region Methods
        public void Show()
        {
            this.datePickerDialog.Show();
        }
        #endregion
    }
}
