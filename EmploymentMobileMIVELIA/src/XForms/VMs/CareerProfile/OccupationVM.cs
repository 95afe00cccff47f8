/*
 * Shows and picks one occupation for the career profile. It wraps an Occupation model and an
 * OccupationSelectorVM through which the user chooses a replacement. Init must run first: it sets
 * up the selector, hands it the controller's selector and turns on edit mode when the model has no
 * code. Saving sends the selector's choice to the controller, with the same add, delete and View
 * rules as LocationVM.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.Occupations;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Serilog;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
    public class OccupationVM : CareerProfileItemVM
    {
        public string OccupationDescription => Occupation?.Description ?? "";
        /// <summary>
        /// Industry Description to suite the UI design better/display text to users
        /// </summary>
        public string IndustryDescription => Occupation?.RelatedIndustryDescription ?? "";

        public OccupationSelectorVM OccupationSelector { get; set; } = new OccupationSelectorVM();

        /// <summary>
        /// The value to be saved comes from the selector, not from Occupation.
        /// </summary>
        public OccupationSearchResult SelectedOccupation => OccupationSelector?.SelectedOccupation;

        private Occupation _occupation;
        public Occupation Occupation
        {
            get => _occupation;
            set
            {
                if (SetProperty(ref _occupation, value))
                {
                    // Both display texts derive from Occupation, so they are refreshed whenever it
                    // is replaced.
                    OnPropertyChanged(nameof(OccupationDescription));
                    OnPropertyChanged(nameof(IndustryDescription));
                }
            }
        }

        private string _occupationCode;

        public OccupationVM()
        {
            // The parameterless constructor is the add case; design mode starts it in edit mode.
            _canEdit = false;

            if (DesignMode.IsDesignModeEnabled)
                IsEditing = true;
        }


        public OccupationVM(Occupation occupation)
        {
            Occupation = occupation;
        }

        public override async Task Init()
        {
            // The selector page is added and initialised before its inner selector is assigned
            // from the controller.
            await AddAndInitVMPage(OccupationSelector, false);
            OccupationSelector.OccupationSelector = this._careerProfileController.GetOccupationSelector();

            // A model with no code means a new occupation, which opens in edit mode.
            IsEditing = _isAdding = string.IsNullOrEmpty(Occupation?.Code);

            await LoadChanges();
        }

        protected override async Task LoadChanges()
        {
            if (string.IsNullOrEmpty(Occupation?.Code))
                return;

            await base.LoadChanges();
        }

        protected override bool IsChanged()
        {
            // Compares the stored code with the selector's choice; no choice against a stored code
            // counts as changed.
            return (Occupation?.Code != SelectedOccupation?.Code);
        }

        protected override async Task<bool> SaveChanges()
        {
            // An unchanged existing occupation ends edit mode without calling the controller.
            if (!IsChanged() && !_isAdding)
                return true;

            if (await _careerProfileController.ValidateOccupation(SelectedOccupation))
            {
                await _careerProfileController.UpdateOccupation(SelectedOccupation);

                // Sent before base.SaveChanges clears _isAdding.
                if (_isAdding)
                    MessagingCenter.Send(this, "CareerProfile.OnAdd." + nameof(OccupationVM));

                return await base.SaveChanges();
            }

            return false;
        }

        internal override async Task<bool> Delete()
        {
            // The last remaining occupation cannot be deleted; a null list falls through to the
            // confirmation.
            if ((await _careerProfileController.GetOccupations())?.Count == 1)
            {
                _messageService.DisplayAlertMessageDialog("Error", "You are required to have at least one occupation", false);
                return false;
            }

            if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to delete this occupation record?", "Yes", "No", false))
            {
                await _careerProfileController.DeleteOccupation(Occupation?.Code);
                MessagingCenter.Send(this, "CareerProfile.OnDelete." + nameof(OccupationVM));
                return true;
            }
            return false;
        }

        internal override void View()
        {
            Log.Verbose("OccupationVM.View");

            // Only a new occupation opens its screen.
            if (_isAdding)
                _navigateToScreen.OpenScreen(this);
        }
    }
}
