/*
 * Digital volunteer categories, each with a readable text in a Description attribute. Undefined
 * (0) is the default and means a non-digital job seeker. None (3) is a separate value for someone
 * who is not a volunteer.
 */
namespace Employment.Mobile.Base.Portable.Models.Digital
{
    public enum DigitalVolunteerType
    {
        [System.ComponentModel.Description("A non digital jobseeker")]
        Undefined = 0,

        [System.ComponentModel.Description("Online Employment Services Trial Volunteer")]
        OESTV = 1,

        [System.ComponentModel.Description("New Employment Services Trial (Digital) Volunteer")]
        DV = 2,

        [System.ComponentModel.Description("Not a Volunteer")]
        None = 3,
    }
}
