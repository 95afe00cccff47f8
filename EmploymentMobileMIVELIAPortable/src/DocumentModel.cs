/*
 * Declares the upload states of a document, with fixed numeric values, and the EppItemImage
 * states.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public enum DocumentUploadStatus
    {
        Pending = 0,
        Sending = 1,
        Sent = 2,
        Failed = 3
    }

    public enum EppItemImage
    {
        None,
        New,
        Read,
        Withdrawn,
        Approved
    }
}
