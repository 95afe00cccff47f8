namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Download progress in bytes; with an unknown total (0 or less) the percentage stays 0.
    /// </summary>
    public class ProgressDownloadBytes : IProgressStatus
    {
        public ProgressDownloadBytes(long received, long total)
        {
            Received = received;
            Total = total;
        }

        public long Total { get; }
        public long Received { get; }
        public int PercentCompleted => Total > 0 ? (int)(Received * 100 / Total) : 0;
        public bool IsCompleted => Total > 0 && Received >= Total;
    }
}
