/*
 * Profile visibility levels with fixed values, from Private at 0 to Public at 2.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public enum ProfileVisibility
    {
        Private = 0,
        EmployersOnly = 1,
        Public = 2
    }
}
