/*
 * Defines the fixed set of personal event type codes as constants and exposes them all in one
 * read-only list. Every constant appears in the list exactly once, twelve in total, but in a
 * different order from the declarations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Employment.Mobile.MIVELIA.Portable.Models.Appointment
{
    /*Because we don't use heirachical dropdown items - we maintain a custom class for this dataset*/
    public class JobseekerPersonalEventTypes
    {
        /// <summary>
        /// These string codes are the values compared and stored, while the constant names are only
        /// for readability in code.
        /// </summary>
        public const string WorkingCasualRegularCode = "PRPW";
        public const string MedicalHealthAppointmentCode = "PRMH";
        public const string CaringResponsibilitiesCode = "PRFC";
        public const string CommunityServiceCode = "PRCS";
        public const string CulturalReligiousCode = "PRCR";
        public const string SchoolPickUpCode = "PRSP";
        public const string PublicTransportCode = "PRPT";
        public const string CourtCode = "PRLR";
        public const string SchoolEventInterviewCode = "PRSI";
        public const string JobInterviewCode = "PRJI";
        public const string PersonalEventOtherCode = "PRPE";
        public const string ChildActivityCode = "PRCA";

        /// <summary>
        /// Wrapping the list in ReadOnlyCollection makes Add or Remove throw NotSupportedException,
        /// so the shared static list cannot be changed at runtime. A new code must be added both as
        /// a constant and to this initializer.
        /// </summary>
        public static readonly IList<string> PersonalEventsList = new ReadOnlyCollection<string>(new List<string>
        {
            WorkingCasualRegularCode,
            SchoolPickUpCode,
            SchoolEventInterviewCode,
            PublicTransportCode,
            PersonalEventOtherCode,
            MedicalHealthAppointmentCode,
            JobInterviewCode,
            CulturalReligiousCode,
            CourtCode,
            CommunityServiceCode,
            CaringResponsibilitiesCode,
            ChildActivityCode
        });
    }
}
