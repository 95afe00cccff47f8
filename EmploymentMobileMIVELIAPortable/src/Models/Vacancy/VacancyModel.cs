/*
 * Full description of one job vacancy: address, contact, agent and employer fields, classification
 * codes, flags for special job kinds, and integrity and concurrency values. Most members are plain
 * properties, and the [JsonIgnore] members are computed or stored values that Newtonsoft.Json
 * skips. StreetAddress joins the three address lines with spaces, FullAddress adds the suburb and
 * state after commas, and ExpiryDescription formats ExpiryDate against DateTimeHelper.CurrentDate.
 * SpecialVacancySelectedItems is the one property with a backing field, and it never returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Employment.Mobile.SystemPortable.Helpers;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    public class VacancyModel
    {
        /// <summary>
        /// Backing field; it is null until SpecialVacancySelectedItems is first read or assigned.
        /// </summary>
        private IEnumerable<string> _specialVacancySelectedItems;

        /// <summary>
        /// Appends the suburb and then the state to StreetAddress, putting ", " before each only
        /// when text comes before it. Example: lines "12 High St" and "Level 2", suburb "Northside"
        /// and state "QLD" give "12 High St Level 2, Northside, QLD"; with no lines the result is
        /// "Northside, QLD", and with nothing set it is an empty string.
        /// </summary>
        [JsonIgnore]
        public string FullAddress
        {
            get
            {
                var fullAddress = StreetAddress;

                // The conditional operator binds more loosely than +, so the suburb and its
                // separator are added together, and only in the non-empty branch.
                fullAddress += string.IsNullOrEmpty(VacancySuburb)
                    ? string.Empty
                    : (string.IsNullOrEmpty(fullAddress)
                        ? string.Empty
                        : ", ") + VacancySuburb;
                // The separator for the state depends on the text built so far, so a state with
                // nothing before it comes back alone.
                return fullAddress + (string.IsNullOrEmpty(VacancyState)
                    ? string.Empty
                    : (string.IsNullOrEmpty(fullAddress)
                        ? string.Empty
                        : ", ") + VacancyState);
            }
        }

        [JsonIgnore]
        public string StreetAddress
        {
            get
            {
                var fullAddress = (string.IsNullOrEmpty(VacancyAddressLine1)
                                      ? string.Empty
                                      : VacancyAddressLine1 ?? "") ?? "";


                fullAddress += string.IsNullOrEmpty(VacancyAddressLine2)
                    ? string.Empty
                    : (string.IsNullOrEmpty(fullAddress)
                        ? string.Empty
                        : " ") + VacancyAddressLine2;


                return fullAddress + (string.IsNullOrEmpty(VacancyAddressLine3)
                    ? string.Empty
                    : (string.IsNullOrEmpty(fullAddress)
                        ? string.Empty
                        : " ") + VacancyAddressLine3);
            }
        }

        /// <summary>
        /// Compares the date part of ExpiryDate with DateTimeHelper.CurrentDate. When it is not
        /// earlier, the date is shown as a two-digit day, the full month name and a four-digit
        /// year, with the month name following the current culture; otherwise the result is "N/A".
        /// </summary>
        [JsonIgnore]
        public string ExpiryDescription
        {
            get
            {
                return ExpiryDate.Date >= DateTimeHelper.CurrentDate ? ExpiryDate.ToString("dd MMMM yyyy") : "N/A";
            }
        }

        /// <summary>
        /// Settable, but Newtonsoft.Json skips it in both directions, so its value comes only from
        /// assignment in code.
        /// </summary>
        [JsonIgnore]
        public bool IsViewed { get; set; }

        /// <summary>
        /// True only when VacancyType equals "IN", ignoring case, so "in" also counts; the
        /// null-or-empty check runs first, so a missing type gives false instead of throwing.
        /// </summary>
        [JsonIgnore]
        public bool IsInternship =>
            !string.IsNullOrEmpty(VacancyType) &&
            VacancyType.Equals("IN", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The getter stores and returns a new empty List&lt;string&gt; whenever the field is null,
        /// so it never returns null, even right after null is assigned.
        /// </summary>
        public IEnumerable<string> SpecialVacancySelectedItems
        {
            get { return _specialVacancySelectedItems ?? (_specialVacancySelectedItems = new List<string>()); }
            set { _specialVacancySelectedItems = value; }
        }

        /// <summary>
        /// XmlArrayItem(IsNullable = false) stops XmlSerializer from writing null entries as nil
        /// elements; the array itself is null until assigned.
        /// </summary>
        [XmlArrayItem(IsNullable = false)]
        public LicenceItemModel[] Licences { get; set; }
        public bool IsFavourite { get; set; }

        public bool IsHarvest { get; set; }
        public bool IsCommission { get; set; }
        public bool IsBusiness { get; set; }
        public bool IsApprentice { get; set; }
        public bool IsWorkExperienceJob { get; set; }

        public bool IsDefenceJob { get; set; }

        /// <summary>
        /// Selects which description VacancySearchModel.PhoneticText returns.
        /// </summary>
        public bool IsExternalJob { get; set; }

        public string AnszcoCode { get; set; }

        public string Source { get; set; }

        public string OrganisationCode { get; set; }

        public string SiteCode { get; set; }

        public string EmployerId { get; set; }

        public string VacancyTitle { get; set; }

        public string Industry { get; set; }

        public string OccupationCode { get; set; }

        public string UserDefinedVacancyID { get; set; }

        public string VacancyAddressLine1 { get; set; }

        public string VacancyAddressLine2 { get; set; }

        public string VacancyAddressLine3 { get; set; }

        /// <summary>
        /// Feeds FullAddress here, and Keywords and PhoneticHighPriorityText in VacancySearchModel.
        /// </summary>
        public string VacancySuburb { get; set; }

        public string VacancyState { get; set; }


        public string VacancyPostCode { get; set; }


        public string VacancyLatitude { get; set; }

        public string VacancyLongitude { get; set; }

        public string VacancyGNAFId { get; set; }

        public string MatchScore { get; set; }

        public string VacancyDescription { get; set; }

        public string VacancyAnnotatedDescription { get; set; }

        /// <summary>
        /// IsInternship tests this value for "IN".
        /// </summary>
        public string VacancyType { get; set; }

        public int? PositionLimit { get; set; }

        public string WorkType { get; set; }

        public string Duration { get; set; }

        public DateTime ExpiryDate { get; set; }

        public string HowToApplyCode { get; set; }

        public string ContactName { get; set; }

        public string ContactPhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the ContactMobile.
        /// </summary>
        public string ContactMobile { get; set; }

        public string ContactFaxNumber { get; set; }

        public string ContactEmailAddress { get; set; }

        public string ContactAddressLine1 { get; set; }

        public string ContactAddressLine2 { get; set; }

        public string ContactAddressLine3 { get; set; }

        public string ContactAddressSuburb { get; set; }

        public string ContactAddressState { get; set; }

        public string ContactAddressPostcode { get; set; }

        public string JobHoursDescription { get; set; }

        public bool IsIndigenousJob { get; set; }

        public string RelativeLogoUrl { get; set; }

        public bool AnticipatedVacancyFlag { get; set; }

        public string Salary { get; set; }

        public string StateCode { get; set; }

        public string StatusCode { get; set; }

        public string Status { get; set; }

        public int? PositionsAvailable { get; set; }

        public string AreaDisplayCode { get; set; }

        public string AgentName { get; set; }

        public string AgentContactName { get; set; }

        public string AgentPhoneContactNumber { get; set; }

        public string AgentFaxNum { get; set; }

        public string AgentEmailAddr { get; set; }

        public string AnticipatedToStart { get; set; }

        public string PlacementType { get; set; }

        public string WebsiteUrl { get; set; }

        public int WebIntegrityControlNumber { get; set; }

        public bool VacancyAddressADWOverrideFlag { get; set; }


        public long ViewCount { get; set; }

        public bool IsNewJob { get; set; }

        public string Tenure { get; set; }

        public int VacancyAgentId { get; set; }

        public int VacancyAddressId { get; set; }

        public string ContractCode { get; set; }

        public string NetDisplayType { get; set; }

        public long? SourceVacancyId { get; set; }

        public int? EmployerTemplateId { get; set; }

        public long? BrokerEmployerId { get; set; }

        public long VacancyId { get; set; }

        /// <summary>
        /// The integrity numbers and concurrency-check strings for details, agent, contact and
        /// address are only stored here; nothing in this class compares or updates them.
        /// </summary>
        public int IntegrityControlNumber { get; set; }

        public string ConcurrencyCheckValue { get; set; }

        public int DetailsIntegrityControlNumber { get; set; }

        public int AgentIntegrityControlNumber { get; set; }

        public int ContactIntegrityControlNumber { get; set; }

        public string ContactConcurrencyCheckValue { get; set; }

        public int ContactAddressIntegrityControlNumber { get; set; }

        public string AddressConcurrencyCheckValue { get; set; }

        public DateTime DisplayFromDate { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string EmployerName { get; set; }

        public string ESACode { get; set; }

        public string BrokerName { get; set; }

        public string HostName { get; set; }
    }
}
