/*
 * A text label paired with an icon string.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class SiteRating
    {
        public string Text { get; set; }

        public string Icon { get; set; }
    }
}
