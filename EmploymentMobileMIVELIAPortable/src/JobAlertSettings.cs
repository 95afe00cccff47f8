/*
 * Holds job alert preferences and defines equality on them. Two settings match when both are
 * disabled, or when both are enabled with the same alert method; JobAlertExists and
 * JobAlertFrequency are never compared.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobAlertSettings
    {
        public bool JobAlertExists { get; set; }
        public bool JobAlertEnabled { get; set; }
        public string JobAlertMethod { get; set; }
        public string JobAlertFrequency { get; set; }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var isEqual = false;

            if ((obj is JobAlertSettings compareJobAlert) && (compareJobAlert != null) && (JobAlertEnabled == compareJobAlert.JobAlertEnabled))
            {
                isEqual = true;

                if (JobAlertEnabled)
                {
                    // string.Equals is ordinal and case-sensitive here, so methods that differ
                    // only in letter case count as different.
                    isEqual = JobAlertMethod.Equals(compareJobAlert.JobAlertMethod);
                }
            }

            return isEqual;
        }
    }
}
