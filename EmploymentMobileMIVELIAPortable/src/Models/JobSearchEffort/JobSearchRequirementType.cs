/*
 * String constants naming the two job search requirement types.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class JobSearchRequirementType
    {
        public const string PBAS = "PBAS";
        public const string JobSearchEffort = "JSE";
    }
}
