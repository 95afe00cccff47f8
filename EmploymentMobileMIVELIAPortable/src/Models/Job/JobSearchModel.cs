/*
 * Pairs free-text keywords with a Location as the input of a job search.
 */
using Employment.Mobile.Base.Portable.Models.Addresses;

namespace Employment.Mobile.MIVELIA.Portable.Models.Job
{
    public class JobSearchModel
    {
        public string Keywords { get; set; }
        public Location Location { get; set; }
    }
}
