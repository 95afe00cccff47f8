using System;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Controls
{
    /// <summary>
    /// A DatePicker whose date can be empty: NullableDate (two-way) is null until a date is picked,
    /// and the picker then shows no text.
    /// </summary>
    public class NullableDatePicker : DatePicker
    {
        public static readonly BindableProperty NullableDateProperty =
            BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(NullableDatePicker), null,
                BindingMode.TwoWay, propertyChanged: OnNullableDateChanged);

        private string _format;

        public NullableDatePicker()
        {
            DateSelected += (sender, e) => NullableDate = e.NewDate;
            ShowNullableDate();
        }

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set => SetValue(NullableDateProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Keeps the format the page sets, so it can be put back once a date is chosen; while
            // there is no date the picker keeps showing no text.
            if (propertyName == FormatProperty.PropertyName && Format != " ")
            {
                _format = Format;
                if (!NullableDate.HasValue)
                {
                    Format = " ";
                }
            }
        }

        private static void OnNullableDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((NullableDatePicker)bindable).ShowNullableDate();
        }

        private void ShowNullableDate()
        {
            if (NullableDate.HasValue)
            {
                Format = _format ?? "d";
                Date = NullableDate.Value;
            }
            else
            {
                Format = " ";
            }
        }
    }
}
