/*
 * Key facts about a closed vacancy (id, occupation code, title, industry and location code), plus
 * a Message string.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    public class ClosedVacancyModel
    {
        public long VacancyId { get; set; }

        public string OccupationCode { get; set; }

        public string VacancyTitle { get; set; }

        public string Industry { get; set; }

        public string LocationCode { get; set; }

        public string Message { get; set; }
    }
}
