// Stand-in for Microsoft.AppCenter.Analytics.Analytics (Microsoft.AppCenter.Analytics package):
// the project only names it as a service for AppCenter.Start.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
