/*
 * Drives a screen where a digital-volunteer jobseeker picks an exit reason, ticks a declaration
 * and submits the exit. Init loads the reason codes related to the jobseeker's volunteer type and
 * wraps them, sorted by description, as selectable items. ChangeSelection keeps each item's
 * IsSelected in step with SelectedReason. Submitting checks that a reason is chosen and the
 * declaration accepted, then calls the service and goes to the dashboard on success or alerts on
 * failure.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.MyPersonalDetails
{
    public class VolunteerExitVM : BaseViewModel
    {
        #region private member fields
        ObservableCollection<SelectableItemVM> _exitReasons;
        SelectableItemVM _selectedReason;
        bool _accepted;

        IJobSeekerService _jobSeekerService => Base.Portable.IoC.ServiceFactory.Resolve<IJobSeekerService>();
        #endregion

        #region bindable properties
        public ObservableCollection<SelectableItemVM> ExitReasons 
        { 
            get => _exitReasons;
            set
            {
                // ListHeight is derived from ExitReasons, so it is re-raised when the collection
                // is replaced; adding items to an existing collection does not raise it.
                if (SetProperty(ref _exitReasons, value, nameof(ExitReasons)))
                {
                    OnPropertyChanged($"{nameof(ListHeight)}");
                }
            }
        }
        public SelectableItemVM SelectedReason 
        { 
            get => _selectedReason;
            set => SetProperty(ref _selectedReason, value, nameof(SelectedReason)); 
        }
        public bool Accepted 
        { 
            get => _accepted;
            set => SetProperty(ref _accepted, value, nameof(Accepted)); 
        }

        public double ListHeight
        {
            get
            {
                // The height is item count times the first item's RowHeight, e.g. 5 items at 44
                // gives 220; a null or empty list gives 0.
                int _itemcount = ExitReasons?.Count ?? 0;
                double _rowheight = ExitReasons?.FirstOrDefault()?.RowHeight ?? 0;
                return  _itemcount * _rowheight;
            }
        }
        #endregion

        #region bindable commands
        public ICommand ChangeSelectionCommand => new Command(ChangeSelection);
        public ICommand OnSubmit => new Command(async () => await ExitVolunteerJobseeker());
        #endregion

        #region constructor
        public VolunteerExitVM()
        {
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                ExitReasons = new ObservableCollection<SelectableItemVM>
                {
                    new SelectableItemVM
                    {
                        Description = Utilities.GenerateWords(3)
                    },
                    new SelectableItemVM
                    {
                        Description = Utilities.GenerateWords(2)
                    },
                    new SelectableItemVM
                    {
                        Description = Utilities.GenerateWords(6)
                    }
                };
                Accepted = false;
            }
        }
        #endregion

        #region base class overrides
        public override async Task Init()
        {
            _messageService.ShowProgress("Loading");
            Base.Portable.Models.Digital.DigitalJobSeekerInfo subTypeInfo = await _jobSeekerService.GetDigitalJobSeekerInfo(true);
            // Reasons are the codes related to "VOUC" for the volunteer type; a null info object
            // makes the type an empty string.
            List<AdwCode> exitReasonDetails = await _adwService.GetRelatedCodes("VOUC", $"{subTypeInfo?.DigitalVolunteerType}", true, true, true);
            // A null result leaves ExitReasons as it was, which is null at run time.
            if (exitReasonDetails != null)
            {
                ExitReasons = new ObservableCollection<SelectableItemVM>(exitReasonDetails.OrderBy(a => a.Description).Select(r => new SelectableItemVM
                {
                    Description = r.Description,
                    Code = r.Code,
                    IsSelected = false
                }));
            }
            _messageService.HideProgress();
        }
        #endregion

        #region private methods
        private void ChangeSelection()
        {
            if (ExitReasons != null)
            {
                foreach (SelectableItemVM reason in ExitReasons)
                {
                    // Marks only the item equal to SelectedReason; a null selection clears every
                    // item.
                    reason.IsSelected = SelectedReason?.Equals(reason) ?? false;
                }
            }
        }

        private async Task ExitVolunteerJobseeker()
        {
            if (ValidatePage())
            {
                // ValidatePage has already ensured SelectedReason is not null, so reading Code
                // here is safe from a null selection.
                var exit = await _jobSeekerService.VolunteerExit(new VolunteerExit { ExitReason = SelectedReason.Code, HasDeclaredExitVolunteerServices = Accepted });
                if (exit)
                {
                    _messageService.DisplayPopupMessage("Success");

                    _navigateToScreen.StartView(new LinkItem("Dashboard", "JobSeekerDashboard"));
                }
                else
                {
                    _messageService.DisplayAlertMessageDialog("Error", "We were unable to exit you at this time, please try again later or contact the NCSL directly on 1800 805 260", false);
                }
            }
        }

        private bool ValidatePage()
        {
            // Checks run in order, reason then declaration, and only the first failing one shows
            // an alert.
            bool valid = false;
            if (SelectedReason == null)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please select a reason", false);
            }
            else if (!Accepted)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please check the declaration", false);
            }
            else
            {
                valid = true;
            }

            return valid;
        }


        #endregion
    }
}
