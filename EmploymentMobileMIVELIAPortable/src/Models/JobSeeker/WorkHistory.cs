/*
 * Work entry with employer, title, description, optional dates, industry code and optional
 * activity and referral ids; ToString renders it as one line.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public class WorkHistory
    {
        public int WorkHistoryId { get; set; }
        public string EmployerName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string IndustryCode { get; set; }
        public long? ActivityId { get; set; }
        public long? ReferralId { get; set; }
        public bool IsUpdated { get; set; }

        public override string ToString()
        {
            // A missing DateFrom leaves nothing after "from", and a missing DateTo prints
            // "Present". The "/" in the format is the culture's date separator, so some cultures
            // print dots or dashes instead.
            return Title + " @ " + EmployerName
                + " from " + (DateFrom.HasValue ? DateFrom.Value.ToString("dd/MM/yyyy") : null)
                + " to " + (DateTo.HasValue ? DateTo.Value.ToString("dd/MM/yyyy") : "Present");
        }
    }
}
