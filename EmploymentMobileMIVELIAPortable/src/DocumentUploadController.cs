/*
 * Collects files the user picks, tracks each one's upload status, and uploads them one at a time
 * as document evidence against the request id passed in from the link. InitializeView must run
 * first because it creates the list that AddPhoto, DeletePhoto and the send methods index into,
 * and it hands that list to the view. SendPhotos picks out every Pending or Failed entry and
 * passes each position to SendDocument. SendDocument reads the bytes through the view, builds a
 * titled DocumentEvidence with GetFileBinaryToUpload, and records Sent or Failed. The job seeker's
 * details are shared state: InitializeData loads them, or the send methods load them when still
 * null, and they supply the name used in each file title.
 */
using Employment.Mobile.MIVELIA.Portable.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class DocumentUploadController
    {
        readonly IDocumentUploadView view;
        /// <summary>
        /// Set only when the view also implements IAuthenticatedBaseView, and it decides whether
        /// jobSeekerWS is resolved; SendDocument uses jobSeekerWS for the actual upload.
        /// </summary>
        IAuthenticatedBaseView authView;
        IJobSeekerService jobSeekerWS;
        IConnectivityService connectivityService;
        IMessageService messageService;
        /// <summary>
        /// Link data from InitializeView, sent with every upload as the request the documents
        /// belong to.
        /// </summary>
        string requestId;

        List<DocumentUpload> list;
        JobSeeker.JobSeeker jobSeekerDetails;
        /// <summary>
        /// Produces given name, surname and the current date as yyyy_MM_dd, joined by underscores;
        /// SendDocument then appends a 1-based position, so the item at index 2 gets a title ending
        /// in "_3".
        /// </summary>
        string fileNameTemplate = "{0}_{1}_{2:yyyy_MM_dd}";

        public DocumentUploadController(IDocumentUploadView view)
        {
            this.view = view;

            //initialise data members.
            this.authView = this.view as IAuthenticatedBaseView;
            if (this.authView != null)
            {
                this.jobSeekerWS = ServiceFactory.Resolve<IJobSeekerService>();
            }

            connectivityService = ServiceFactory.Resolve<IConnectivityService>();
            messageService = ServiceFactory.Resolve<IMessageService>();
        }

        /// <summary>
        /// Initialises the view.
        /// </summary>
        public void InitializeView(string linkData)
        {
            this.requestId = linkData;
            list = new List<DocumentUpload>();
            view.DocumentUploadList = list;

            // Sets the empty-list message, because the new list has no items yet.
            ShowMessgageForList();
        }

        public async Task InitializeData()
        {
            // Preloads the details so the first send need not fetch them; SendPhotos and
            // SendDocument fetch them again only while this field is still null.
            this.jobSeekerDetails = await ServiceFactory.Resolve<IJobSeekerService>().GetJobSeekerDetails();
        }

        public DocumentUpload AddPhoto(string filePath, string fileType)
        {
            var item = new DocumentUpload();
            item.FilePath = filePath;
            item.FileType = fileType;
            // New items start as Pending so the next SendPhotos picks them up.
            item.UploadStatus = DocumentUploadStatus.Pending;
            list.Add(item);

            ShowMessgageForList();

            return item;
        }

        public DocumentUpload DeletePhoto(int position)
        {
            // An index outside the list throws here before anything is removed.
            var item = list[position];
            list.Remove(item);

            ShowMessgageForList();

            return item;
        }

        /// <summary>
        /// Keeps the view's count text in step with the list after every change: zero items shows
        /// the no-images text, three items shows "3 Selected".
        /// </summary>
        void ShowMessgageForList()
        {
            if (list.Count == 0)
            {
                view.Message = "No Images selected to upload";
            }
            else
            {
                view.Message = list.Count.ToString() + " Selected";
            }
        }

        /// <summary>
        /// Retries a single entry by position whatever its current status, adding a generic alert
        /// on failure on top of any alert SendDocument itself showed.
        /// </summary>
        public async Task<bool> ReSendPhoto(int position)
        {
            var result = await SendDocument(position);
            if (!result)
            {
                this.messageService.DisplayAlertMessageDialog("Error", "Failed to send.", false);
            }
            return result;
        }

        public async Task<bool> SendPhotos()
        {
            // Returns false without any dialog when the back end cannot be reached.
            var IsBackEndAvailable = await connectivityService.IsBackEndAvailable(false);
            if (!IsBackEndAvailable)
            {
                return false;
            }

            if (jobSeekerDetails == null)
            {
                jobSeekerDetails = await ServiceFactory.Resolve<IJobSeekerService>().GetJobSeekerDetails();
                if (jobSeekerDetails == null)
                {
                    this.messageService.DisplayAlertMessageDialog("Error", "Cannot load your details from backend server, please try again later.", false);
                    return false;
                }
            }
            //find all documents pending
            var pendingDocs = new List<int>();
            // Entries already Sent or currently Sending are skipped; Failed ones are retried along
            // with Pending ones.
            for (var i = 0; i < list.Count; ++i)
            {
                var item = list[i];
                if (item.UploadStatus == DocumentUploadStatus.Pending || item.UploadStatus == DocumentUploadStatus.Failed)
                {
                    pendingDocs.Add(i);
                }
            }

            //return if no document list
            if (pendingDocs.Count == 0)
            {
                messageService.DisplayAlertMessageDialog("Error", "No images selected to upload. Please select an image.", false);
                return false;
            }

            //sending docs
            int countSent = 0, countFailed = 0;
            // Each upload is awaited before the next starts, so documents go to the server one
            // after another.
            for (var i = 0; i < pendingDocs.Count; ++i)
            {
                var docPosition = pendingDocs[i];

                var response = await SendDocument(docPosition);

                if (response)
                {
                    countSent++;
                }
                else
                {
                    countFailed++;

                    //stop if it is connectfailure
                    if ((ServiceFactory.Resolve<IWebServiceClient>() as WebServiceClient)?.LastWebException?.Status == WebExceptionStatus.ConnectFailure)
                    {
                        break;
                    }
                }
            }
            // Both parts are joined with no separator; with 2 sent and 1 failed the dialog reads
            // "2 documents have been sent successfully.1 document failed."
            var successMsg = string.Empty;
            if (countSent > 0)
            {
                successMsg = (countSent == 1 ? "1 document has" : countSent.ToString() + " documents have") + " been sent successfully.";
            }
            var failedMsg = string.Empty;
            if (countFailed > 0)
            {
                failedMsg = (countFailed == 1 ? "1 document " : countFailed.ToString() + " documents ") + "failed.";
            }
            messageService.DisplayAlertMessageDialog("", successMsg + failedMsg, false);
            // True means the batch was attempted, not that every document was sent; per-item
            // results are in each entry's status.
            return true;
        }

        /// <summary>
        /// Send document by position
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        async Task<bool> SendDocument(int position)
        {
            // Loads the details again if they are missing, because GetFileBinaryToUpload builds
            // the title from them.
            if (jobSeekerDetails == null)
            {
                jobSeekerDetails = await ServiceFactory.Resolve<IJobSeekerService>().GetJobSeekerDetails();
                if (jobSeekerDetails == null)
                {
                    this.messageService.DisplayAlertMessageDialog("Error", "Cannot load your details from backend server, please try again later.", false);
                    return false;
                }
            }

            // Covers a position that no longer exists because the list has shrunk since the caller
            // read it.
            if (position >= list.Count)
            {
                this.messageService.DisplayAlertMessageDialog("Error", "Unexpected error, please reload the screen", false);
                return false;
            }

            var item = list[position];

            string response = null;
            try
            {
                // The item is marked Sending and the view refreshed before the byte read and
                // upload, so the user sees progress during the awaits.
                item.UploadStatus = DocumentUploadStatus.Sending;
                view.UpdateStatus(position);
                var file = await GetFileBinaryToUpload(item);
                // When no bytes come back, response stays null and the finally block marks the
                // item Failed.
                if (file != null)
                {
                    // The 1-based position keeps titles distinct when several files are sent on
                    // the same day.
                    file.Title = file.Title + "_" + (position + 1).ToString();
                    await this.messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Sending document ...", async () =>
                    {
                        response = await this.jobSeekerWS.UploadDocumentEvidence(this.requestId, file);
                    });
                }
            }
            catch (Exception ex)
            {
                response = null;
                var message = ex.Message;
            }
            finally
            {
                // Runs on success, exception or missing file alike: any non-empty server response
                // counts as Sent and everything else as Failed, and the view is refreshed for the
                // position either way.
                if (!string.IsNullOrEmpty(response))
                {
                    item.UploadStatus = DocumentUploadStatus.Sent;
                }
                else
                {
                    item.UploadStatus = DocumentUploadStatus.Failed;
                }
                view.UpdateStatus(position);
            }
            return item.UploadStatus == DocumentUploadStatus.Sent;
        }

        /// <summary>
        /// Get the bytes for Upload
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        async Task<DocumentEvidence> GetFileBinaryToUpload(DocumentUpload item)
        {
            DocumentEvidence file = null;
            // Null bytes make this return null, which SendDocument treats as a failed upload.
            var bytes = await view.GetFileBytes(item.FilePath);
            if (bytes != null)
            {
                file = new DocumentEvidence();
                file.Binary = bytes;
                // Paths carrying an ext parameter take everything after the last '=' in lower
                // case, so "...&ext=PNG" gives "png".
                if (item.FilePath.Contains("&ext="))
                {
                    file.Extension = item.FilePath.Substring(item.FilePath.LastIndexOf("=", StringComparison.OrdinalIgnoreCase) + 1).ToLower();
                }
                else
                {
                    // Path.GetExtension keeps the leading dot, as in ".jpg"; when it finds none,
                    // the subtype of the MIME type is used instead, so "image/jpeg" becomes
                    // "jpeg".
                    file.Extension = Path.GetExtension(item.FilePath);
                    if (string.IsNullOrEmpty(file.Extension))
                    {
                        file.Extension = item.FileType.Substring(item.FileType.IndexOf("/", StringComparison.Ordinal) + 1).ToLower();
                    }
                }
                // Normalises every branch to a dotted form, turning "png" into ".png" while
                // leaving ".jpg" as it is.
                if (!file.Extension.StartsWith(".", StringComparison.OrdinalIgnoreCase))
                {
                    file.Extension = "." + file.Extension;
                }
                // Relies on jobSeekerDetails, which SendDocument has already loaded before calling
                // this.
                file.Title = string.Format(fileNameTemplate, this.jobSeekerDetails.GivenName,
                    this.jobSeekerDetails.Surname, DateTimeHelper.CurrentDate);
            }

            return file;
        }
    }
}
