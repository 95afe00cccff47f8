using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    /// <summary>
    /// Details shown when confirming an appointment.
    /// </summary>
    public class AppointmentConfirmationDetails
    {
        /// <summary>
        /// Gets or sets the Sessions.
        /// </summary>
        public List<AppointmentSession> Sessions { get; set; }

        /// <summary>
        /// Gets or sets the Conditions.
        /// </summary>
        public string Conditions { get; set; }
    }
}
