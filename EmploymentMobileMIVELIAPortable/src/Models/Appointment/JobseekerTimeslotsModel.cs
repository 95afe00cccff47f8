using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Appointment
{
    /*Used by the archive list provider*/
    public class JobseekerTimeslotsModel
    {
        /// <summary>
        /// Public fields, not properties, so serializers and binders that handle only properties
        /// will skip them.
        /// </summary>
        public string AppointmentType;
        public List<Timeslot> Timeslots;
    }
}
