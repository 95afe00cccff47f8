namespace Employment.Mobile.MIVELIA.AndroidUI
{
    /// <summary>
    /// Names of the analytics events and their parameters sent through ITrackService by the
    /// Android screens.
    /// </summary>
    public static class AnalyticsConstants
    {
        public static class Events
        {
            public const string FAVOURITE_VACANCY_CHANGE = "favourite_vacancy_change";
        }

        public static class CustomDimensions
        {
            public const string ACTION = "action";
            public const string VACANCY_ID = "vacancy_id";
            public const string OPERATION = "operation";
        }
    }
}
