/*
 * Holds appointment view models as a list under one date, with a display name derived from that
 * date.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.XForms.VMs.Appointments;

namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class AppointmentGroup : List<AppointmentVM>
    {        
        /// <summary>
        /// Computed on each read as two-digit day, abbreviated month and four-digit year, with the
        /// month name from the current culture.
        /// </summary>
        public string GroupName => GroupDate.ToString("dd MMM yyyy");
        public DateTime GroupDate { get; private set; }

        public AppointmentGroup(DateTime groupDate, List<AppointmentVM> appointments)
            : base(appointments)
        {
            GroupDate = groupDate;
        }

    }
}
