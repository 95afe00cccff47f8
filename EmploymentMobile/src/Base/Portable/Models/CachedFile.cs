/*
 * Holds a file as either bytes or text; each constructor sets one form and leaves the other null.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public class CachedFile
    {
        public CachedFile(byte[] aFile)
        {
            FileAsBytes = aFile;
        }

        public CachedFile(string aFile)
        {
            FileAsString = aFile;
        }

        public byte[] FileAsBytes { get; private set; }
        public string FileAsString { get; private set; }
    }
}
