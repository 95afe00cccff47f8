using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable.Extensions;
using Serilog;
using SkiaSharp;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ToDo
{
    public class ToDoDetailsVM : BaseViewModel<Portable.Models.ToDos.ToDo>
    {
        private ToDoController _toDoListController => new ToDoController();


        #region Commands

        /// <summary>
        /// A fresh Command per get; it runs the controller's action on the current Model without
        /// awaiting.
        /// </summary>
        public ICommand ActionCommand
        {
            get => new Command(() =>
            {
                _toDoListController.DoAction(Model);
            });


        }

        /// <summary>
        /// This command has no CanExecute check; repeat taps are held off only by whatever the view
        /// binds to IsSaveJobReferralButtonEnabled.
        /// </summary>
        public ICommand SaveJobReferralCommand
        {
            get => new Command(async () =>
            {
                await SaveJobReferral();
            });
        }

        #endregion

        public string Label => Title + ", " + Time;

        public bool HasAttendance => !string.IsNullOrEmpty(AttendanceText) || !string.IsNullOrEmpty(AttendanceImage);

        /// <summary>
        /// There is no constrained-view check here, so the action shows whenever the controller
        /// supplied a non-empty action title.
        /// </summary>
        public bool IsActionVisible => !string.IsNullOrEmpty(ActionTitle);

        private string _titleTextColor;
        public string TitleTextColor
        {
            get { return _titleTextColor; }
            set
            {
                SetProperty(ref _titleTextColor, value);
            }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set
            {
                SetProperty(ref _time, value);
            }
        }

        private string _icon;
        public string Icon
        {
            get { return _icon; }
            set
            {
                SetProperty(ref _icon, value);
            }
        }

        /// <summary>
        /// Defaults to white until SetAttendanceOptions assigns the controller's colour; the
        /// AttendanceColor property below reads and writes it.
        /// </summary>
        private string _attendanceColor = "#FFFFFF";
        private string _attendanceImage;
        public string AttendanceImage
        {
            get { return _attendanceImage; }
            set
            {
                if (SetProperty(ref _attendanceImage, value))
                {
                    OnPropertyChanged(nameof(HasAttendance));
                }
            }
        }

        private string _attendanceText;
        public string AttendanceText
        {
            get { return _attendanceText; }
            set
            {
                if (SetProperty(ref _attendanceText, value))
                {
                    OnPropertyChanged(nameof(HasAttendance));
                }
            }
        }

        public string AttendanceColor
        {
            get { return _attendanceColor; }
            set
            {
                SetProperty(ref _attendanceColor, value);
            }
        }

        private string _actionTitle;
        public string ActionTitle
        {
            get { return _actionTitle; }
            set
            {
                if (SetProperty(ref _actionTitle, value))
                {
                    OnPropertyChanged(nameof(IsActionVisible));
                }
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                SetProperty(ref _description, value);
            }
        }
        /// <summary>
        /// Starts enabled; SaveJobReferral clears it before awaiting the save.
        /// </summary>
        private bool _isSaveJobReferralButtonEnabled = true;
        public bool IsSaveJobReferralButtonEnabled
        {
            get { return _isSaveJobReferralButtonEnabled; }
            set
            {
                SetProperty(ref _isSaveJobReferralButtonEnabled, value);
            }
        }

        private bool _isJobReferral;
        public bool IsJobReferral
        {
            get { return _isJobReferral; }
            set
            {
                SetProperty(ref _isJobReferral, value);
            }
        }

        private bool _jobReferralOption1Checked;

        public bool JobReferralOption1Checked
        {
            get { return _jobReferralOption1Checked; }
            set
            {
                SetProperty(ref _jobReferralOption1Checked, value);
            }
        }

        private string _jobReferralOption1Text;

        public string JobReferralOption1Text
        {
            get { return _jobReferralOption1Text; }
            set
            {
                SetProperty(ref _jobReferralOption1Text, value);
            }
        }

        private bool _jobReferralOption2Checked;

        public bool JobReferralOption2Checked
        {
            get { return _jobReferralOption2Checked; }
            set
            {
                SetProperty(ref _jobReferralOption2Checked, value);
            }
        }

        private string _jobReferralOption2Text;

        public string JobReferralOption2Text
        {
            get { return _jobReferralOption2Text; }
            set
            {
                SetProperty(ref _jobReferralOption2Text, value);
            }
        }


        protected override async Task ModelUpdated()
        {
            if (Model != null)
            {
                await SetAttendanceOptions();

                var jobReferrals = _toDoListController.GetJobReferrals(Model);
                // Only the first two referrals are mapped, and with exactly one the Option2 fields
                // keep their earlier values. Example: with [A: Status true, "Applied"] and [B:
                // Status false, "Interview"], option 1 becomes checked with "Applied" and option 2
                // unchecked with "Interview"; a third entry is not shown.
                IsJobReferral = jobReferrals?.Any() ?? false;
                if (IsJobReferral)
                {
                    JobReferralOption1Checked = jobReferrals[0].Status;
                    JobReferralOption1Text = jobReferrals[0].Description;

                    if (jobReferrals.Count > 1)
                    {
                        JobReferralOption2Checked = jobReferrals[1].Status;
                        JobReferralOption2Text = jobReferrals[1].Description;
                    }
                }

                // Model.Description goes through ConvertHtmlToPhoneNumberLinks before it is bound.
                Description = Model.Description.ConvertHtmlToPhoneNumberLinks();

                // This is the same per-Id subscription as the list row: this view model is the
                // subscriber, and the handler replaces Model with the received to-do and then
                // unsubscribes.
                if (_toDoListController.IsRecordAttendance(Model))
                {
                    MessagingCenter.Subscribe<string, Portable.Models.ToDos.ToDo>(this, $"ToDo.RecordAttendance_Succeeded.{Model.Id}", (_, toDo) =>
                    {
                        Log.Information($"ToDoDetailsVM.ModelUpdated: recieved ToDo.RecordAttendance_Succeeded.{Model.Id} event");
                        Model = toDo;
                        MessagingCenter.Unsubscribe<string, Portable.Models.ToDos.ToDo>(this, $"ToDo.RecordAttendance_Succeeded.{Model.Id}");
                    });
                }
            }
        }

        private async Task SaveJobReferral()
        {
            // Referrals are fetched from the controller again rather than kept from ModelUpdated.
            // Their Status values are overwritten from the checkboxes in the same index order used
            // when loading; for example, ticking option 1 sets jobReferrals[0].Status to true.
            var jobReferrals = _toDoListController.GetJobReferrals(Model);

            if (jobReferrals != null && jobReferrals.Any())
            {
                jobReferrals[0].Status = JobReferralOption1Checked;
                if (jobReferrals.Count > 1)
                {
                    jobReferrals[1].Status = JobReferralOption2Checked;
                }
            }

            // The flag is cleared before the awaited save so a bound button is off while it runs.
            // A null or empty referral list still goes to SaveJobReferrals unchanged.
            IsSaveJobReferralButtonEnabled = false;

            var result = await _toDoListController.SaveJobReferrals(Model, jobReferrals);
            // Only an Operation.Success result navigates back. A null result or any other
            // operation value shows the alert and logs result?.Message, which may itself be null.
            if (result?.Result == Base.Portable.Models.WebServiceResult.Operation.Success)
            {
                _navigateToScreen.GoBack();
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Your input was not saved.", false);
                Log.Error("ToDoDetailActivity.btnSaveJobReferral_Click: Saving JobReferral failed " + result?.Message);
            }
        }

        private async Task SetAttendanceOptions()
        {
            // One awaited options call fills the display fields, and ActionTitle then comes from a
            // separate controller call.
            var options = await _toDoListController.GetBasicToDoOptions(Model);

            Title = options.Title;
            TitleTextColor = options.TitleTextColor;
            Icon = options.Icon;
            Time = options.Time;
            AttendanceColor = options.AttendanceColor;
            AttendanceImage = options.AttendanceImage;
            AttendanceText = options.AttendanceText;

            ActionTitle = _toDoListController.GetActionButtonTitle(Model);
        }

        /// <summary>
        /// vertical defaults to true; drawing is delegated to the controller with this Model.
        /// </summary>
        internal void PaintStripe(SKCanvas canvas, SKRectI rect, bool vertical = true)
        {
            _toDoListController.PaintStripe(Model, canvas, rect, vertical);
        }
    }
}
