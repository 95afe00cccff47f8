/*
 * Holds a file's raw bytes together with its type and name.
 */
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
    public class FileItem
    {
        public byte[] Data { set; get; }
        public string FileType { set; get; }
        public string FileName { set; get; }
    }
}
