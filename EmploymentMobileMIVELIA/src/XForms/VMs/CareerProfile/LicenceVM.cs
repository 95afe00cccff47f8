/*
 * Edits one licence entry of a career profile: the user picks a state and a licence type from code
 * lists, then a licence from the codes related to that type. Saving writes the selected codes back
 * through the career profile controller. Init must run first. It loads the state and licence-type
 * lists once into static fields shared by every instance, then LoadChanges maps the wrapped
 * Licence's stored codes onto the pickers. Choosing a licence type clears the chosen licence and
 * reloads the related licence list synchronously, and adds and deletes are announced through
 * MessagingCenter.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
	public class LicenceVM : CareerProfileItemVM
	{
		private AdwCode _selectedLicenceType;

		private AdwCode _selectedLicence;

		private AdwCode _selectedState;

		/// <summary>
		/// Static, so the list fetched by the first initialised instance is reused by every later
		/// one; the same holds for _licenceTypes.
		/// </summary>
		private static List<AdwCode> _states;

		private static List<AdwCode> _licenceTypes;

		private ObservableCollection<AdwCode> _licences;

		public string Title => SelectedLicence?.Description ?? string.Empty;

		public string Type => SelectedLicenceType?.Description ?? string.Empty;

		public string State => SelectedState?.Code ?? string.Empty;

		/// <summary>
		/// State shows a Code while Type shows a Description, so state code "AB" with type "Type1"
		/// reads "AB - Type1", and with nothing picked it reads " - ".
		/// </summary>
		public string StateAndType => State + " - " + Type;

		public bool IsLicenceTypeSelected => SelectedLicenceType != null;

		private Licence Licence { get; set; }

		public AdwCode SelectedLicenceType
		{
			get
			{
				return _selectedLicenceType;
			}
			set
			{
				if (SetProperty(ref _selectedLicenceType, value, "SelectedLicenceType"))
				{
					OnPropertyChanged("Type");
					OnPropertyChanged("StateAndType");
					// Cleared before the list is reloaded so a licence of the previous type does
					// not stay selected; a licence therefore has to be chosen after its type.
					SelectedLicence = null;
					RefreshLicenceCodesForType();
					OnPropertyChanged("Licences");
					OnPropertyChanged("IsLicenceTypeSelected");
				}
			}
		}

		public AdwCode SelectedLicence
		{
			get
			{
				return _selectedLicence;
			}
			set
			{
				if (SetProperty(ref _selectedLicence, value, "SelectedLicence"))
				{
					OnPropertyChanged("Title");
				}
			}
		}

		public AdwCode SelectedState
		{
			get
			{
				return _selectedState;
			}
			set
			{
				if (SetProperty(ref _selectedState, value, "SelectedState"))
				{
					OnPropertyChanged("State");
					OnPropertyChanged("StateAndType");
				}
			}
		}

		public List<AdwCode> States
		{
			get
			{
				return _states;
			}
			set
			{
				SetProperty(ref _states, value, "States");
			}
		}

		public List<AdwCode> LicenceTypes
		{
			get
			{
				return _licenceTypes;
			}
			set
			{
				SetProperty(ref _licenceTypes, value, "LicenceTypes");
			}
		}

		public ObservableCollection<AdwCode> Licences
		{
			get
			{
				return _licences;
			}
			set
			{
				SetProperty(ref _licences, value, "Licences");
			}
		}

		public LicenceVM()
		{
		}

		public LicenceVM(Licence licence)
		{
			Licence = licence;
		}

		public override async Task Init()
		{
			if (_states == null)
			{
				// A blank AdwCode goes ahead of the codes sorted by description, so the picker's
				// first entry is empty.
				List<AdwCode> stateCodes = new[] { new AdwCode() }.Concat((await _adwService.GetAdwCodes("STT")).OrderBy(a => a.Description)).ToList();
				States = new List<AdwCode>(stateCodes);
			}
			if (_licenceTypes == null)
			{
				List<AdwCode> licenceTypeCodes = new[] { new AdwCode() }.Concat((await _adwService.GetAdwCodes("LIT")).OrderBy(a => a.Description)).ToList();
				LicenceTypes = new List<AdwCode>(licenceTypeCodes);
			}
			// No stored state code, including no Licence at all, puts the item in adding mode and
			// opens it for editing.
			IsEditing = _isAdding = string.IsNullOrEmpty(Licence?.StateCode);
			await LoadChanges();
		}

		private async Task PopulateLicenceTypeAndLicence()
		{
			if (string.IsNullOrEmpty(Licence.LicenceCode))
			{
				return;
			}
			List<AdwCode> licenceTypes = await _adwService.GetRelatedCodes("LITY", Licence.LicenceCode, false, true, false);
			if (licenceTypes == null || licenceTypes.Count <= 0)
			{
				return;
			}
			AdwCode licenceType = licenceTypes.FirstOrDefault();
			// Setting the type refills Licences through its setter, so the licence is looked up
			// only after this line, matching Code with case ignored.
			SelectedLicenceType = LicenceTypes.Where((AdwCode e) => e.Code == licenceType?.Code).FirstOrDefault();
			if (Licences == null || Licences.Count <= 0)
			{
				return;
			}
			AdwCode licence = Licences.Where((AdwCode i) => i.Code.Equals(Licence.LicenceCode, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
			SelectedLicence = licence;
		}

		private void RefreshLicenceCodesForType()
		{
			// Blocks on the async lookup because it runs inside the SelectedLicenceType setter.
			List<AdwCode> licences = AsyncHelpers.RunSync(() => _adwService.GetRelatedCodes("LITY", SelectedLicenceType?.Code, true, true, true));
			Licences = new ObservableCollection<AdwCode>(licences);
		}

		private AdwCode GetStateFromStateCode()
		{
			if (!string.IsNullOrEmpty(Licence.StateCode))
			{
				return States?.Where((AdwCode i) => Licence.StateCode.Equals(i.Code, StringComparison.OrdinalIgnoreCase))?.FirstOrDefault();
			}
			return null;
		}

		protected override async Task LoadChanges()
		{
			if (Licence != null)
			{
				await base.LoadChanges();
				SelectedState = GetStateFromStateCode();
				await PopulateLicenceTypeAndLicence();
			}
		}

		/// <summary>
		/// A change is either code differing from the stored one; two nulls count as equal.
		/// </summary>
		protected override bool IsChanged()
		{
			if (!(Licence?.LicenceCode != SelectedLicence?.Code))
			{
				return Licence?.StateCode != SelectedState?.Code;
			}
			return true;
		}

		protected override async Task<bool> SaveChanges()
		{
			if (Licence == null || (!IsChanged() && !_isAdding))
			{
				return true;
			}
			// An existing record is deleted and replaced by a fresh Licence filled with the
			// selected codes, rather than edited in place.
			if (!_isAdding)
			{
				await _careerProfileController.DeleteLicense(Licence);
				Licence = new Licence();
			}
			Licence.LicenceCode = SelectedLicence?.Code;
			Licence.StateCode = SelectedState?.Code;
			if (_careerProfileController.ValidateLicence(Licence))
			{
				await _careerProfileController.UpdateLicense(Licence);
				_messageService.DisplayPopupMessage("Saved");
				if (_isAdding)
				{
					// The message key ends in the class name "LicenceVM", so subscribers must
					// build the same string.
					MessagingCenter.Send(this, "CareerProfile.OnAdd." + typeof(LicenceVM).Name);
				}
				return await base.SaveChanges();
			}
			return false;
		}

		internal override async Task<bool> Delete()
		{
			// Declining the dialog returns false and leaves the record untouched.
			if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to delete this licence record?", "Yes", "No"))
			{
				await _careerProfileController.DeleteLicense(Licence);
				MessagingCenter.Send(this, "CareerProfile.OnDelete." + typeof(LicenceVM).Name);
				return true;
			}
			return false;
		}
	}
}
