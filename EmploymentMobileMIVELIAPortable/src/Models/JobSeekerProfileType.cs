/*
 * Unlike ProfileVisibility, Private here is 1, after None at 0.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public enum JobSeekerProfileType
    {
        None,
        Private,
        Public
    }
}
