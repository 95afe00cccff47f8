/*
 * Drives a form for adding or editing a personal appointment. Init loads the reason codes and
 * fills the form, either with defaults for Add or with values copied from the wrapped appointment
 * for Edit, and then broadcasts the mode. The mode is never stored: it is recomputed from whether
 * Model.Model is null, so every later branch follows the current Model. Each lost-focus command
 * runs one validator, which writes an error string whose visibility flag follows it. Submit runs
 * every validator, builds a PersonalAppointment, saves it through the add or update call, then
 * signals success and navigates back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs.Appointments;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Appointment;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;

namespace Employment.Mobile.MIVELIA.XForms.VMs.MyProfile
{
	/// <summary>
	/// Note this class deviates from the current pattern of BaseVM [Add/Edit] deriving from BaseAppointmentVM
	/// This is because the [Appointment} properties are hidden from this screen and it no longer makes any sense to inherit
	/// from a VM that shows Appointment properties
	/// </summary>
	public class PersonalAppointmentVM : BaseViewModel<AppointmentVM>
	{
		/// <summary>
		/// Add is 1 and Edit is 2; Init sends this integer value in its broadcast.
		/// </summary>
		private enum UpdateMode
		{
			Add = 1,
			Edit
		}

		/// <summary>
		/// Both services are resolved from ServiceFactory on every access and never cached in a
		/// field.
		/// </summary>
		private IAppointmentService _appointmentService => ServiceFactory.Resolve<IAppointmentService>();
		private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
		private List<AdwCode> _adwReasonList;
		private AdwCode _selectedAdwReason;
		private string _reasonError;
		private string _endTimeError;
		private string _dateError;
		private string _employerError;

		//Note that the AppointmentDate here will be the Date portion of the startDateTime when constructing our [appointmentModel] for the service layer
		private DateTime _appointmentDate;
		private string _location;
		private string _employer;
		private DateTime _minimumDate;
		private DateTime _maximumDate;
		private TimeSpan _startTime;
		private TimeSpan _endTime;
		private string _appointmentDetails;

		/// <summary>
		/// Edit whenever the wrapped AppointmentVM carries an underlying appointment, otherwise
		/// Add, so replacing Model switches the mode for Init, GetModel and SaveData.
		/// </summary>
		private UpdateMode _updateMode => Model?.Model != null ? UpdateMode.Edit : UpdateMode.Add;

		// the minimum duration a personal appointment can be (15mins)
		private TimeSpan _minimumAppointmentDuration => new TimeSpan(0, 15, 0);

		//list of personal items with location
		private List<string> _personalEventsWithLocation => new List<string> {"PRPW", "PRMH", "PRFC", "PRCS", "PRCR", "PRSP", "PRLR", "PRSI", "PRJI", "PRCA"};

		//list of personal items with employer
		private List<string> _personalEventsWithEmployer => new List<string> {"PRJI", "PRPW"};


		public List<AdwCode> ADWReasonList
		{
			get => _adwReasonList;
			set => SetProperty(ref _adwReasonList, value);
		}

		/// <summary>
		/// The location and employer visibility flags both depend on ReasonCode, so they are
		/// re-raised only when the selection actually changes.
		/// </summary>
		public AdwCode SelectedAdwReason
		{
			get => _selectedAdwReason;
			set
			{
				if (SetProperty(ref _selectedAdwReason, value))
				{
					OnPropertyChanged(nameof(LocationIsVisible));
					OnPropertyChanged(nameof(EmployerIsVisible));
				}
			}
		}

		public string ReasonError
		{
			get => _reasonError;
			set
			{
				// This error setter and the three below it raise their *Visible flag only when
				// SetProperty reports a change, so the flag always tracks whether the error text
				// is empty.
				if (SetProperty(ref _reasonError, value))
				{
					OnPropertyChanged(nameof(ReasonErrorVisible));
				}
			}
		}

		public string EndTimeError
		{
			get => _endTimeError;
			set
			{
				if (SetProperty(ref _endTimeError, value))
				{
					OnPropertyChanged(nameof(EndTimeErrorVisible));
				}
			}
		}

		public string DateError
		{
			get => _dateError;
			set
			{
				if (SetProperty(ref _dateError, value))
				{
					OnPropertyChanged(nameof(DateErrorVisible));
				}
			}
		}

		public string EmployerError
		{
			get => _employerError;
			set
			{
				if (SetProperty(ref _employerError, value))
				{
					OnPropertyChanged(nameof(EmployerErrorVisible));
				}
			}
		}

		public DateTime AppointmentDate
		{
			get => _appointmentDate;
			set => SetProperty(ref _appointmentDate, value);
		}

		public string Location
		{
			get => _location;
			set => SetProperty(ref _location, value);
		}

		public string Employer
		{
			get => _employer;
			set => SetProperty(ref _employer, value);
		}

		public DateTime MinimumDate
		{
			get => _minimumDate;
			set => SetProperty(ref _minimumDate, value);
		}

		public DateTime MaximumDate
		{
			get => _maximumDate;
			set => SetProperty(ref _maximumDate, value);
		}

		public TimeSpan StartTime
		{
			get => _startTime;
			set => SetProperty(ref _startTime, value);
		}

		public TimeSpan EndTime
		{
			get => _endTime;
			set => SetProperty(ref _endTime, value);
		}

		public string AppointmentDetails
		{
			get => _appointmentDetails;
			set => SetProperty(ref _appointmentDetails, value);
		}

		/// <summary>
		/// Each read of these command properties builds a new Command that wraps the matching
		/// handler.
		/// </summary>
		public ICommand ReasonOnLoseFocus => new Command(OnReasonLostFocus);

		public ICommand EndTimeLostFocus => new Command(OnEndTimeLostFocus);

		public ICommand DateFocusLost => new Command(OnDateLostFocus);

		public ICommand StartTimeFocusLost => new Command(OnStartTimeLostFocus);

		public ICommand EmployerFocusLost => new Command(OnEmployerLostFocus);

		/// <summary>
		/// The submit command awaits PerformSubmit inside an async lambda, so validation and saving
		/// run on every tap.
		/// </summary>
		public ICommand OnSubmit => new Command(async () => await PerformSubmit());


		#region Visually hidden controls

		//visually hidden for personal events
		public string ReasonCode => SelectedAdwReason?.Code ?? string.Empty;

		#endregion

		#region UI Visibility Properties

		public bool EndTimeErrorVisible => !string.IsNullOrEmpty(EndTimeError);
		public bool ReasonErrorVisible => !string.IsNullOrEmpty(ReasonError);
		public bool DateErrorVisible => !string.IsNullOrEmpty(DateError);
		public bool EmployerErrorVisible => !string.IsNullOrEmpty(EmployerError);

		/// <summary>
		/// With no reason selected, ReasonCode is empty and matches neither list, so both fields
		/// stay hidden; "PRJI" is in both lists and shows location and employer.
		/// </summary>
		public bool LocationIsVisible => _personalEventsWithLocation.Contains(ReasonCode);

		public bool EmployerIsVisible => _personalEventsWithEmployer.Contains(ReasonCode);

		#endregion

		/// <summary>
		/// Format applied to the appointment date picker.
		/// </summary>
		public string AppointmentDateFormat => "dd MMM yyyy";


		public override async Task Init()
		{
			await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...",
				async () =>
				{
					// A null list from the ADW service becomes an empty list, so the Edit lookup
					// below can still run FirstOrDefault without a null check.
					var list = await _adwService.GetAdwCodes("RPA", true, true);
					ADWReasonList = list ?? new List<AdwCode>();
				});
			var currentDate = DateTimeHelper.CurrentDate;

			// The date picker allows up to 61 days after today in both modes.
			MaximumDate = currentDate.AddDays(61);
			if (_updateMode == UpdateMode.Add)
			{
				AppointmentDate = currentDate;
				MinimumDate = currentDate;

				var currentTime = DateTimeHelper.CurrentDateTime.TimeOfDay;
				var currentTimeHours = currentTime.Hours;
				// Night runs from 21:00 to 04:59. This window keeps the "next hour" default below
				// from producing a start at 22:00 or later.
				var isNightTime = currentTimeHours >= 21 || currentTimeHours < 5;
				if (isNightTime)
				{
					// A time from 21:00 onward moves the default to tomorrow; a time before 05:00
					// keeps today. For example, 22:30 gives tomorrow 06:00 to 07:00, and 03:15
					// gives today 06:00 to 07:00.
					if (currentTimeHours >= 21)
					{
						AppointmentDate = AppointmentDate.AddDays(1);
					}
					StartTime = new TimeSpan(6, 0, 0);
					EndTime = new TimeSpan(7, 0, 0);
				}
				else
				{
					// The default starts at the next whole hour and runs for one hour: 14:40 gives
					// 15:00 to 16:00, and the latest case, 20:59, gives 21:00 to 22:00.
					StartTime = new TimeSpan(currentTimeHours + 1, 0, 0);
					EndTime = new TimeSpan(currentTimeHours + 2, 0, 0);
				}
			}
			else
			{
				// If the stored reason code is not in the loaded list, the selection stays null
				// and ValidateReason fails on submit.
				SelectedAdwReason = ADWReasonList.FirstOrDefault(a => a.Code == Model.Model.Reason);
				AppointmentDate = Model.Model.StartDateTime.Date;
				StartTime = Model.Model.StartTime;
				// EndTime is read from the wrapping AppointmentVM, while the other fields come
				// from the inner appointment.
				EndTime = Model.EndTime;
				Location = Model.Model.Location;
				Employer = Model.Model.Employer;
				AppointmentDetails = Model.Model.AppointmentDetail;
				// MinimumDate is the earlier of today and the stored date, so an appointment
				// already in the past still sits inside the picker range; ValidateDate still
				// rejects that date on submit.
				MinimumDate = new DateTime(Math.Min(currentDate.Ticks, AppointmentDate.Ticks));
			}

			// Sends 1 for Add or 2 for Edit under the title message key, with the string
			// "GenericStringSource" as sender.
			MessagingCenter.Send("GenericStringSource", "AppointmentDetails.AppointmentTitle",
				(int) _updateMode);
		}

		/// <summary>
		/// The date and start time are combined into StartDateTime, and Duration is the whole
		/// minutes from start to end; 09:00 to 10:30 gives 90. Edit also copies Id and PrimaryId so
		/// the update applies to the existing record.
		/// </summary>
		private PersonalAppointment GetModel()
		{
			PersonalAppointment model = new PersonalAppointment
			{
				Type = "PSEV",
				Reason = ReasonCode,
				StartDateTime = AppointmentDate.Add(StartTime),
				Duration = (int) (EndTime.Subtract(StartTime)).TotalMinutes,
				Employer = Employer,
				Location = Location,
				AppointmentDetail = AppointmentDetails
			};
			// we aren't changing the appointment type or time of existing appointment so add attribute
			if (_updateMode == UpdateMode.Edit)
			{
				model.Id = Model.Model.Id;
				model.PrimaryId = Model.Model.PrimaryId;
			}

			return model;
		}

		#region UI Methods

		private void OnReasonLostFocus()
		{
			ValidateReason();
		}

		private void OnEndTimeLostFocus()
		{
			ValidateStartAndEndTime();
		}

		private void OnDateLostFocus()
		{
			ValidateDate();
		}

		private void OnStartTimeLostFocus()
		{
			ValidateStartAndEndTime();
		}

		private void OnEmployerLostFocus()
		{
			ValidateEmployer();
		}

		private async Task PerformSubmit()
		{
			// ValidateAll does not stop at the first failure, so every invalid field shows its
			// error before the popup appears.
			if (ValidateAll())
			{
				var response = await SaveData();
				if (response)
				{
					// The message name depends on the mode at send time and is sent before GoBack.
					MessagingCenter.Send(this,
						_updateMode == UpdateMode.Add
							? "AppointmentPersonal.OnAppointmentAdd"
							: "AppointmentPersonal.OnAppointmentEdit");
					_navigateToScreen.GoBack();
				}
			}
			else
			{
				_messageService.DisplayPopupMessage("Please fix errors on page before continuing");
			}
		}

		#endregion

		#region Validation Methods

		private bool ValidateReason()
		{
			var result = true;
			if (SelectedAdwReason == null)
			{
				ReasonError = "A reason must be selected";
				result = false;
			}
			else
			{
				ReasonError = string.Empty;
			}

			return result;
		}

		private bool ValidateEmployer()
		{
			var result = true;

			// A reason code can only appear in the employer list when a reason is selected, so
			// SelectedAdwReason is non-null when its Description is read.
			if (_personalEventsWithEmployer.Contains(ReasonCode) && string.IsNullOrWhiteSpace(Employer))
			{
				EmployerError = $"Events of type {SelectedAdwReason.Description} require this field";
				result = false;
			}
			else
			{
				EmployerError = string.Empty;
			}

			return result;
		}

		private bool ValidateDate()
		{
			var result = true;
			// Compares against today's date, so any start time today passes.
			if (AppointmentDate < DateTimeHelper.CurrentDate)
			{
				DateError = "Appointment date must be today or later";
				result = false;
			}
			else
			{
				DateError = string.Empty;
			}

			return result;
		}

		private bool ValidateStartAndEndTime()
		{
			var result = true;
			// The first branch catches equal or reversed times, and the second catches spans under
			// 15 minutes; 09:00 to 09:10 hits the second message.
			if (StartTime >= EndTime)
			{
				EndTimeError = "End Time must be later than start time";
				result = false;
			}
			else if (EndTime < StartTime.Add(_minimumAppointmentDuration))
			{
				EndTimeError = "Personal event duration must be at least 15 minutes";
				result = false;
			}
			else
			{
				EndTimeError = string.Empty;
			}

			return result;
		}


		/// <summary>
		/// Each validator runs regardless of the earlier results, so all the error strings get
		/// refreshed.
		/// </summary>
		private bool ValidateAll()
		{
			var result = true;
			if (!ValidateReason()) result = false;
			if (!ValidateDate()) result = false;
			if (!ValidateStartAndEndTime()) result = false;
			if (!ValidateEmployer()) result = false;
			return result;
		}

		#endregion
		private async Task<bool> SaveData()
		{
			//cannot save an [edit] without knowledge of the personalAppointmentId
			if (_updateMode == UpdateMode.Edit && Model?.Model == null)
			{
				return false;
			}

			PersonalAppointment appointment = GetModel();
			var cts = new CancellationTokenSource();
			var response = false;

			try
			{
				await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Saving appointment ...",
					async () =>
					{
						// The add or update call is chosen by mode, and its result is captured in
						// response from inside the progress-dialog task.
						response = _updateMode == UpdateMode.Add
							? await _appointmentService.AddAppointmentPersonalAsync(cts.Token, appointment)
							: await _appointmentService.UpdateAppointmentPersonalAsync(cts.Token, appointment);
					});
			}
			catch (OperationCanceledException)
			{
			}

			// Only a successful save sets the dashboard cache flag to Appointment.
			if (response) _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Appointment;

			return response;
		}
	}
}
