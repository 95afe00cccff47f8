/*
 * Edits one work-history entry: employer, title, description, industry and a from/to date range
 * shown as a period. The constructor sets adding mode when the record has no industry code. Init
 * loads the industry list once into a static field shared across instances, then LoadChanges
 * copies the model into the bindable fields and finds the matching industry. SaveChanges writes
 * the fields into a copy, validates and stores it, reloads from the stored record and announces
 * new entries through MessagingCenter. Delete removes the record after confirmation.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile
{
    public class WorkHistoryVM : CareerProfileItemVM
    {
        private string _employerName;
        private string _description;
        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        private AdwCode _selectedIndustry;
        /// <summary>
        /// Static, so the industry codes fetched by the first initialised instance serve every
        /// later one.
        /// </summary>
        private static List<AdwCode> _industries;

        private WorkHistory WorkHistory { get; set; }

        public string EmployerName
        {
            get => _employerName; 
            set => SetProperty(ref _employerName, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public DateTime? DateFrom
        {
            get => _dateFrom;
            set
            {
                if (SetProperty(ref _dateFrom, value))
                {
                    OnPropertyChanged("Period");
                }
            }
        }

        public DateTime? DateTo
        {
            get => _dateTo; 
            set
            {
                if (SetProperty(ref _dateTo, value))
                {
                    OnPropertyChanged("Period");
                }
            }
        }

        public AdwCode SelectedIndustry
        {
            get => _selectedIndustry; 
            set => SetProperty(ref _selectedIndustry, value);
        }

        public List<AdwCode> Industries
        {
            get => _industries; 
            set => SetProperty(ref _industries, value);
        }

        /// <summary>
        /// Upper bound for the date pickers: the current date.
        /// </summary>
        public DateTime MaxDate => DateTimeHelper.CurrentDate;

        public ICommand ClearTitleCommand => new Command(ClearTitle);

        public ICommand ClearEmployerCommand => new Command(ClearEmployer);

        public ICommand ClearDateToCommand => new Command(ClearDateTo);

        public string Period => GetPeriod();

        public string Industry => SelectedIndustry?.Description ?? string.Empty;

        public WorkHistoryVM()
        {

        }

        public WorkHistoryVM(WorkHistory workHistory)
        {
            WorkHistory = workHistory;
            // Adding mode is decided here from a missing industry code, not from the text fields;
            // Init then opens new records for editing.
            _isAdding = string.IsNullOrEmpty(WorkHistory?.IndustryCode);
        }

        public override async Task Init()
        {
            if (_industries == null)
            {
                // Fetched only while the static list is still null.
                var industries = await _adwService.GetAdwCodes("OC1", true, true);
                Industries = new List<AdwCode>(industries);
            }
            IsEditing = _isAdding;
            await LoadChanges();
        }

        protected override async Task LoadChanges()
        {
            if (WorkHistory != null)
            {
                await base.LoadChanges();
                Description = WorkHistory.Description;
                // A missing start date is shown as the current date, so a stored record without
                // one compares as changed after loading.
                DateFrom = WorkHistory.DateFrom ?? DateTimeHelper.CurrentDate;
                DateTo = WorkHistory.DateTo;
                EmployerName = WorkHistory.EmployerName;
                Title = WorkHistory.Title;
                SelectedIndustry = GetIndustryByCode();
            }
        }

        protected override bool IsChanged()
        {
            // Any difference in the six fields counts as a change; dates compare as nullable
            // values, and a null industry on both sides counts as equal.
            if (!(WorkHistory.Description != Description)
                && !(WorkHistory.DateFrom != DateFrom)
                && !(WorkHistory.DateTo != DateTo)
                && !(WorkHistory.EmployerName != EmployerName)
                && !(WorkHistory.Title != Title))
            {
                return WorkHistory.IndustryCode != SelectedIndustry?.Code;
            }
            return true;
        }

        protected override async Task<bool> SaveChanges()
        {
            if (WorkHistory == null || (!IsChanged() && !_isAdding))
            {
                return true;
            }
            var workHistoryCopy = _careerProfileController.CopyWorkHistory(WorkHistory);
            workHistoryCopy.Description = Description;
            workHistoryCopy.DateFrom = DateFrom;
            workHistoryCopy.DateTo = DateTo;
            workHistoryCopy.EmployerName = EmployerName;
            workHistoryCopy.Title = Title;
            workHistoryCopy.IndustryCode = SelectedIndustry?.Code;
            if (_isAdding)
            {
                // A new entry is sent with WorkHistoryId -1.
                workHistoryCopy.WorkHistoryId = -1;
            }
            // Backup of the stored values, used to reset an existing record's fields when
            // validation fails.
            var workHistoryBackup = _careerProfileController.CopyWorkHistory(WorkHistory);
            if (await _careerProfileController.ValidateWorkHistory(workHistoryCopy))
            {
                WorkHistory workHistory = await _careerProfileController.UpdateWorkHistory(workHistoryCopy);
                if (workHistory != null)
                {
                    WorkHistory = workHistory;
                    await LoadChanges();
                    _messageService.DisplayPopupMessage("Saved");
                    if (_isAdding)
                    {
                        MessagingCenter.Send(this, "CareerProfile.OnAdd." + typeof(WorkHistoryVM).Name);
                    }
                }
                // Storing returned no record, so the save reports failure without running the base
                // save.
                if (workHistory == null)
                {
                    return false;
                }
                return await base.SaveChanges();
            }
            // After a failed validation an existing record's fields are reloaded from the backup,
            // dropping the user's edits; a new record keeps them.
            if (!_isAdding)
            {
                WorkHistory = workHistoryBackup;
                await LoadChanges();
            }
            return false;
        }

        internal void ClearDateTo()
        {
            DateTo = null;
        }

        internal void ClearEmployer()
        {
            EmployerName = string.Empty;
        }

        internal void ClearTitle()
        {
            Title = string.Empty;
        }

        /// <summary>
        /// Reads the backing fields and writes each date as full month name and four-digit year:
        /// "&lt;from&gt; to &lt;to&gt;", or "&lt;from&gt; to present" without an end date. Without
        /// a start date the period is empty even if an end date is set.
        /// </summary>
        private string GetPeriod()
        {
            string text = string.Empty;
            if (_dateFrom.HasValue && _dateTo.HasValue)
            {
                text = _dateFrom.Value.ToString("MMMM yyyy") + " to " + _dateTo.Value.ToString("MMMM yyyy");
            }
            else if (_dateFrom.HasValue && !_dateTo.HasValue)
            {
                text = _dateFrom.Value.ToString("MMMM yyyy") + " to present";
            }
            return text;
        }

        private AdwCode GetIndustryByCode()
        {
            if (string.IsNullOrEmpty(WorkHistory.IndustryCode))
            {
                return null;
            }
            // Matches the stored industry code with case ignored; returns null when the code is
            // empty, the list is not loaded or no code matches.
            return Industries?.Where((AdwCode i) => i.Code.Equals(WorkHistory.IndustryCode, StringComparison.OrdinalIgnoreCase))?.FirstOrDefault();
        }

        internal override async Task<bool> Delete()
        {
            // Declining the dialog returns false and leaves the record untouched.
            if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to delete this work history record?", "Yes", "No"))
            {
                await _careerProfileController.DeleteWorkHistory(WorkHistory);
                MessagingCenter.Send(this, "CareerProfile.OnDelete." + typeof(WorkHistoryVM).Name);
                return true;
            }
            return false;
        }
    }
}
