using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.Portable.Models;
using Serilog;
using Employment.Mobile.MIVELIA.Portable.Models.Appointment;
using System;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// MIVELIA Appointment service.
    /// Contains a method to return a jobseeker's list of appointments.
    /// Contains operations to add, update, and delete a personal appointment.
    /// Contains methods to acquire MIVELIA self appointment timeslots, and booking operations.
    /// </summary>
    public class AppointmentService : IAppointmentService
    {
        /// <summary>
        /// The client is resolved from the service factory on every access, so each use sees
        /// whatever instance is registered at that moment.
        /// </summary>
        IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();

        IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();

        /// <summary>
        /// Gets the list of appointments of the logged in jobseeker.
        /// </summary>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<List<Appointment>> GetAppointmentListAsync(CancellationToken ct)
        {
            Log.Verbose("AppointmentService.GetAppointmentListAsync");
           
            //Get data from API                        
            AppointmentList response = await _webServiceClient.GetAsync<AppointmentList>(_webServiceClient.BaseServiceUriString + "Appointments", ct);                      
            // A null response becomes an empty list, so callers can always enumerate the result.
            return response?.List ?? new List<Appointment>();            
        }

        /// <summary>
        /// The notice type sent to the server depends only on the category: "PROV" maps to
        /// "PRVAPT", and every other category, including null, maps to "JSKRQM".
        /// </summary>
        public async Task<AppointmentNotification[]> GetAppointmentNotificationListAsync(CancellationToken ct, Appointment request)
        {
            Log.Verbose("AppointmentService.GetAppointmentNotificationListAsync");

            //appointmentType
            //PRVAPT for a provider appointment
            //JSKRQM for a MIVELIA appointment

            //Get data from API            
            AppointmentNotification[] response = await _webServiceClient.GetAsync<AppointmentNotification[]>($"{_webServiceClient.BaseServiceUriString}AppointmentNotifications/?id={request.Id}&appointmentType={(request.Category == "PROV" ? "PRVAPT" : "JSKRQM")}", ct);
            // If the request returns null, the descriptions are skipped and null is passed back to
            // the caller.
            if (response != null)
            {
                foreach (var item in response)
                { 
                    // Descriptions are looked up one at a time and awaited in sequence, so a list
                    // of n notices makes n lookups one after another.
                    item.TypeDescription = await _adwService.GetAdwDescription("TID", item.Type, true);
                    // Only these two notice types get a URL from the "JTT" table. For all other
                    // types TypeUrl keeps whatever the server sent.
                    if (item.Type == "APPNOT" || item.Type == "RAPNOT")
                    {
                        item.TypeUrl = await _adwService.GetAdwDescription("JTT", item.Type, true);
                    }                    
                }
            }

            return response;            
        }

        public async Task<DownloadFile> GetFileAppointmentNotificationAsync(string tempFileName, long printRequestId)
        {
            Log.Verbose("AppointmentService.GetFileAppointmentNotificationAsync");
                        
            return await _webServiceClient.GetFileAndReturnMetadataAsync(tempFileName, $"{_webServiceClient.BaseServiceUriString}Notifications/?id={printRequestId}");
        }

        /// <summary>
        /// Adds the appointment personal.
        /// </summary>
        /// <returns>The appointment personal.</returns>
        /// <param name="ct">Ct.</param>
        /// <param name="request">Request.</param>
        public async Task<bool> AddAppointmentPersonalAsync(CancellationToken ct, PersonalAppointment request)
        {
            Log.Verbose("AppointmentService.AddAppointmentPersonalAsync: " + request.Type);

            // The caller's ShowErrorMsg value is saved so it can be put back once the post
            // finishes. If the post throws, the restore lines are skipped and the flags stay as
            // set here.
            var originalShowError = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            // DisableNullInputValues is always reset to false afterwards rather than to its
            // earlier value.
            _webServiceClient.DisableNullInputValues = true;

            long response = await _webServiceClient.PostAsync<PersonalAppointment, long>(_webServiceClient.BaseServiceUriString + "Appointments/", request, ct);

            _webServiceClient.DisableNullInputValues = false;
            _webServiceClient.ShowErrorMsg = originalShowError;

            // An id of 0 is treated as a failed add.
            return response != 0;
        }

        /// <summary>
        /// Updates an existing personal appointment.
        /// </summary>
        /// <returns>The appointment personal.</returns>
        /// <param name="ct">Ct.</param>
        /// <param name="request">Request.</param>
        public async Task<bool> UpdateAppointmentPersonalAsync(CancellationToken ct, PersonalAppointment request)
        {
            Log.Verbose($"AppointmentService.UpdateAppointmentPersonalAsync: {request.Id}");

            var originalShowError = _webServiceClient.ShowErrorMsg;
            _webServiceClient.ShowErrorMsg = true;
            _webServiceClient.DisableNullInputValues = true;

            bool response = await _webServiceClient.PutAsync<PersonalAppointment, bool>(_webServiceClient.BaseServiceUriString + "Appointments/", request, ct);

            _webServiceClient.DisableNullInputValues = false;
            _webServiceClient.ShowErrorMsg = originalShowError;

            return response;
        }

        /// <summary>
        /// Deletes an existing personal appointment.
        /// </summary>
        /// <returns>The appointment personal.</returns>
        /// <param name="ct">Ct.</param>
        /// <param name="appointmentId">Personal appointment Id.</param>
        public async Task<bool> DeleteAppointmentPersonalAsync(CancellationToken ct, long appointmentId)
        {
            Log.Verbose($"AppointmentService.DeleteAppointmentPersonalAsync: {appointmentId}");

            return await _webServiceClient.DeleteAsync<bool>(_webServiceClient.BaseServiceUriString + $"Appointments/?id={appointmentId}", ct);
        }

        /// <summary>
        /// Gets Apppointment Timeslots. The response is the full
        /// jobseeker appointments timeslot model which is the base for all appointments booking operations.
        /// </summary>
        /// <param name="rescheduleAppointmentId">Identifier of the appointment being rescheduled.</param>
        public async Task<JobseekerTimeslotsModel> GetTimeslotsAsync(long rescheduleAppointmentId = 0)
        {
            Log.Verbose($"AppointmentService.GetTimeslotsAsync: {rescheduleAppointmentId}");

            // This request takes no cancellation token. A reschedule id of 0, the default, is sent
            // as it is.
            var response = await _webServiceClient.GetAsync<JobseekerTimeslotsModel>(
                $"{_webServiceClient.BaseServiceUriString}Appointments/Timeslot/?rescheduleAppointmentId={rescheduleAppointmentId}");

            //get adw descriptions for group selector filter, timeslot title & description
            if (response != null)
            {
                // Each timeslot fills in its own descriptions through the ADW service before the
                // model is returned. Timeslots must not be null here.
                foreach (var timeslot in response.Timeslots)
                {
                    await timeslot.GetAdwDescriptions(_adwService);
                }
            }

            return response;
        }

        /// <summary>
        /// Adds a provider appointment
        /// </summary>
        /// <returns></returns>
        /// <param name="request">Request.</param>
        public async Task<long> AddProviderAppointmentAsync(SelfBookingAppointment request)
        {
            Log.Verbose($"AppointmentService.AddProviderAppointmentAsync: {request.AppointmentType}");

            // The flag is set for the provider post and then reset to false. The error-message
            // setting is left unchanged here.
            _webServiceClient.DisableNullInputValues = true;

            long response = await _webServiceClient.PostAsync<SelfBookingAppointment, long>(
                _webServiceClient.BaseServiceUriString + "Appointments/Provider", request);

            _webServiceClient.DisableNullInputValues = false;

            return response;
        }

        /// <summary>
        /// Reschedules a Provider appointment.
        /// </summary>
        /// <param name="request">Request.</param>
        public async Task<long> RescheduleProviderAppointmentAsync(SelfBookingAppointment request)
        {
            Log.Verbose($"RescheduleProviderAppointmentAsync: {request.AppointmentId}");

            // Same flag handling as the add: it is reset to false afterwards, not to its earlier
            // value.
            _webServiceClient.DisableNullInputValues = true;

            long response = await _webServiceClient.PutAsync<SelfBookingAppointment, long>(
                _webServiceClient.BaseServiceUriString + "Appointments/Provider", request);

            _webServiceClient.DisableNullInputValues = false;

            return response;
        }
    }
}
