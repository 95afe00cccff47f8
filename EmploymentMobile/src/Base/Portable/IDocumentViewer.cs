/*
 * Contract for showing a downloaded file by content type and copying a stream to downloads.
 */
using System.IO;

namespace Employment.Mobile.Base.Portable
{
    public interface IDocumentViewer
    {
        DownloadFile TemporaryDownloadFile { get; }
        void NavigateToFileContentTypeDisplay(DownloadFile file);
        void CopyStreamToDownloads(Stream stream, string pathUri);
    }
}
