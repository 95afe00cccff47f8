/*
 * Holds the fields of one activity search hit, shared by list rows and, through ActivityDetails,
 * by the detail page.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.Activity
{
    public class ActivityModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Both dates are nullable; the HTML and list formatting render a missing date as an empty
        /// string.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int LocationSequence { get; set; }
        public string Suburb { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }
        /// <summary>
        /// Coordinates are nullable decimals, so an activity may carry no position.
        /// </summary>
        public decimal? Longitude { get; set; }
        public decimal? Latitude { get; set; }
    }
}
