/*
 * Setting key strings whose values differ from the identifiers: the Url_ prefixes drop, User_
 * loses its underscore, and both details keys gain Share, as in ShareJobDetails.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public static class SettingsKey
    {
        public const string Url_ProviderDetails = "ShareProviderDetails";
		public const string Url_JobDetails = "ShareJobDetails";
        public const string Url_ProviderDocument = "ProviderDocument";
        public const string Url_ProviderStarRatingFactSheet = "ProviderStarRatingFactSheet";
        public const string User_AccountCalendar = "UserAccountCalendar";
    }
}
