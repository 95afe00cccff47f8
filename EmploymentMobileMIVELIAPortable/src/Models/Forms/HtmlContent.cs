/*
 * Carries a piece of HTML content and its title, with a flag saying whether the content is
 * encoded.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public class HtmlContent
    {
        public string Content { get; set; }
        public string Title { get; set; }
        public bool HtmlContentIsEncoded { get; set; }
    }
}
