/*
 * A list-row view model that fills its image, date and summary text from the participation history
 * service's detail view model for the bound model. In the designer, the constructor fills the same
 * three properties with random sample values. At run time they stay null until Init runs with a
 * non-null Model. Each setter goes through SetProperty, so bound views see every change.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Constants = Employment.Mobile.SystemPortable.Constants;
using System;
using Employment.Mobile.Base.Portable;
using Newtonsoft.Json;
using Employment.Mobile.SystemPortable.Extensions;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ParticipationHistory
{
    /// <summary>
    /// One row in the history list; its text comes from the same service view model as the detail
    /// screen.
    /// </summary>
    public class ParticipationHistoryItemVM : BaseViewModel<ParticipationHistoryItem>
    {
        // backing values
        private string _imageSource;
        private string _eventDate;
        private string _summary;

        /// <summary>
        /// The service is resolved from ServiceFactory on each access rather than held in a field.
        /// </summary>
        private IParticipationHistoryService _participationHistoryService => ServiceFactory.Resolve<IParticipationHistoryService>();

        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public string EventDate
        {
            get => _eventDate;
            set => SetProperty(ref _eventDate, value);
        }

        public string Summary
        {
            get => _summary;
            set => SetProperty(ref _summary, value);
        }

        public ParticipationHistoryItemVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                this.ImageSource = Utilities.RandomResourceImage();
                // Designer-only date set within the last 500 days.
                var eventDate = DateTimeHelper.CurrentDate.AddDays(
                    -Constants.Random.Next(1, 500));
                // Passes the earlier date and today to Utilities.RandomDateTime, whose result
                // replaces the computed date.
                eventDate = Utilities.RandomDateTime(eventDate, DateTimeHelper.CurrentDate);
                this.EventDate = eventDate.ToString("dd MMM yyyy") ?? "";
                this.Summary = Utilities.GenerateSentences(1, " ");
            }
        }

        public override async Task Init()
        {
            // With a null Model, Init returns without touching any property. It awaits nothing, so
            // it completes synchronously.
            if (Model != null)
            {
                var viewModel = _participationHistoryService.GetParticipationDetailsViewModel(Model);
                // Image and date are copied as given, so blank values from the service overwrite
                // earlier ones, unlike the guarded summary below.
                this.ImageSource = viewModel.ImageEmbeddedResource;
                this.EventDate = viewModel.EventDate;
                // The summary prefers the summary details and falls back to the expiry text. If
                // both are blank it keeps its earlier value.
                if (!string.IsNullOrWhiteSpace(viewModel.SummaryDetails))
                {
                    this.Summary = viewModel.SummaryDetails;
                }
                else if (!string.IsNullOrWhiteSpace(viewModel.EventExpiresDate))
                {
                    this.Summary = viewModel.EventExpiresDate;
                }
            }
        }
    }
}
