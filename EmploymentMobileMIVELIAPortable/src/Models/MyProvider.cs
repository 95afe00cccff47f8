/*
 * Details of one provider site: referral and commencement dates, names, contract and site
 * descriptions, contact channels, postal address, coordinates and a list of Pointers entries. It
 * has no logic, so values are only what callers assign.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    using System;
    using System.Collections.Generic;

    public class MyProvider
    {
        /// <summary>
        /// Non-nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime CommencementDate { get; set; }

        public DateTime ReferralDate { get; set; }

        public string SiteName { get; set; }

        public string Locality { get; set; }

        public string ProviderName { get; set; }

        public string ContractType { get; set; }

        public string ContractDescription { get; set; }

        public string SiteDescription { get; set; }

        public string ContactPhone { get; set; }

        public string ContactAgentFreecall { get; set; }

        public string Email { get; set; }

        public string Website { get; set; }

        public string Address { get; set; }

        public string Suburb { get; set; }

        public string State { get; set; }

        public string Postcode { get; set; }

        public bool HasHelpRequest { get; set; }

        public string SiteCode { get; set; }

        public string ManagedBy { get; set; }

        public string SpecialityType { get; set; }

        public string Location { get; set; }

        public Guid? MiveliaGoogleToken { get; set; }

        /// <summary>
        /// Coordinates are strings, so any numeric use needs parsing, and either one may be null or
        /// empty.
        /// </summary>
        public string GeoLat { get; set; }

        public string GeoLong { get; set; }

        /// <summary>
        /// Null until assigned; no list is created here.
        /// </summary>
        public List<Pointers> Pointers { get; set; }

        public bool? IsNest { get; set; }
    }
}
