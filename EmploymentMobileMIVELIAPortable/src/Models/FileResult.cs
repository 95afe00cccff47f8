/*
 * Holds file bytes with a content type and a name to use when downloading.
 */
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class FileResult
    {
        public byte[] FileContents { get; set; }
        public string ContentType { get; set; }
        public string FileDownloadName { get; set; }

    }
}
