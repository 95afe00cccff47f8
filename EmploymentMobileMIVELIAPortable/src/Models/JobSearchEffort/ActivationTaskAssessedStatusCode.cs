/*
 * String constants for the assessed status codes; ActivationTask.IsAssessedState compares against
 * them without regard to case.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class ActivationTaskAssessedStatusCode
    {
        public const string Satisfactory = "SAT";
        public const string UnSatisfactory = "USAT";
        public const string PartiallySatisfactory = "PSAT";
    }
}
