/*
 * Write-only properties a presenter pushes into one upload row: path, status, message and button
 * visibility.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IDocumentUploadItemView
    {
        string FilePath { set; }
        DocumentUploadStatus Status { set; }
        string StatusMessage { set; }
        bool TryAgainVisible { set; }
        bool DeleteButtonVisible { set; }
    }
}
