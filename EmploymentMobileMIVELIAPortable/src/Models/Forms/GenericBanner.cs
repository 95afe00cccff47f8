/*
 * Configures a general-purpose banner: its icon, hex colour strings, title and description, its
 * dismissal settings and type, and an untyped payload for the caller.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public class GenericBanner
    {
        public string Icon { get; set; }

        /// <summary>
        /// The four colour properties start with fixed hex-string defaults that callers can
        /// override one by one.
        /// </summary>
        public string BackgroundColorHex { get; set; } = "#F9F0DF";
        public string IconColorHex { get; set; } = "#128607";
        public string TitleTextColorHex { get; set; } = "#191919";
        public string DescriptionTextColorHex { get; set; } = "#555555";

        public string BannerTitle { get; set; }
        public string BannerDescription { get; set; }

        public bool IsDismissable { get; set; }
        public string AccessibleTextForDismiss { get; set; }
        public string BannerType { get; set; }

        /// <summary>
        /// Starts as true, so a new banner counts as dismissed until a caller sets this to false.
        /// </summary>
        public bool IsDismissed { get; set; } = true;

        /// <summary>
        /// Untyped object; callers must cast it back to whatever type they stored in it.
        /// </summary>
        public object DataModel { get; set; }

    }
}
