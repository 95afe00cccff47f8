/*
 * Shows the details of one participation history item. Whenever Model is set to a non-null value,
 * ModelUpdated asks the participation history service for a display view model and copies its
 * title, dates, details, addendum and image. The Details, Addendum and EventExpiresDate setters
 * raise their matching Has* flags, so those optional sections appear only with non-empty text. In
 * design mode the constructor fills random sample text instead.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ParticipationHistory
{
	public class ParticipationHistoryDetailsVM : BaseViewModel<ParticipationHistoryItem>
	{
		// Backing values
		private string _eventExpiresDate;
		private string _eventDate;
		private string _details;
		private string _addendum;
		private string _imageSource;

		private IParticipationHistoryService _participationHistoryService =>
			ServiceFactory.Resolve<IParticipationHistoryService>();

		public string EventExpiresDate
		{
			get => _eventExpiresDate;
			set
			{
				if (SetProperty(ref _eventExpiresDate, value))
				{
					OnPropertyChanged(nameof(HasEventExpiresDate));
				}
			}
		}

		public string EventDate
		{
			get => _eventDate;
			set => SetProperty(ref _eventDate, value);
		}

		public string Details
		{
			get => _details;
			set
			{
				if (SetProperty(ref _details, value))
				{
					OnPropertyChanged(nameof(HasDetails));
				}
			}
		}

		public string Addendum
		{
			get => _addendum;
			set
			{
				if (SetProperty(ref _addendum, value))
				{
					OnPropertyChanged(nameof(HasAddendum));
				}
			}
		}

		public string ImageSource
		{
			get => _imageSource;
			set => SetProperty(ref _imageSource, value);
		}

		/// <summary>
		/// Null and empty strings both count as absent for these three flags.
		/// </summary>
		public bool HasDetails => !string.IsNullOrEmpty(Details);

		public bool HasAddendum => !string.IsNullOrEmpty(Addendum);

		public bool HasEventExpiresDate => !string.IsNullOrEmpty(EventExpiresDate);

		public ParticipationHistoryDetailsVM()
		{
			// The sample values only run in the designer; at runtime the fields stay null until a
			// model arrives.
			if (DesignMode.IsDesignModeEnabled)
			{
				var eventTypes = new List<string> {"Demerit", "Payment Suspension", "Warning"};
				Title = Utilities.RandomEntryFromList(eventTypes);
				var eventDate = Utilities.RandomDateTime();
				EventDate = $"Date: {eventDate.ToString("dd MMM yyyy")}";
				EventExpiresDate = $"Expired: {Utilities.RandomDateTime().ToString("dd MMM yyyy")}";
				Details = $"Reason: {Utilities.RandomWords(5, 30)}";
				Addendum = Utilities.GenerateHtml();
				ImageSource = Utilities.RandomResourceImage();
			}
		}

		/// <summary>
		/// A null model leaves the previously shown values in place. Nothing is awaited here, so
		/// the work finishes synchronously.
		/// </summary>
		protected override async Task ModelUpdated()
		{
			if (Model != null)
			{
				// The service call returns the view model directly and is not awaited; its fields
				// are copied straight into the bound properties.
				var viewModel = _participationHistoryService.GetParticipationDetailsViewModel(Model);
				Title = viewModel.Title;
				EventDate = viewModel.EventDate;
				Details = viewModel.Details;
				Addendum = viewModel.Addendum;
				ImageSource = viewModel.ImageEmbeddedResource;
				EventExpiresDate = viewModel.EventExpiresDate;
			}
		}
	}
}
