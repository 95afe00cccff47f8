/*
 * Carries a job seeker's registration record: names, contact channels, postal and residential
 * addresses, login and challenge fields, status codes and flags, key dates, digital-service info
 * and contract referrals. Each phone and the fax is split into an area code and a number. The
 * email, home phone and mobile carry their own ids; the work phone and fax do not.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Models.Digital;
using Employment.Mobile.Base.Portable.Models.JobSeeker;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
    public class JobseekerRegistrationDetails
    {
        public bool IsCompellable { get; set; }
        public bool IsPBAS { get; set; }
        public bool HasAccessToParticipationHistory { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string PreferredName { get; set; }
        public string EmailAddress { get; set; }
        public int EmailId { get; set; }
        public string EmailType { get; set; }
        public string Website { get; set; }
        public string FaxAreaCode { get; set; }
        public string FaxNumber { get; set; }
        public string HomePhoneAreaCode { get; set; }
        public string HomePhoneNumber { get; set; }
        public int HomePhoneId { get; set; }
        public string WorkPhoneAreaCode { get; set; }
        public string WorkPhoneNumber { get; set; }
        public string MobilePhoneNumber { get; set; }
        public int MobilePhoneId { get; set; }
        /// <summary>
        /// Integrity control numbers appear here for the record and again further down for the
        /// residential address, which also has its own sequence number.
        /// </summary>
        public long IntegrityControlNumber { get; set; }
        /// <summary>
        /// Postal and residential addresses each take three lines plus suburb, state and postcode,
        /// all as separate strings.
        /// </summary>
        public string PostalAddress1 { get; set; }
        public string PostalAddress2 { get; set; }
        public string PostalAddress3 { get; set; }
        public string PostalAddressSuburb { get; set; }
        public string PostalAddressState { get; set; }
        public string PostalAddressPostCode { get; set; }
        public string ResidentialAddress1 { get; set; }
        public string ResidentialAddress2 { get; set; }
        public string ResidentialAddress3 { get; set; }
        public string ResidentialAddressSuburb { get; set; }
        public string ResidentialAddressState { get; set; }
        public string ResidentialAddressPostCode { get; set; }
        public long JobSeekerId { get; set; }
        public string Username { get; set; }
        public string PIN { get; set; }
        public string CRN { get; set; }
        public string ChallengeQuestion1 { get; set; }
        public string ChallengeQuestion2 { get; set; }
        public string ChallengeAnswer1 { get; set; }
        public string ChallengeAnswer2 { get; set; }
        public string NotificationOption { get; set; }
        /// <summary>
        /// These flag fields are strings, not bools, unlike IsCompellable, Sensitive and
        /// HomePhoneDisclosureFlag.
        /// </summary>
        public string JmoRegisteredFlag { get; set; }
        public string NewApprenticeshipFlag { get; set; }
        public string RegistrationStatus { get; set; }
        public string ActiveStatus { get; set; }
        public string AlternateIdPassword { get; set; }
        public string GenderIndicator { get; set; }
        public string InterpreterLanguageCode { get; set; }
        public string Title { get; set; }
        public string SpiIndicator { get; set; }
        public string JobSeekerType { get; set; }
        public bool Sensitive { get; set; }
        public bool HomePhoneDisclosureFlag { get; set; }
        /// <summary>
        /// These dates are not nullable, so an absent value reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public DateTime JssoExpiry { get; set; }
        public DateTime SpiPeriodStartDate { get; set; }
        public DigitalJobSeekerInfo DigitalJobSeekerInfo { get; set; }
        public long ResidentialAddressIntegrityControlNumber { get; set; }
        public long ResidentialAddressSequenceNumber { get; set; }

        /// <summary>
        /// This List has no initializer, so it is null until set.
        /// </summary>
        public List<ContractReferral> ContractReferrals { get; set; }



    }
}
