/*
 * Appointment operations: listing appointments and their notifications, downloading a notification
 * file, changing personal appointments, and booking or rescheduling provider appointments against
 * available timeslots.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Appointment;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IAppointmentService
    {
       /// <summary>
       /// Cancellable calls take the token first, ahead of any request object.
       /// </summary>
       Task<List<Appointment>> GetAppointmentListAsync(CancellationToken ct);

       Task<AppointmentNotification[]> GetAppointmentNotificationListAsync(CancellationToken ct, Appointment request);

       Task<DownloadFile> GetFileAppointmentNotificationAsync(string tempFileName, long printRequestId);

       Task<bool> AddAppointmentPersonalAsync(CancellationToken ct, PersonalAppointment request);

       Task<bool> UpdateAppointmentPersonalAsync(CancellationToken ct, PersonalAppointment request);

       Task<bool> DeleteAppointmentPersonalAsync(CancellationToken ct, Int64 appointmentId);

       /// <summary>
       /// The id defaults to 0 when no appointment is being rescheduled.
       /// </summary>
       Task<JobseekerTimeslotsModel> GetTimeslotsAsync(long rescheduleAppointmentId = 0);

       /// <summary>
       /// Returns a long rather than a success flag, unlike the personal appointment calls.
       /// </summary>
       Task<long> AddProviderAppointmentAsync(SelfBookingAppointment request);

       Task<long> RescheduleProviderAppointmentAsync(SelfBookingAppointment request);
    }
}
