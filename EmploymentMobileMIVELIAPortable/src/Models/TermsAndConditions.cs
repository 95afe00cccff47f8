/*
 * A file name and an accept message, both plain strings.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class TermsAndConditions
    {
        public string Filename { get; set; }

        public string AcceptMessage { get; set; }
    }
}
