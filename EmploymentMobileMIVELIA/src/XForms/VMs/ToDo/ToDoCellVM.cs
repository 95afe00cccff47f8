using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using SkiaSharp;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ToDo
{
    public class ToDoCellVM : DashboardBaseVM<Portable.Models.ToDos.ToDo>
    {
        private ToDoController _toDoListController => new ToDoController();

        #region Commands

        /// <summary>
        /// Rebuilt on each get; it acts on whatever Model is current when it runs, not when it was
        /// bound.
        /// </summary>
        public ICommand ActionCommand
        {
            get => new Command(() =>
            {
                _toDoListController.DoAction(Model);
            });


        }

        #endregion

        /// <summary>
        /// In this class only the Time setter raises a change for Label; for example, Title
        /// "Meeting" and Time "10:00" give "Meeting, 10:00".
        /// </summary>
        public string Label => Title + ", " + Time;

        /// <summary>
        /// True if either the text or the image is non-empty; both of their setters raise this
        /// flag.
        /// </summary>
        public bool HasAttendance => !string.IsNullOrEmpty(AttendanceText) || !string.IsNullOrEmpty(AttendanceImage);

        /// <summary>
        /// Hidden in a constrained view or when there is no action title; both setters raise this
        /// flag.
        /// </summary>
        public bool IsActionVisible => !IsInContrainedView && !string.IsNullOrEmpty(ActionTitle);

        private string _titleTextColor;
        public string TitleTextColor
        {
            get { return _titleTextColor; }
            set
            {
                SetProperty(ref _titleTextColor, value);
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

        private string _time;
        public string Time
        {
            get { return _time; }
            set
            {
                if (SetProperty(ref _time, value))
                {
                    OnPropertyChanged(nameof(Label));
                }
            }
        }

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

        /// <summary>
        /// Stays white until SetAttendanceOptions copies in the controller's colour.
        /// </summary>
        private string _attendanceColor = "#FFFFFF";
        public string AttendanceColor
        {
            get { return _attendanceColor; }
            set
            {
                SetProperty(ref _attendanceColor, value);
            }
        }

        private bool _isInContrainedView;
        public bool IsInContrainedView
        {
            get { return _isInContrainedView; }
            set
            {
                if (SetProperty(ref _isInContrainedView, value))
                {
                    OnPropertyChanged(nameof(IsActionVisible));
                }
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


        public ToDoCellVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                // Design-time placeholder data: a random action type, random words and a random
                // date let the row render without a controller.
                Model = new Portable.Models.ToDos.ToDo { AppAction = new AppAction { ActionType = Utilities.RandomEnum<ActionType>()} };

                Title = $"{Utilities.RandomWords(1, 4)}";
                IsInContrainedView = Utilities.RandomBool();
                ActionTitle = $"To {Utilities.RandomWords(2, 4)}";
                Time = DateTimeHelper.PrettyPrintDateTime(Utilities.RandomDateTime(), "dd MMM yyyy hh:mm tt");

            }
        }

        protected override async Task ModelUpdated()
        {
            if (Model != null)
            {
                await SetAttendanceOptions();
                // The subscription uses this cell as subscriber and puts Model.Id in the message
                // name, so only the cell for that to-do reacts.
                if (_toDoListController.IsRecordAttendance(Model))
                {
                    MessagingCenter.Subscribe<string, Portable.Models.ToDos.ToDo>(this, $"ToDo.RecordAttendance_Succeeded.{Model.Id}", (_, toDo) =>
                    {
                        Log.Information($"ToDoCellVM.ModelUpdated: recieved ToDo.RecordAttendance_Succeeded.{Model.Id} event");
                        // The received to-do replaces Model, and the handler then unsubscribes so
                        // it runs once per subscription.
                        Model = toDo;
                        MessagingCenter.Unsubscribe<string, Portable.Models.ToDos.ToDo>(this, $"ToDo.RecordAttendance_Succeeded.{Model.Id}");
                    });
                }
            }
        }

        private async Task SetAttendanceOptions()
        {
            // Title through AttendanceText all come from one awaited options call. ActionTitle
            // comes from a separate synchronous controller call on the same Model.
            var options = await _toDoListController.GetBasicToDoOptions(Model);

            Title = options.Title;
            Icon = options.Icon;
            TitleTextColor = options.TitleTextColor;
            Time = options.Time;
            AttendanceColor = options.AttendanceColor;
            AttendanceImage = options.AttendanceImage;
            AttendanceText = options.AttendanceText;

            ActionTitle = _toDoListController.GetActionButtonTitle(Model);
        }

        /// <summary>
        /// vertical defaults to true; the controller draws this row's Model into the caller's
        /// canvas and rectangle.
        /// </summary>
        internal void PaintStripe(SKCanvas canvas, SKRectI rect, bool vertical = true)
        {
            _toDoListController.PaintStripe(Model, canvas, rect, vertical);
        }
    }
}
