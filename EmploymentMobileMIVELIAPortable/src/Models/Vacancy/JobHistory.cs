/*
 * Per-job history: nullable viewed and favourite flags with their times, an expiry and a title;
 * JobFavouriteDate alone is non-nullable and reads as DateTime.MinValue when unset.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    using System;

    public class JobHistory
    {
        public int JobHistoryId { get; set; }

        public long JobID { get; set; }

        public bool? IsViewed { get; set; }

        public DateTime? ViewedOn { get; set; }

        public bool? IsFavourite { get; set; }

        public DateTime JobFavouriteDate { get; set; }

        public DateTime? ExpiryDate { get; set; }

        public string JobTitle { get; set; }
    }

}
