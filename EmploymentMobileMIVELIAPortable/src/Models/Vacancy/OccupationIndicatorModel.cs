/*
 * One occupation indicator: data and description strings tagged with an OccupationIndicatorType.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    public class OccupationIndicatorModel
    {
        public string Data { get; set; }

        public string Description { get; set; }

        public OccupationIndicatorType IndicatorType { get; set; }
    }
}
