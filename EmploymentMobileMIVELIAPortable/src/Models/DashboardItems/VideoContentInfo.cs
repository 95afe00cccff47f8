/*
 * Describes one video item: its resource id, the video source URL, related content text and
 * whether it has been viewed.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.DashboardItems
{
    public class VideoContentInfo
    {
        public string ResourceId { get; set; }
        public bool Viewed { get; set; }
        public string Content { get; set; }
        public string VideoSourceUrl { get; set; }
    }
}
