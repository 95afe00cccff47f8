/*
 * Two-letter string codes for the digital service levels, usable as constants in switch cases.
 */
namespace Employment.Mobile.Base.Portable.Models.Digital
{
    public static class DigitalServiceLevelCode
    {
        public const string DigitalPlus = "DP";
        public const string DigitalFirst = "DF";
        public const string DigitalVolunteer = "DV";
    }
}
