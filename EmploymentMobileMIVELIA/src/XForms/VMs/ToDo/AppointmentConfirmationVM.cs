/*
 * Drives the attendance confirmation screen for a to-do appointment. When the model is set,
 * ModelUpdated loads the confirmation details. If there are sessions, each becomes an
 * AppointmentSessionVM that is confirmed by a reference code typed in or scanned from a QR code.
 * If there are none, HasAttendanceAgreement is turned on and the whole appointment is confirmed at
 * once after the disclaimer is agreed. All three commands share the canConfirm gate, which
 * CanInitiateNewConfirmation clears while a request runs and sets again afterwards. The file also
 * defines GroupedToDoItemsVM, a headed group of to-do cells.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ToDo
{
    public class RecordAttendanceVM : BaseViewModel<Portable.Models.ToDos.ToDo>
    {
        private IBarcodeScanner _barcodeScanner => ServiceFactory.Resolve<IBarcodeScanner>();
        /// <summary>
        /// A new controller is created on every access, so no state carries over between calls.
        /// </summary>
        private Helpers.ToDoController _toDoListController => new Helpers.ToDoController();
        public ICommand ScanQRCodeCommand { get; private set; }
        public ICommand EnterQRCodeCommand { get; private set; }
        public ICommand ConfirmAttendanceCommand { get; private set; }
        /// <summary>
        /// A new command is built on each read. It toggles the agreement flag, so tapping the label
        /// text has the same effect as tapping the checkbox.
        /// </summary>
        public ICommand AttendanceDisclaimerAgreementLabelTouchCommand => new Command(() => { AttendanceDisclaimerAgreement = !AttendanceDisclaimerAgreement; });
        public bool HasSessions => Sessions?.Any() ?? false;
        string _conditions;
        public string Conditions
        {
            get => _conditions;
            set => SetProperty(ref _conditions, value);
        }
        ObservableCollection<AppointmentSessionVM> _sessions;
        public ObservableCollection<AppointmentSessionVM> Sessions
        {
            get => _sessions;
            set
            {
                if (SetProperty(ref _sessions, value))
                {
                    OnPropertyChanged(nameof(HasSessions));
                }
            }
        }
        bool _attendanceDisclaimerAgreement;
        public bool AttendanceDisclaimerAgreement
        {
            get => _attendanceDisclaimerAgreement;
            set => SetProperty(ref _attendanceDisclaimerAgreement, value);
        }
        bool _hasAttendanceAgreement;
        public bool HasAttendanceAgreement
        {
            get => _hasAttendanceAgreement;
            set => SetProperty(ref _hasAttendanceAgreement, value);
        }
        bool _interactionEnabled;
        public bool InteractionEnabled
        {
            get => _interactionEnabled;
            set => SetProperty(ref _interactionEnabled, value);
        }

        /// <summary>
        /// Shared gate read by every command's can-execute check. Change it only through
        /// CanInitiateNewConfirmation so the commands are asked to re-check.
        /// </summary>
        bool canConfirm = true;

        public RecordAttendanceVM()
        {
            EnterQRCodeCommand = new Command<AppointmentSessionVM>(async model => await ConfirmEnteredCode(model), model => canConfirm);
            ScanQRCodeCommand = new Command<AppointmentSessionVM>(async model => await ScanQRCode(model), model => canConfirm);
            // Confirming the whole appointment also requires the disclaimer to be agreed.
            ConfirmAttendanceCommand = new Command(async () => await ConfirmAttendance(), () => canConfirm && AttendanceDisclaimerAgreement);

            if (DesignMode.IsDesignModeEnabled)
            {
                Conditions = Utilities.GenerateHtml(2);
                HasAttendanceAgreement = false; //ignore the attendance agreement so that we can see how it would look in design for confirming sessions

                Sessions = new ObservableCollection<AppointmentSessionVM>(new[]
                {
                    new AppointmentSessionVM() { Name = "Session one", Confirmed = false}, new AppointmentSessionVM() { Name = "Session two", Confirmed = false }
                });
            }
        }

        protected override async Task ModelUpdated()
        {
            if (Model != null)
            {
                // A null result means the details could not be loaded, and the else branch below
                // handles that case.
                var confirmationDetails = await _toDoListController.GetAppointmentConfirmationDetails(Model);

                if (confirmationDetails != null)
                {
                    Conditions = Utilities.ConvertHtmlToPhoneNumberLinks(confirmationDetails.Conditions);
                    if (confirmationDetails.Sessions?.Any() ?? false)
                    {
                        Sessions = new ObservableCollection<AppointmentSessionVM>(confirmationDetails.Sessions.Select(a => new AppointmentSessionVM(a)));
                    }
                    else
                    {
                        // No sessions means attendance is confirmed through the single disclaimer
                        // agreement instead of per-session codes.
                        HasAttendanceAgreement = true;
                    }
                }
                else
                {
                    var info = await ServiceFactory.Resolve<IJobSeekerService>().GetDigitalJobSeekerInfo(true);

                    // Null info counts as a provider. The only case that is not a provider is a
                    // digital type with no provider attached.
                    var isProvider = info == null || (!info.DigitalType.IsDigitalType() || info.IsDigitalWithProvider);
                    Conditions = "There was a problem loading the Confirmation details, Please try again later or contact " + (isProvider ? "your provider" : "NCSL") + " directly to confirm this appointment.";
                }
            }
        }

        async Task ScanQRCode(AppointmentSessionVM appointmentSession)
        {
            var value = await _barcodeScanner.ScanBarcode();
            // A null or empty scan result leaves the session untouched and records no tracking
            // event.
            if (!string.IsNullOrEmpty(value))
            {
                Log.Verbose("RecordAttendanceVM.ScanQRCode: Scanned QR Code " + value);
                // Setting this on the wrapper also writes the code into the wrapped
                // AppointmentSession, which is the object sent for confirmation.
                appointmentSession.ReferenceCode = value;

                var confirmed = await ConfirmEnteredCode(appointmentSession);

                // The bool is sent as its text form, "True" or "False".
                _trackService.TrackEvent("ScanQRCode", new Dictionary<string, string> { { "screen", "RecordAttendance" }, { "confirmed", $"{confirmed}" } });
            }
        }

        async Task<bool> ConfirmEnteredCode(AppointmentSessionVM appointmentSession)
        {
            // Disables all three commands before the code check, so they are enabled again even
            // when the code is empty.
            CanInitiateNewConfirmation(false);
            if (!string.IsNullOrEmpty(appointmentSession.ReferenceCode))
            {
                // ConfirmSessionAttendance returns null on success and returns the session on
                // failure, which is why success is tested with == null.
                var success = await ConfirmSessionAttendance(appointmentSession.AppointmentSession) == null;

                if (success)
                {
                    appointmentSession.Confirmed = true;
                    // Replaces the code with the text "Confirmed" on both the wrapper and the
                    // model.
                    appointmentSession.ReferenceCode = "Confirmed";
                }
            }
            CanInitiateNewConfirmation(true);
            // Returns the current Confirmed flag, so a session confirmed earlier still reports
            // true even when this call did nothing.
            return appointmentSession.Confirmed;
        }
        async Task ConfirmAttendance()
        {
            CanInitiateNewConfirmation(false);
            // Navigates back only when the controller reports success; otherwise the screen stays
            // open with the commands enabled again.
            if (await _toDoListController.ConfirmAttendance(Model))
            {
                _navigateToScreen.GoBack();
            }
            CanInitiateNewConfirmation(true);
        }

        void CanInitiateNewConfirmation(bool value)
        {
            // The casts work because the constructor creates Command and Command<T> instances, and
            // Command<T> derives from Command.
            canConfirm = value;
            ((Command)EnterQRCodeCommand).ChangeCanExecute();
            ((Command)ScanQRCodeCommand).ChangeCanExecute();
            ((Command)ConfirmAttendanceCommand).ChangeCanExecute();
        }

        async Task<AppointmentSession> ConfirmSessionAttendance(AppointmentSession session)
        {
            // Sends the models of every listed session together with the one being confirmed. On
            // success the screen navigates back before the caller marks the row as confirmed.
            var success = await _toDoListController.ConfirmSessionAttendance(Model, Sessions.Select(a => a.AppointmentSession).ToList(), session);
            if (success)
            {
                _navigateToScreen.GoBack();
                return null;
            }
            else
            {
                return session;
            }
        }
    }

    public class GroupedToDoItemsVM : ObservableCollection<ToDoCellVM>
    {
        public string Heading { get; set; }

        /// <summary>
        /// False for a null or empty heading, so a group with no heading can hide its header.
        /// </summary>
        public bool IsVisible { get => !string.IsNullOrEmpty(Heading); }
        public GroupedToDoItemsVM(List<ToDoCellVM> list, string heading) : base(list)
        {
            Heading = heading;
        }
    }
}
