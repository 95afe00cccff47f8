/*
 * One document identified by a Guid and tied to OrgCode and SiteCode, with a title, a file
 * extension and tags held as one string.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class ProviderServiceDeliveryPlanDocument
    {
        public Guid Id { get; set; }

        public string OrgCode { get; set; }

        public string SiteCode { get; set; }

        public string Title { get; set; }

        public string Extension { get; set; }

        public string Tags { get; set; }
    }
}
