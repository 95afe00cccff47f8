/*
 * Wraps a VacancyModel with its age in days, its job prospects, a stats update string and
 * closed-vacancy details.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    public class VacancyResult
    {
        public VacancyModel VacancyModel { get; set; }

        public int DaysOld { get; set; }

        public JobProspectModel JobProspect { get; set; }

        public string JobStatsUpdate { get; set; }

        public ClosedVacancyModel ClosedVacancy { get; set; }
    }
}
