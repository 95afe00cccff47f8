/*
 * Shows the jobseeker's résumés and cover letters as two fixed groups in a grouped list view.
 * LoadData fetches the documents once per controller after sign-in and turns the service's
 * document models into Resume and CoverLetter items. It also deletes local temp files under each
 * prefix that no longer match a listed document, and clears the cache info for the names the file
 * service returns. The group and item callbacks read the same group list and dictionary. An empty
 * group still shows one disabled row holding a "no … available" message. Selecting an item
 * downloads the document under a temp name built from prefix and Id, then opens a file display
 * when the result exists.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models.JobSeeker;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class ResumeAndCoverLetterListController : ICustomListGroupController<IResumeAndCoverLetterGroupView, IResumeAndCoverLetterItemView>
    {
        /// <summary>
        /// This is readonly rather than const because the constructor builds it from
        /// Constants.ResumeWithAccent.
        /// </summary>
        public readonly string NO_RESUME_AVAILABLE;
        public const string NO_COVER_LETTER_AVAILABLE = "You have no cover letter available.";

        private IResumeAndCoverLetterListView view;
        private IAuthenticatedBaseView authView;
        private IJobSeekerService _jobSeekerService;
        private readonly IJobSeekerDocumentService _jobSeekerDocumentService;
        private IMessageService messageService;
        /// <summary>
        /// This becomes true only when the service returns data, and later LoadData calls then skip
        /// the fetch. After a null result it stays false, so the next call tries again.
        /// </summary>
        private bool isDataLoaded;

        /// <summary>
        /// Both keys double as the group names shown by DisplayGroup and as case labels in the
        /// switches, so they have to stay constants that match the dictionary keys.
        /// </summary>
        private const string ResumesKey = "Resumes";
        private const string CoverLettersKey = "Cover letters";

        /// <summary>
        /// The order of this list fixes the group indexes the view passes in: 0 is résumés and 1 is
        /// cover letters.
        /// </summary>
        private List<string> displayDataGroupList;
        private Dictionary<string, List<object>> displayDataGroupItemList;

        private FileService fileService;

        /// <summary>
        /// Each prefix both names the temp files and forms the wildcard for cleanup in LoadData.
        /// Changing one without the other would leave old files behind or delete current ones.
        /// </summary>
        string fileNameResumePrefix = "Resume";
        /// <summary>
        /// The constructor overwrites this value with the accented spelling.
        /// </summary>
        string fileNameDisplayResume = "Resume";
        string fileNameCoverLetterPrefix = "CoverLetter";
        string fileNameDisplayCoverLetter = "Cover letter";

        #region Initialisation
        public ResumeAndCoverLetterListController(IResumeAndCoverLetterListView uiView)
        {
            NO_RESUME_AVAILABLE = "You have no " + Constants.ResumeWithAccent + " available.";
            // If ToUpperFirstChar gives null, the display name falls back to an empty string.
            fileNameDisplayResume = Constants.ResumeWithAccent.ToUpperFirstChar() ?? "";
            this.view = uiView;
            this.authView = uiView as IAuthenticatedBaseView;
            _jobSeekerService = IoC.ServiceFactory.Resolve<IJobSeekerService>();
            messageService = IoC.ServiceFactory.Resolve<IMessageService>();

            // Both groups and their empty item lists exist from construction, so the view can ask
            // for counts and rows before LoadData has run.
            displayDataGroupList = new List<string>() { ResumesKey, CoverLettersKey };
            displayDataGroupItemList = new Dictionary<string, List<object>>();
            displayDataGroupItemList.Add(ResumesKey, new List<object>());
            displayDataGroupItemList.Add(CoverLettersKey, new List<object>());

            // Services are resolved once here from the IoC container and kept for the controller's
            // lifetime.
            fileService = IoC.ServiceFactory.Resolve<FileService>();
            _jobSeekerDocumentService = IoC.ServiceFactory.Resolve<IJobSeekerDocumentService>();
        }

        /// <summary>
        /// Initialises the view.
        /// </summary>
        public void InitialiseView()
        {
            // Layout is left entirely to the view; the controller holds no layout state.
            view.SetLayoutDisplay();
        }

        //Load data from API using resume api
        public async Task LoadData()
        {
            // Nothing happens when the user is not signed in or the data is already loaded.
            if (AuthenticationController.IsAuthenticated && !isDataLoaded)
            {
                try
                {
                    await messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
                    {
                        CancellationTokenSource ctsForAPI = new CancellationTokenSource();

                        var userData = await _jobSeekerDocumentService.GetResumeAndCoverLetterListAsync(ctsForAPI.Token);

                        // The loaded flag is set inside the progress task, so it reflects this
                        // fetch before the dialog closes.
                        isDataLoaded = userData != null;
                        if (isDataLoaded)
                        {
                            // Load resume data
                            displayDataGroupItemList[ResumesKey].Clear();
                            // A null list leaves the group empty, and that empty group shows the
                            // placeholder row.
                            if (userData.ResumeList != null)
                            {
                                // The service gives document models; this controller reads Resume items.
                                displayDataGroupItemList[ResumesKey].AddRange(userData.ResumeList.Select(document => new Resume { Id = document.Id, Title = document.Title, IsDefault = document.IsDefault }));
                            }

                            //Clean up all resume file
                            var fileStorageService = IoC.ServiceFactory.Resolve<IFileStorageService>();
                            // The names to keep come from the current items; for example a résumé
                            // with Id 42 keeps the file "Resume42".
                            var desiredFileList = displayDataGroupItemList[ResumesKey].Select(dataItem => GetTempFileNameResume(dataItem as Resume));
                            // Every file matching "Resume*" that is not in the keep list goes to
                            // the file service. The names it returns are treated as files that no
                            // longer exist.
                            var missingFileList = fileService.DeleteWithExclusions(fileNameResumePrefix + "*", desiredFileList.ToList(), true);

                            //Remove file cache info in case the file does not exist anymore
                            if (missingFileList.Any())
                            {
                                foreach (var missingFileName in missingFileList)
                                {
                                    // Dropping the cache entry for each returned name keeps the
                                    // file storage service's info in step with the files on disk.
                                    fileStorageService.RemoveCacheFileInfo(missingFileName);
                                }
                            }

                            // Load cover letter data
                            displayDataGroupItemList[CoverLettersKey].Clear();
                            if (userData.CoverLetterList != null)
                            {
                                // Cover letters are mapped the same way as résumés, copying only
                                // Id, title and the default flag.
                                displayDataGroupItemList[CoverLettersKey].AddRange(userData.CoverLetterList.Select(document => new CoverLetter { Id = document.Id, Title = document.Title, IsDefault = document.IsDefault }));
                            }

                            //Clean up all cover letter file
                            desiredFileList = displayDataGroupItemList[CoverLettersKey].Select(dataItem => GetTempFileNameCoverLetter(dataItem as CoverLetter));
                            // This is the same cleanup for the "CoverLetter*" pattern; for example
                            // Id 7 keeps "CoverLetter7". The two prefixes do not overlap, so
                            // neither pass deletes the other's files.
                            missingFileList = fileService.DeleteWithExclusions(fileNameCoverLetterPrefix + "*", desiredFileList.ToList(), true);

                            //Remove file cache info in case the file does not exist anymore
                            if (missingFileList.Any())
                            {
                                foreach (var missingFileName in missingFileList)
                                {
                                    fileStorageService.RemoveCacheFileInfo(missingFileName);
                                }
                            }
                        }
                    });
                }
                catch (OperationCanceledException)
                {
                    //Nothing to do
                }
            }
        }

        /// <summary>
        /// Gets the resume data item based on the given itemIndex
        /// </summary>
        private Resume GetDataItemResume(int itemIndex)
        {
            Resume dataItem = null;
            // An index at or beyond the count gives null, which DisplayItem turns into the
            // placeholder row.
            if (displayDataGroupItemList[ResumesKey].Count > itemIndex)
            {
                // The as-cast yields null for any entry that is not a Resume.
                dataItem = displayDataGroupItemList[ResumesKey][itemIndex] as Resume;
            }

            return dataItem;
        }

        /// <summary>
        /// Gets temporary resume file name.
        /// </summary>
        /// <returns>The temp file name resume.</returns>
        /// <param name="item">Item.</param>
        private string GetTempFileNameResume(Resume item)
        {
            // This must produce the same names that the cleanup in LoadData keeps, or downloaded
            // files would be deleted on the next load.
            return fileNameResumePrefix + item.Id.ToString();
        }

        private async Task<DownloadFile> GetFileResume(int itemIndex)
        {
            // When no item matches, such as the placeholder row of an empty group, an empty
            // DownloadFile comes back and no download runs.
            DownloadFile file = new DownloadFile();
            Resume item = GetDataItemResume(itemIndex);

            if (item != null)
            {
                string tempFileName = this.GetTempFileNameResume(item);

                await messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Downloading file ...", async () =>
                {
                    // The service result replaces the default object and may be null, which
                    // ItemSelected checks.
                    file = await _jobSeekerDocumentService.GetJobseekerDocument(tempFileName, item.Id);
                });
            }

            return file;
        }

        /// <summary>
        /// Gets the cover letter data item based on the given itemIndex
        /// </summary>
        private CoverLetter GetDataItemCoverLetter(int itemIndex)
        {
            CoverLetter dataItem = null;
            // This mirrors GetDataItemResume: an index beyond the count gives null, and that
            // triggers the no-cover-letter row.
            if (displayDataGroupItemList[CoverLettersKey].Count > itemIndex)
            {
                dataItem = displayDataGroupItemList[CoverLettersKey][itemIndex] as CoverLetter;
            }

            return dataItem;
        }

        /// <summary>
        /// Gets temporary cover letter file name.
        /// </summary>
        /// <returns>The temp file name cover letter.</returns>
        /// <param name="item">Item.</param>
        private string GetTempFileNameCoverLetter(CoverLetter item)
        {
            // The "CoverLetter" prefix plus Id has to match the keep list built during
            // cover-letter cleanup.
            return fileNameCoverLetterPrefix + item.Id.ToString();
        }

        private async Task<DownloadFile> GetFileCoverLetter(int itemIndex)
        {
            // This follows GetFileResume: with no matching item the empty DownloadFile is returned
            // and no download is attempted.
            DownloadFile file = new DownloadFile();
            CoverLetter item = GetDataItemCoverLetter(itemIndex);

            if (item != null)
            {
                string tempFileName = this.GetTempFileNameCoverLetter(item);

                await messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Downloading file ...", async () =>
                {
                    file = await _jobSeekerDocumentService.GetJobseekerDocument(tempFileName, item.Id);
                });
            }

            return file;

        }
        #endregion Initialisation

        #region Implements ICustomListGroupController
        /// <summary>
        /// The count is fixed at two because the group list is only set in the constructor.
        /// </summary>
        int ICustomListGroupController<IResumeAndCoverLetterGroupView, IResumeAndCoverLetterItemView>.GroupCount => displayDataGroupList.Count;

        bool ICustomListGroupController<IResumeAndCoverLetterGroupView, IResumeAndCoverLetterItemView>.DisplayGroup(int groupIndex, IResumeAndCoverLetterGroupView groupView)
        {
            // The group key is shown as-is as the heading.
            string groupName = displayDataGroupList[groupIndex];

            //Display group name.
            groupView.GroupDisplayName = groupName;

            return true;
        }

        void ICustomListGroupController<IResumeAndCoverLetterGroupView, IResumeAndCoverLetterItemView>.GroupSelected(int groupIndex)
        {
            //Do nothing              
        }

        int ICustomListGroupController<IResumeAndCoverLetterGroupView, IResumeAndCoverLetterItemView>.GetItemCountInGroup(int groupIndex)
        {
            string groupName = displayDataGroupList[groupIndex];

            // An empty group reports one row so the placeholder can be shown. For example, with
            // zero cover letters the count is 1, DisplayItem gets null for index 0, and it shows
            // the disabled no-cover-letter message.
            return displayDataGroupItemList[groupName].Count > 0 ? displayDataGroupItemList[groupName].Count : 1;
        }

        void ICustomListGroupController<IResumeAndCoverLetterGroupView, IResumeAndCoverLetterItemView>.DisplayItem(int groupIndex, int itemIndex, IResumeAndCoverLetterItemView itemView)
        {
            string groupName = displayDataGroupList[groupIndex];

            // Dispatch is by group name rather than index, so it follows the keys in the group
            // list.
            switch (groupName)
            {
                case ResumesKey:
                    {
                        Resume item = GetDataItemResume(itemIndex);

                        if (item != null)
                        {
                            itemView.IsEnabled = true;
                            itemView.Title = item.Title;
                        }
                        else
                        {
                            // A disabled placeholder row shows the message in place of a title.
                            itemView.IsEnabled = false;
                            itemView.Title = NO_RESUME_AVAILABLE;
                        }

                        break;
                    }
                case CoverLettersKey:
                    {
                        CoverLetter item = GetDataItemCoverLetter(itemIndex);

                        if (item != null)
                        {
                            itemView.IsEnabled = true;
                            itemView.Title = item.Title;
                        }
                        else
                        {
                            itemView.IsEnabled = false;
                            itemView.Title = NO_COVER_LETTER_AVAILABLE;
                        }

                        break;
                    }
                // Neither key reaches this branch, and the row is left untouched.
                default:
                    break;
            }
        }

        /// <summary>
        /// This downloads the chosen document and opens it only when a file that exists comes back.
        /// </summary>
        public async void ItemSelected(int groupIndex, int itemIndex)
        {
            if (displayDataGroupList.Count >= groupIndex)
            {
                DownloadFile file = new DownloadFile();
                switch (displayDataGroupList[groupIndex])
                {
                    case ResumesKey:
                        file = await GetFileResume(itemIndex);
                        if (file != null)
                        {
                            // The download's display name is replaced with the localised résumé
                            // label.
                            file.FileDisplayName = fileNameDisplayResume;
                        }
                        break;
                    case CoverLettersKey:
                        file = await GetFileCoverLetter(itemIndex);
                        if (file != null)
                        {
                            file.FileDisplayName = fileNameDisplayCoverLetter;
                        }
                        break;
                    default:
                        {
                            // Marking the default file as not existing stops navigation for an
                            // unknown group.
                            file.Exists = false;
                        }
                        break;
                }

                //Navigate to file content display
                if (file != null && file.Exists)
                {
                    // Navigation happens only after the download task completes.
                    view.NavigateToFileContentTypeDisplay(file);
                }
            }
        }
        #endregion Implements ICustomListGroupController
    }
}
