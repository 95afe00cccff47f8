/*
 * Describes a PDF to display: its file and title, an optional button, and the recipient address,
 * subject and attachment name and MIME type for emailing it.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public class PdfModel
    {
        public string PDFFile { get; set; }
        public string Title { get; set; }
        public string ButtonText { get; set; }
        public bool ShowButton { get; set; }
        public string EmailToAddress { get; set; }
        public string EmailSubject { get; set; }
        /// <summary>
        /// EmailAttachFilename and EmailAttachMime describe the attachment when the PDF is sent by
        /// email.
        /// </summary>
        public string EmailAttachFilename { get;set; }
        public string EmailAttachMime { get; set; }
    }
}
