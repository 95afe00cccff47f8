/*
 * Edits one education history entry. The base class switches between viewing and editing through
 * its action command, and this type fills the editable fields from an EducationHistory model,
 * compares them with it, and on save sends an edited copy through the career profile controller.
 * Init must run first: it loads the shared pick lists, turns on edit mode for a new entry and
 * copies the model into the fields. A successful save replaces the model with the one the
 * controller returns; failed validation of an existing entry restores the fields from a backup.
 * Adds and deletes are announced through MessagingCenter.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
    public class EducationHistoryVM : CareerProfileItemVM
    {
        private EducationHistory EducationHistory { get; set; }

        /// <summary>
        /// Static, so the list fetched by the first instance's Init is reused by every later
        /// instance, and Init skips the fetch once it is set.
        /// </summary>
        private static List<AdwCode> _qualificationTypes;
        /// <summary>
        /// List of Qualification Types available
        /// </summary>
        public List<AdwCode> QualificationTypes
        {
            get => _qualificationTypes;
            set => SetProperty(ref _qualificationTypes, value);
        }

        /// <summary>
        /// Static like the qualification types, so the year list is built once and shared by all
        /// instances.
        /// </summary>
        private static List<int> _qualificationYears;
        /// <summary>
        /// List of years
        /// </summary>
        public List<int> QualificationYears
        {
            get => _qualificationYears;
            set => SetProperty(ref _qualificationYears, value);
        }

        private AdwCode _selectedType;
        /// <summary>
        /// Selected Qualification Type
        /// </summary>
        public AdwCode SelectedType
        {
            get => _selectedType;
            set
            {
                // Type is derived from SelectedType, so bindings to it are refreshed only when the
                // selection actually changes.
                if (SetProperty(ref _selectedType, value))
                {
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        private string _institution;
        /// <summary>
        /// Institute that issued this education history entry
        /// </summary>
        public string Institution
        {
            get => _institution;
            set => SetProperty(ref _institution, value);
        }

        private string _achievements;
        /// <summary>
        /// Selected achievement for this education history entry
        /// </summary>
        public string Achievements
        {
            get => _achievements;
            set => SetProperty(ref _achievements, value);
        }

        private int _year;
        /// <summary>
        /// Selected year for this education history entry
        /// </summary>
        public int Year
        {
            get => _year;
            set => SetProperty(ref _year, value);
        }

        /// <summary>
        /// Clears the current title
        /// </summary>
        public ICommand ClearTitleCommand => new Command(ClearTitle);

        /// <summary>
        /// Clears the current institution
        /// </summary>
        public ICommand ClearInstitutionCommand => new Command(ClearInstitution);

        /// <summary>
        /// The title of the SelectedType for display. Returns blank if not set.
        /// </summary>
        public string Type => SelectedType?.Description ?? string.Empty;

        /// <summary>
        /// Constructor for adding an education history
        /// </summary>
        public EducationHistoryVM() {}

        /// <summary>
        /// Constructor for loading an education history
        /// </summary>
        /// <param name="educationHistory">The education history to load</param>
        public EducationHistoryVM(EducationHistory educationHistory)
        {
            // A null entry, or one with no qualification type code, is treated as new. The
            // parameterless constructor leaves the model null, so LoadChanges returns early and
            // SaveChanges reports success without sending anything.
            this.EducationHistory = educationHistory;
            this._isAdding = string.IsNullOrEmpty(EducationHistory?.EducationHistoryTypeCode);
        }

        public override async Task Init()
        {
            // Load qualification types
            if (_qualificationTypes == null)
            {
                var items = await _adwService.GetAdwCodes("QAL", true, true);

                QualificationTypes = new List<AdwCode>(items);
            }

            // Load years, from the current year back to 1971
            if (_qualificationYears == null)
            {
                List<int> items = new List<int>();

                // Counts down, so the current year comes first and the loop stops before 1970.
                for (int i = DateTimeHelper.CurrentDateTime.Year; i > 1970; i--)
                {
                    items.Add(i);
                }

                QualificationYears = new List<int>(items);
            }

            // A new entry opens straight in edit mode; an existing one stays read-only until the
            // action command is used.
            IsEditing = _isAdding;

            // Runs after the qualification types are loaded, because the selected type is looked
            // up in that list.
            await LoadChanges();
        }

        /// <summary>
        /// Looks up and returns the applicable adwcode for the education history qualification type
        /// </summary>
        /// <returns></returns>
        private AdwCode GetQualificationTypeByCode()
        {
            if (string.IsNullOrEmpty(EducationHistory?.EducationHistoryTypeCode))
                return null;

            // Matches codes case-insensitively. Returns null when the types are not loaded or no
            // code matches, which leaves the picker empty.
            return QualificationTypes?
                .Where(i => i.Code.Equals(EducationHistory.EducationHistoryTypeCode, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
        }

        protected override async Task LoadChanges()
        {
            if (EducationHistory == null)
                return;

            await base.LoadChanges();

            Achievements = EducationHistory.Achievements;
            Institution = EducationHistory.Institution;
            Year = EducationHistory.Year;
            Title = EducationHistory.Title;
            SelectedType = GetQualificationTypeByCode();
        }

        protected override bool IsChanged()
        {
            // Each editable field is compared with the model. The type is compared by code, so a
            // null selection against a null model code counts as unchanged.
            return (EducationHistory.Achievements != Achievements
                || EducationHistory.Institution != Institution
                || EducationHistory.EducationHistoryTypeCode != SelectedType?.Code
                || EducationHistory.Year != Year
                || EducationHistory.Title != Title);
        }

        protected override async Task<bool> SaveChanges()
        {
            // With no model, or with an existing entry left unedited, there is nothing to send.
            // The save still reports success so edit mode ends; a new entry is always sent.
            if (EducationHistory == null || (!IsChanged() && !_isAdding))
                return true;

            // Edits go onto a copy, so the model itself stays untouched until the controller
            // accepts them.
            EducationHistory educationHistoryCopy = _careerProfileController.CopyEducationHistory(EducationHistory);
            educationHistoryCopy.Achievements = Achievements;
            educationHistoryCopy.Institution = Institution;
            educationHistoryCopy.EducationHistoryTypeCode = SelectedType?.Code;
            educationHistoryCopy.Year = Year;
            educationHistoryCopy.Title = Title;
            // A new entry gets id -1 in place of the id copied from the model.
            if (_isAdding)
                educationHistoryCopy.EducationHistoryId = -1;
            // The backup is taken before validation so the fields can be restored if validation
            // fails.
            EducationHistory educationHistoryBackup = _careerProfileController.CopyEducationHistory(EducationHistory);

            if (await _careerProfileController.ValidateEducationHistory(educationHistoryCopy))
            {
                EducationHistory educationHistory = await _careerProfileController.UpdateEducationHistory(educationHistoryCopy);

                // The controller returns the stored entry, which becomes the new model. The fields
                // are reloaded from it, so a later IsChanged compares against what was saved.
                if (educationHistory != null)
                {
                    EducationHistory = educationHistory;

                    await LoadChanges();

                    _messageService.DisplayPopupMessage("Saved");
                    // This check must come before base.SaveChanges, which clears _isAdding and
                    // navigates back when adding.
                    if (_isAdding)
                        MessagingCenter.Send(this, "CareerProfile.OnAdd." + nameof(EducationHistoryVM));
                }

                if (educationHistory == null)
                    return false;

                // For a new entry the base goes back, clears _isAdding and returns true. For an
                // existing entry it returns true, so PerformAction leaves edit mode.
                return await base.SaveChanges();
            }
            else
            {
                // Only an existing entry is restored; a new entry keeps what the user typed so it
                // can be corrected. Returning false keeps edit mode on.
                if (!_isAdding)
                {
                    EducationHistory = educationHistoryBackup;
                    await LoadChanges();
                }
            }

            return false;
        }

        internal override async Task<bool> Delete()
        {
            // The record is deleted only after the user confirms, and the message lets listeners
            // refresh their lists.
            if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to delete this education history record?", "Yes", "No", false))
            {
                await _careerProfileController.DeleteEducationHistory(EducationHistory);
                MessagingCenter.Send(this, "CareerProfile.OnDelete." + nameof(EducationHistoryVM));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the current title
        /// </summary>
        internal void ClearTitle()
        {
            Log.Verbose("EducationHistoryVM.ClearTitle");

            Title = string.Empty;
        }

        /// <summary>
        /// Clears the current institution
        /// </summary>
        internal void ClearInstitution()
        {
            Log.Verbose("EducationHistoryVM.ClearInstitution");

            Institution = string.Empty;
        }
    }
}
