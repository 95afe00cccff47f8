/*
 * Tracks a completed count against a maximum allowed and derives the remainder, which never drops
 * below zero.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public class ParticipantInitiatedTransferLimit
    {
        public int Completed { get; set; }

        public int MaximumAllowed { get; set; }

        [JsonIgnore]
        public int Remaining
        {
            get
            {
                // MaximumAllowed 3 with Completed 1 gives 2. With Completed 5 it gives -2, which
                // is clamped to 0.
                var remaining = MaximumAllowed - Completed;
                return remaining >= 0 ? remaining : 0;
            }
        }
    }
}
