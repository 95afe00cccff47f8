/*
 * Carries the title, description, message type and banner type of a points information banner.
 */
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class PointsInformationBanner
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public MessageType MessageType { get; set; }
        public string PointsInformationBannerType { get; set; }
    }
}
