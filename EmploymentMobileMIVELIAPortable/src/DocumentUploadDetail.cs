/*
 * Describes a document queued for upload and copies its path and status onto an item view. The
 * status message and which buttons show are derived from the status.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public class DocumentUpload
    {
	public string FilePath { get; set; }

	public string FileType { get; set; }

        public DocumentUploadStatus UploadStatus { get; set; }
    }

    public static class DocumentUploadExtension
    {
            public static void BindView(this DocumentUpload item, IDocumentUploadItemView itemView)
            {
                itemView.FilePath = item.FilePath;
                itemView.Status = item.UploadStatus;
                // Failed shows "Failed to send"; any other status shows its enum name, so Pending
                // shows "Pending".
                itemView.StatusMessage = item.UploadStatus == DocumentUploadStatus.Failed ? "Failed to send" : item.UploadStatus.ToString();
                // Retry is offered only for Failed.
                itemView.TryAgainVisible = item.UploadStatus == DocumentUploadStatus.Failed;
                // Delete is offered for Pending, Sending and Failed; other statuses hide it.
                itemView.DeleteButtonVisible = item.UploadStatus == DocumentUploadStatus.Pending ||
                       item.UploadStatus == DocumentUploadStatus.Failed ||
                       item.UploadStatus == DocumentUploadStatus.Sending;
            }
    }
}
