/*
 * Progress snapshot: percent done, completion flag, and total and received counts.
 */
namespace Employment.Mobile.Base.Portable
{
    public interface IProgressStatus
    {
        int PercentCompleted { get; }
        bool IsCompleted { get; }
        long Total { get; }
        long Received { get; }
    }
}
