/*
 * Declares platform file hooks: opening a downloaded file, listing the file types accepted for a
 * FileRequestType, and converting a HEIC image given its path.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.Helpers
{
    public interface IFileBrowseHelper
    {
        bool OpenDocument(DownloadFile downloadFile);
        string[] GetAcceptableFileTypes(FileRequestType fileRequestType);
        string ConvertImageFromHeic(string filePath);
    }
}
