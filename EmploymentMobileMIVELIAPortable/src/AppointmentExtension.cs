/*
 * Turns a self-booking appointment model into the stored Appointment type and builds HTML
 * confirmation text for booking and rescheduling. All three templates share placeholders: {0} is
 * the start date and time, {1} the location and {2} the contact phone. Each is formatted with the
 * invariant culture, so month names and AM/PM markers don't depend on the device.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Appointment;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Globalization;

namespace Employment.Mobile.MIVELIA.Portable
{
    public static class AppointmentExtension   
    {
	   /// <summary>
	   /// {0} appears twice with different format strings, so date and time come from one argument.
	   /// For example, 3 May 2024 14:30 renders as "03 May 2024 at 02:30 PM".
	   /// </summary>
	   const string _bookingConfirmationMessage =  @"<p>Your appointment will be booked for {0:dd MMMM yyyy} at {0:hh:mm tt} and will take place at {1}. </p><p>If you can’t attend please phone {2}.</p>";

       const string _rescheduleNonCompellableConfirmationMessage = @"<p>Your appointment will be rescheduled to {0:dd MMMM yyyy} at {0:hh:mm tt} and will take place at {1}.</p><p> If you can’t attend please phone {2}.</p>";

       const string _rescheduleCompellableConfirmationMessage = @"<p>To complete this reschedule please confirm you understand the following:</p><h1>Appointment details</h1><p><span class='ListItem'><strong>Date:</strong> {0:dd MMMM yyyy}</span><span class='ListItem'><strong>Time:</strong> {0:hh:mm tt}</span><span class='ListItem'><strong>Location:</strong> {1}</span></p><p>Purpose: Discuss mutual obligation requirements. Review and accept Job Plan if required.</p><p>This is a notice under social security law. If you don’t attend this appointment, and don’t accept a Job Plan if required, your payment may be stopped or you may lose money.<br/>If you can’t attend for any reason, you need to contact your provider before the appointment start time on {2} to let them know the reason why you can’t attend. Failure to do this can lead to your payment being stopped or you losing money, even if you have a good reason for not attending.";

		/// <summary>
		/// Category is fixed to "PROV". The start goes through StartDateTimeString, so it is turned
		/// into text and parsed back by Appointment's setter, which also sets StartTime.
		/// </summary>
		public static Appointment ToAppointment(this SelfBookingAppointment model)
        {
	        return new Appointment
	        {
		        Category = "PROV", 
                Type = model.AppointmentType, 
                Title = model.AppointmentType, 
                StartDateTimeString = model.StartDateTime.ToString(),
		        Duration = Convert.ToInt32(model.EndDateTime.Subtract(model.StartDateTime).TotalMinutes),
		        Format = model.Format,
		        Location = model.Location,
		        ContactName = model.ContactName, 
                ContactPhone = model.ContactPhone,
                Id = model.AppointmentId, 
                NotificationDateString = DateTimeHelper.CurrentDate.ToString(),
                CreationMethod = model.CreationMethod, 
                IsCompellable = model.IsCompellable
	        };
        }

        public static string GetBookingConfirmationMessage(this SelfBookingAppointment model)
        {
			return string.Format(CultureInfo.InvariantCulture, _bookingConfirmationMessage, model.StartDateTime, model.Location, model.ContactPhone);
        }

        public static string GetRescheduleNonCompellableConfirmationMessage(this SelfBookingAppointment model)
        {
			return string.Format(CultureInfo.InvariantCulture, _rescheduleNonCompellableConfirmationMessage, model.StartDateTime, model.Location, model.ContactPhone);
        }

        public static string GetRescheduleCompellableConfirmationMessage(this SelfBookingAppointment model)
        {
			return string.Format(CultureInfo.InvariantCulture, _rescheduleCompellableConfirmationMessage, model.StartDateTime, model.Location, model.ContactPhone);
        }
    }
}
