/*
 * Upload screen that the presenter fills with a message and a list, refreshing one row by position
 * and asking the view for file bytes.
 */
using Employment.Mobile.Base.Portable;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IDocumentUploadView : IBaseView
    {
        #region Public Properties

        string Message { set; }

        List<DocumentUpload> DocumentUploadList { set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Identifies the row by its position rather than by a DocumentUpload object.
        /// </summary>
        void UpdateStatus(int position);

        /// <summary>
        /// The platform view reads the file and returns its contents asynchronously.
        /// </summary>
        Task<byte[]> GetFileBytes(string filePath);

        #endregion
    }
}
