/*
 * Dashboard exposing an account display name and a logout call.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobseekerDashboardView
    {
        string AccountDisplayName { get; set; }
        void Logout();
    }
}
