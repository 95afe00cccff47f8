/*
 * Holds placement details for a site: its name, code, email, location, two dates and a referral
 * sequence number. Both dates are non-nullable, so unset ones stay DateTime.MinValue.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobSeekerPlacementDetail
    {
        public string SiteName { get; set; }

        public string SiteCode { get; set; }

        public string SiteEmailAddress { get; set; }

        public string LocationName { get; set; }

        public DateTime CommencementDate { get; set; }

        public DateTime ReferralDate { get; set; }

        public long ReferralSequenceNumber { get; set; }
    }
}
