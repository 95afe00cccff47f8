/*
 * View model for a page that lists the user's appointments grouped by day, with a type picker that
 * narrows the list. Init loads the full list from the appointment service into _allAppointments
 * and the type codes into the picker. Every later change rebuilds AppointmentGroups from that
 * list: picking a type, adding, editing or deleting an appointment. Page messages are subscribed
 * in OnAppearing and dropped in OnDisappearing. They open the personal appointment page, start a
 * sync to a device calendar chosen by the user, or delete an appointment. A sync also reconciles
 * the appointment records stored on the device through AppointmentDAL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.MIVELIA.XForms.VMs.Appointments;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.MyProfile
{
    /// <summary>
    /// Holds the unfiltered appointment list and rebuilds the grouped, filtered view from it
    /// whenever the filter or the data changes.
    /// </summary>
    public class AppointmentListVM : BaseViewModel
    {
        #region Members and properties
        public string DefaultCalendarName;
        /// <summary>
        /// Unfiltered appointments as last loaded from the service; filtering and calendar sync
        /// both read from it, and it stays null until Init has loaded it.
        /// </summary>
        List<Appointment> _allAppointments;
        ObservableCollection<AppointmentGroup> _appointmentGroups;
        AppointmentVM _selectedAppointment;
        List<AdwCode> _appointmentTypes;
        /// <summary>
        /// Backing field of SelectedAppointmentType; assigning it directly skips the re-filtering
        /// that the property setter runs.
        /// </summary>
        public AdwCode _selectedAppointmentType;

        /// <summary>
        /// Each read of these three properties calls ServiceFactory.Resolve again rather than
        /// keeping a reference.
        /// </summary>
        IAppointmentService _appointmentService => ServiceFactory.Resolve<IAppointmentService>();
        IPermissionsRequester _permissionsRequester => ServiceFactory.Resolve<IPermissionsRequester>();
        AppointmentDAL _appointmentDAL => ServiceFactory.Resolve<AppointmentDAL>();

        /// <summary>
        /// OnAppointmentSelected reads SelectedAppointment, so the binding must have set that
        /// property before this command runs.
        /// </summary>
        public ICommand SelectionChangedCommand => new Command(() =>
        {
            OnAppointmentSelected();
        });

        public ObservableCollection<AppointmentGroup> AppointmentGroups
        {
            get => _appointmentGroups;
            set
            {
                SetProperty(ref _appointmentGroups, value);
            }
        }
        public AppointmentVM SelectedAppointment
        {
            get => _selectedAppointment;
            set
            {
                SetProperty(ref _selectedAppointment, value);
            }
        }
        public List<AdwCode> AppointmentTypes
        {
            get => _appointmentTypes;
            set
            {
                if (SetProperty(ref _appointmentTypes, value))
                {
                    OnPropertyChanged(nameof(AppointmentGroups));
                }
            }
        }
        public AdwCode SelectedAppointmentType
        {
            get => _selectedAppointmentType;
            set
            {
                // A new type value re-filters _allAppointments by its code and rebuilds the
                // groups; a null type or an empty code shows every appointment.
                if (SetProperty(ref _selectedAppointmentType, value))
                {
                    FilterAppointmentsByAppointmentType(SelectedAppointmentType?.Code);
                    OnPropertyChanged(nameof(AppointmentGroups));
                }
            }
        }
        #endregion

        #region Constructor
        public AppointmentListVM()
        {
            // Sample data for the designer only; at runtime the lists stay empty until Init runs.
            if (DesignMode.IsDesignModeEnabled)
            {
                var appointments = new List<AppointmentVM>();
                // The loop bound is drawn again on every pass, so the item count varies; it is at
                // least 2, because the bound's minimum is 2 while i is 0 or 1, which keeps the
                // later Next(1, appointments.Count) call valid.
                for (var i = 0; i < Constants.Random.Next(2, 10); i++)
                {
                    appointments.Add(new AppointmentVM());
                }
                AppointmentGroups = new ObservableCollection<AppointmentGroup>();
                for (int i = 0; i < Constants.Random.Next(1, 4); i++)
                {
                    AppointmentGroups.Add(new AppointmentGroup(DateTimeHelper.CurrentDate, Employment.Mobile.Base.Portable.Helpers.Utilities.RandomEntriesFromList(appointments, Constants.Random.Next(1, appointments.Count)).ToList()));
                }
            }
        }
        #endregion

        #region IService implementation
        public override async Task Init()
        {
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Retrieving Appointments ...", taskFunction: async () =>
            {
                _allAppointments = await _appointmentService.GetAppointmentListAsync(new CancellationTokenSource().Token);
                // Groups everything first; the type filter is applied when SelectedAppointmentType
                // is set below.
                GroupAppointmentsByDate(_allAppointments);
                var appointmentTypes = await _adwService.GetAdwCodes("AGT", true, true);
                if (appointmentTypes != null && appointmentTypes.Any())
                {
                    // ToList gives a separate list, so the inserted 'All' entry does not change
                    // the list the service returned.
                    appointmentTypes = appointmentTypes.ToList();

                    // Add 'All' option to top of picker
                    appointmentTypes.Insert(0, new AdwCode { Code = string.Empty, Description = "All Appointments" });
                }
                AppointmentTypes = appointmentTypes;
                // With codes present this selects the 'All' entry, whose empty code shows every
                // appointment; with none it stays null and the grouping from above remains.
                SelectedAppointmentType = appointmentTypes?.FirstOrDefault();
            });
        }
        public override async Task OnAppearing()
        {
            // Clears the selection left over from before leaving the page.
            SelectedAppointment = null;

            // These subscriptions are paired with the unsubscribes in OnDisappearing, so handlers
            // are registered only while the page is visible.
            MessagingCenter.Subscribe<AppointmentListVM>(this, "AppointmentList.OpenAddpersonalAppointment", (sender) =>
            {
                StartAddPersonalAppointment();
            });
            MessagingCenter.Subscribe<AppointmentListVM>(this, "AppointmentList.OnSyncAppointments", async (sender) =>
            {
                await SyncAppointments();
            });
            // The subscriber key here is the string "GenericStringSource" rather than this
            // instance, and OnDisappearing unsubscribes with the same key.
            MessagingCenter.Subscribe<string, Appointment>("GenericStringSource", "AppointmentList.OnDeleteAppointment", async (sender, appointment) =>
            {
                await DeleteAppointment(appointment);
            });
            // Removes one-shot add/edit handlers whose message never came, for example when the
            // personal appointment page was left without saving; a handler whose message did come
            // has already removed itself.
            MessagingCenter.Unsubscribe<PersonalAppointmentVM>(this, "AppointmentPersonal.OnAppointmentAdd");
            MessagingCenter.Unsubscribe<PersonalAppointmentVM>(this, "AppointmentPersonal.OnAppointmentEdit");
        }
        public override async Task OnDisappearing()
        {
            MessagingCenter.Unsubscribe<AppointmentListVM>(this, "AppointmentList.OpenAddpersonalAppointment");
            MessagingCenter.Unsubscribe<AppointmentListVM>(this, "AppointmentList.OnSyncAppointments");
            MessagingCenter.Unsubscribe<string, Appointment>("GenericStringSource", "AppointmentList.OnDeleteAppointment");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reconciles the device calendar with _allAppointments, so Init must have loaded that list
        /// first. Stored records that the comparer finds absent from the current list are handled
        /// by date. A past-dated one has its calendar event deleted. One dated today or later is
        /// dropped from the list to be saved. Each current appointment then takes the event id of a
        /// matching stored record, so the existing event is updated rather than duplicated.
        /// Example: stored A (yesterday), B (tomorrow), C and current C, D: A's event is deleted, B
        /// is dropped, C is updated and D is added.
        /// </summary>
        public async Task SyncCalendarAction(string calendarName)
        {
            var deviceCalendars = await CrossCalendars.Current.GetCalendarsAsync();
            var currentCalendar = deviceCalendars.FirstOrDefault(c => c.Name == calendarName);        // Check appropriate device calendar has been selected

            if (currentCalendar != null)
            {
                // Records saved by earlier syncs; BulkSave below writes back the reconciled list.
                var deviceAppointments = _appointmentDAL.GetList().ToList();

                // Except uses AppointmentSyncComparer, while the matching loop below uses
                // IsSameAppointment.
                var appointmentsToRemove = deviceAppointments.Except(_allAppointments, new AppointmentSyncComparer()).ToArray();
                foreach (var appointment in appointmentsToRemove)
                {
                    if (appointment.StartDateTime.Date < DateTimeHelper.CurrentDateTime.Date)
                    {
                        // Remove apps from calendar and db if date is older than today
                        await RemoveAppointmentFromCalendar(currentCalendar, appointment);
                    }
                    else
                    {
                        deviceAppointments.Remove(appointment);
                    }
                }
                // Add device appointments to calendar
                foreach (var appointment in _allAppointments)
                {
                    var deviceAppointment = deviceAppointments.FirstOrDefault(a => a.IsSameAppointment(appointment));
                    // Null when no stored record matches, which makes SyncAppointmentWithCalendar
                    // create a new event.
                    appointment.DeviceEventId = deviceAppointment?.DeviceEventId;
                    await SyncAppointmentWithCalendar(currentCalendar, appointment);
                    if (deviceAppointment != null)
                        deviceAppointments.Remove(deviceAppointment);
                    // The current appointment replaces its stored record and carries the event id
                    // written back by the sync.
                    deviceAppointments.Add(appointment);
                }
                // Save appointments to db
                _appointmentDAL.BulkSave(deviceAppointments);
                _messageService.DisplayPopupMessage("Syncronised appointments to device calendar");
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Calendar not found. You may need to set up a calendar on this device", false);
            }
        }
        /// <summary>
        /// Groups by calendar day, orders each day by start time and the days by date. Example: Mon
        /// 9:00, Tue 10:00, Mon 8:00 gives Mon [8:00, 9:00] then Tue [10:00]. A null list gives an
        /// empty collection. The collection is replaced as a whole, so bindings see one property
        /// change.
        /// </summary>
        void GroupAppointmentsByDate(List<Appointment> appointments)
        {
            var appointmentGroups = appointments?.GroupBy(a => a.StartDateTime.Date)
                                                 .Select(d => new AppointmentGroup(d.Key, d.OrderBy(a => a.StartDateTime).Select(a => new AppointmentVM { Model = a }).ToList()))
                                                 .OrderBy(a => a.GroupDate)
                                                 .ToList() ?? new List<AppointmentGroup>();
            AppointmentGroups = new ObservableCollection<AppointmentGroup>(appointmentGroups);
        }
        /// <summary>
        /// Filters _allAppointments by category code and regroups the result; a null or empty code
        /// keeps the whole list.
        /// </summary>
        void FilterAppointmentsByAppointmentType(string appointmentTypeCode)
        {
            List<Appointment> filteredAppointments = null;
            // Combining appointment types for GA goals
            if (appointmentTypeCode == "ACTA")
            {
                // Select appointments matching either type
                filteredAppointments = _allAppointments.Where(a => a.Category == "ACTA" || a.Category == "OAPG")
                                                       .ToList();
            }
            else {
                filteredAppointments = !string.IsNullOrEmpty(appointmentTypeCode) ? _allAppointments?.Where(a => a.Category == appointmentTypeCode)
                                                                                         .ToList() : _allAppointments;
            }
            GroupAppointmentsByDate(filteredAppointments);
        }

        /// <summary>
        /// Subscribes before navigating, so the add message from the personal appointment page
        /// finds the handler ready. The handler reloads from the service and re-applies the current
        /// type. It then unsubscribes itself, so it runs once per add.
        /// </summary>
        public void StartAddPersonalAppointment()
        {
            Serilog.Log.Verbose("AppointmentlistVM.MessagingCenter: AppointmentList.OpenAddpersonalAppointment event.");
            MessagingCenter.Subscribe<PersonalAppointmentVM>(this, "AppointmentPersonal.OnAppointmentAdd", async (sender) =>
            {
                _allAppointments = await _appointmentService.GetAppointmentListAsync(new CancellationTokenSource().Token);
                FilterAppointmentsByAppointmentType(SelectedAppointmentType?.Code);
                MessagingCenter.Unsubscribe<PersonalAppointmentVM>(this, "AppointmentPersonal.OnAppointmentAdd");
            });
            _navigateToScreen.StartView(new LinkItem("Personal Appointment", "PersonalAppointment"));
        }
        /// <summary>
        /// A non-personal appointment opens the read-only detail page; a PERS appointment opens the
        /// personal page for editing, with a one-shot refresh handler like the one used for adding.
        /// Both pages receive the selected appointment serialized to JSON.
        /// </summary>
        void OnAppointmentSelected()
        {
            if (SelectedAppointment != null)
            {
                if (SelectedAppointment.Model?.Category != "PERS")
                {
                    Serilog.Log.Verbose("AppointmentListVM.OnAppointmentSelected: Appointment Detail Opened");
                    _navigateToScreen.StartView(new LinkItem("Appointment Details", "AppointmentDetail")
                    {
                        Data = JsonConvert.SerializeObject(SelectedAppointment)
                    });
                }
                else
                {
                    Serilog.Log.Verbose("AppointmentListVM.OnAppointmentSelected: Personal Appointment Opened");
                    MessagingCenter.Subscribe<PersonalAppointmentVM>(this, "AppointmentPersonal.OnAppointmentEdit", async (sender) =>
                    {
                        _allAppointments = await _appointmentService.GetAppointmentListAsync(new CancellationTokenSource().Token);
                        FilterAppointmentsByAppointmentType(SelectedAppointmentType?.Code);
                        MessagingCenter.Unsubscribe<PersonalAppointmentVM>(this, "AppointmentPersonal.OnAppointmentEdit");
                    });
                    _navigateToScreen.StartView(new LinkItem("Edit Personal Appointment", "PersonalAppointment")
                    {
                        Data = JsonConvert.SerializeObject(SelectedAppointment)
                    });
                }
            }
        }
        #endregion

        /// <summary>
        /// After confirmation and a grant of both calendar permissions, chooses the calendar. One
        /// calendar is used directly, several are offered in an action sheet, and with none nothing
        /// further happens. A name that matches no calendar leads to the 'Calendar not found' alert
        /// in SyncCalendarAction.
        /// </summary>
        public async Task SyncAppointments()
        {
            if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to synchronise appointments with your device Calendar?", "OK", "Cancel", false))
            {
                var permissionStatus = await _permissionsRequester.CheckAndRequestPermissions(new List<Xamarin.Essentials.Permissions.BasePermission> { _permissionsRequester.CalendarReadPermission, _permissionsRequester.CalendarWritePermission });
                if (permissionStatus == PermissionStatus.Granted)
                {
                    Serilog.Log.Verbose("AppointmentListVM.SyncAppointments: Syncronising appointments with device calendar");

                    var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                    var calendarsCount = calendars?.Count ?? 0;
                    if (calendarsCount == 1)
                    {
                        // If only one calendar, assume it is correct. If not, user can add another calendar on their device
                        await SyncCalendarAction(calendars?.FirstOrDefault()?.Name);
                    }
                    else if (calendarsCount > 1)
                    {
                        // Select which device calendar to use, if more than one
                        var selectedCalendarName = await _messageService.DisplayActionSheetForResult("Please select a calendar", calendars.Select(c => c.Name).ToList(), false);
                        await SyncCalendarAction(selectedCalendarName);
                    }
                }
                else
                {
                    _messageService.DisplayAlertMessageDialog("Error", "Permission required to sync appointments to calendar", false);
                }
            }
        }
        /// <summary>
        /// Deletes the event only if the stored event id still resolves to an event on the device.
        /// </summary>
        async Task RemoveAppointmentFromCalendar(Calendar currentCalendar, Appointment appointment)
        {
            var calendarEvent = await CrossCalendars.Current.GetEventByIdAsync(appointment.DeviceEventId);
            if (calendarEvent != null) await CrossCalendars.Current.DeleteEventAsync(currentCalendar, calendarEvent);
        }
        async Task SyncAppointmentWithCalendar(Calendar currentCalendar, Appointment appointment)
        {
            // Starts a new event when the appointment has no event id or the id no longer finds an
            // event; otherwise the existing event is overwritten.
            var calendarEvent = string.IsNullOrEmpty(appointment.DeviceEventId) ? new CalendarEvent() : await CrossCalendars.Current.GetEventByIdAsync(appointment.DeviceEventId) ?? new CalendarEvent();
            var appointmentVm = new AppointmentVM { Model = appointment };
            calendarEvent.Name = appointmentVm.DisplayTitle;
            calendarEvent.Description = appointmentVm.DisplayDescription;
            calendarEvent.Location = appointment.Location;
            calendarEvent.Start = appointment.StartDateTime;
            // The end time comes from the view model, not the model.
            calendarEvent.End = appointmentVm.EndDateTime;
            await CrossCalendars.Current.AddOrUpdateEventAsync(currentCalendar, calendarEvent);
            // Stores the platform's event id back on the appointment, so SyncCalendarAction saves
            // it and the next sync updates this event.
            if (!string.IsNullOrEmpty(calendarEvent.ExternalID))
                appointment.DeviceEventId = calendarEvent.ExternalID;
        }
        /// <summary>
        /// After confirmation, deletes on the server. Only on success does it remove every matching
        /// local copy and regroup. It also marks the dashboard cache for an appointments refresh. A
        /// false result leaves the list unchanged.
        /// </summary>
        async Task DeleteAppointment(Appointment appointment)
        {
            if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to delete this appointment?", "Delete", "Cancel", false))
            {
                var cancellationTokenSource = new CancellationTokenSource();
                try
                {
                    await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Deleting appointment ...", taskFunction: async () =>
                    {
                        // A null Id is sent as its type's default value.
                        var deleteResult = await _appointmentService.DeleteAppointmentPersonalAsync(cancellationTokenSource.Token, appointment.Id.GetValueOrDefault());
                        if (deleteResult)
                        {
                            _allAppointments.RemoveAll(a => a.IsSameAppointment(appointment));
                            FilterAppointmentsByAppointmentType(SelectedAppointmentType?.Code);
                            ServiceFactory.Resolve<IJobSeekerService>().DashboardCacheUpdateFor = DashboardCacheUpdateFor.AppointmentsAll;
                        }
                    }, cts: cancellationTokenSource);
                }
                catch (OperationCanceledException) { }
            }
        }
    }
}
