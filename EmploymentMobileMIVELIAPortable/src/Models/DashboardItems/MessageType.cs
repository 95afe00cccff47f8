/*
 * Message kinds numbered in declared order, from Success at 0 to FYI at 6.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.DashboardItems
{
    public enum MessageType
    {
        Success,
        Information,
        Emergency,
        Warning,
        // Points information banner types
        Alert,
        Critical,
        FYI
    }
}
