/*
 * One licence entry: type, state and description as strings.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Vacancy
{
    public class LicenceItemModel
    {
        public string LicenceType { get; set; }

        public string LicenceState { get; set; }

        public string LicenceDescription { get; set; }
    }
}
