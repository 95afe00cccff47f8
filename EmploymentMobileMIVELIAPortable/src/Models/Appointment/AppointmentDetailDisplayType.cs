/*
 * Layout kinds for appointment details; None is the default zero value.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Appointment
{
    public enum AppointmentDetailDisplayType
    {
        None,
        Default,
        Personal,
        Activity
    }
}
