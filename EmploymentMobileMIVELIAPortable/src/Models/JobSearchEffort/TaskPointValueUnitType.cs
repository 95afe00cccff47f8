/*
 * String unit kinds for task point values: per each, per period and per type.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public static class TaskPointValueUnitType
    {
        public const string PerEach = "PerEach";
        public const string PerPeriod = "PerPeriod";
        public const string PerType = "PerType";
    }
}
