/*
 * Shows the user's résumés and cover letters in two lists loaded from the document service, and
 * opens either the upload page or a selected document. OnAppearing loads data and subscribes to
 * the list-updated messages that JobSeekerDocumentVM sends after a delete, and OnDisappearing
 * removes those subscriptions. Before the upload page opens, a one-shot subscription to its OnAdd
 * message reloads the lists when that page finishes. PageLoaded guards LoadData, so every reload
 * path first sets it to false. Each load also deletes cached document files whose names no longer
 * match a listed document.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Resumes
{
    /// <summary>
    /// The file name prefixes are used to clear the cache of old documents that have been deleted
    /// </summary>
    public class ListPageVM : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Cached files are named prefix plus document id, e.g. Resume42 or CoverLetter7; LoadData
        /// deletes files starting with each prefix whose names are not in the current list.
        /// </summary>
        private const string fileNameResumePrefix = "Resume";
        private const string fileNameCoverLetterPrefix = "CoverLetter";

        #endregion

        #region Services

        private FileService _fileService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<FileService>();
        private IDocumentViewer _documentViewer => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IDocumentViewer>();
        private IJobSeekerDocumentService _jobSeekerDocumentService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IJobSeekerDocumentService>();
        private IFileStorageService _fileStorageService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IFileStorageService>();

        #endregion

        #region Members

        /// <summary>
        /// Replaced as whole collections on each load, so the setters raise HasResumes and
        /// HasCoverLetters.
        /// </summary>
        private ObservableCollection<JobSeekerDocumentVM> _resumes;
        private ObservableCollection<JobSeekerDocumentVM> _coverLetters;

        #endregion

        #region Bindable Commands

        public ICommand AddResumeCommand => new Command(() => PerformAddResumeAndCoverLetter(JobSeekerDocumentType.Resume));

        public ICommand AddCoverLetterCommand => new Command(() => PerformAddResumeAndCoverLetter(JobSeekerDocumentType.CoverLetter));

        public ICommand SelectItemCommand => new Command<JobSeekerDocumentVM>(async (vm) => await OpenJobseekerDocument(vm));

        #endregion

        #region Bindable Properties

        /// <summary>
        /// False both for a null collection and for an empty one.
        /// </summary>
        public bool HasResumes => Resumes?.Any() == true;
        public bool HasCoverLetters => CoverLetters?.Any() == true;

        public ObservableCollection<JobSeekerDocumentVM> Resumes
        {
            get => _resumes;
            set
            {
                if (SetProperty(ref _resumes, value, nameof(Resumes)))
                {
                    OnPropertyChanged(nameof(HasResumes));
                }
            }
        }

        public ObservableCollection<JobSeekerDocumentVM> CoverLetters
        {
            get => _coverLetters;
            set
            {
                if (SetProperty(ref _coverLetters, value, nameof(CoverLetters)))
                {
                    OnPropertyChanged(nameof(HasCoverLetters));
                }
            }
        }

        #endregion

        #region Constructors

        public ListPageVM()
        {
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                Resumes = new ObservableCollection<JobSeekerDocumentVM>();
                // The bound is redrawn on each pass, but every draw is 1 to 3, so the preview gets
                // one to three items.
                for (int i = 0; i < Constants.Random.Next(3) + 1; i++)
                {
                    Resumes.Add(new JobSeekerDocumentVM());
                }

                CoverLetters = new ObservableCollection<JobSeekerDocumentVM>();
                for (int i = 0; i < Constants.Random.Next(3) + 1; i++)
                {
                    CoverLetters.Add(new JobSeekerDocumentVM());
                }

                PageLoaded = true;
            }
        }

        #endregion

        #region Commands

        private void PerformAddResumeAndCoverLetter(JobSeekerDocumentType resumeType)
        {
            Log.Verbose("ListPageVM.PerformAddResumeAndCoverLetter");


            if (resumeType == JobSeekerDocumentType.Resume)
            {
                // A null list makes this comparison false, so adding is allowed before the first
                // load; five is the cap for each type.
                if ((Resumes?.Count) >= 5)
                {
                    _messageService.DisplayAlertMessageDialog("Information", $"You have reached the maximum of 5 resumes. Delete an existing resume first");
                    return;
                }
            }

            if (resumeType == JobSeekerDocumentType.CoverLetter)
            {
                if ((CoverLetters?.Count) >= 5)
                {
                    _messageService.DisplayAlertMessageDialog("Information", $"You have reached the maximum of 5 cover letters. Delete an existing cover letter first");
                    return;
                }
            }

            // Subscribed just before navigating; the handler unsubscribes itself first so it runs
            // once, then forces a reload by clearing PageLoaded. Whichever OnAdd the upload page
            // sends first, from a successful submit or from its OnDisappearing, triggers it.
            MessagingCenter.Subscribe<string>("GenericStringSource", "JobseekerDocument.OnAdd", async (_) => {

                MessagingCenter.Unsubscribe<string>("GenericStringSource", "JobseekerDocument.OnAdd");
                PageLoaded = false;
                await LoadData();

            });

            // The type goes to the upload page as text in Data, e.g. Resume or CoverLetter.
            _navigateToScreen.StartView(new LinkItem($"Upload {resumeType}", "UploadJobSeekerDocument") { Data = $"{resumeType}" });
        }

        #endregion

        #region Common

        public override async Task OnAppearing()
        {
            Log.Verbose("ListPageVM: OnAppearing");

            // Cleared so LoadData always fetches again on appearing; otherwise the guard in
            // LoadData would skip it.
            PageLoaded = false;
            await LoadData();

            // Sent by JobSeekerDocumentVM after a delete; heard only while this page is on screen,
            // between OnAppearing and OnDisappearing.
            MessagingCenter.Subscribe<string>("GenericStringSource", "Resume.OnListUpdated", async (_) => {
                PageLoaded = false;
                await LoadData();

            });

            MessagingCenter.Subscribe<string>("GenericStringSource", "CoverLetter.OnListUpdated", async (_) => {
                PageLoaded = false;
                await LoadData();

            });
        }

        public override async Task OnDisappearing()
        {
            Log.Verbose("ListPageVM: OnDisappearing");

            MessagingCenter.Unsubscribe<string>("GenericStringSource", "Resume.OnListUpdated");
            MessagingCenter.Unsubscribe<string>("GenericStringSource", "CoverLetter.OnListUpdated");
        }

        public async Task LoadData()
        {
            // Callers wanting fresh data set this to false first; true means the lists already
            // hold a completed load.
            if (PageLoaded)
            {
                return;
            }

            try
            {
                await _messageService.ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
                {

                CancellationTokenSource cancelSource = new CancellationTokenSource();

                ResumeAndCoverLetter resumeAndCoverLetter = await _jobSeekerDocumentService.GetResumeAndCoverLetterListAsync(cancelSource.Token);

                // A null response leaves the current lists and PageLoaded unchanged, so the next
                // call tries again.
                if (resumeAndCoverLetter != null)
                {
                    List<JobSeekerDocumentVM> tempResumeItems = new List<JobSeekerDocumentVM>();
                    List<JobSeekerDocumentVM> tempCoverLetterItems = new List<JobSeekerDocumentVM>();

                    if (resumeAndCoverLetter.ResumeList != null || resumeAndCoverLetter.CoverLetterList != null)
                    {
                        // Each list is read on its own, so a null ResumeList does not leave
                        // CoverLetters empty.
                        if (resumeAndCoverLetter.ResumeList != null)
                        {
                            foreach (JobseekerDocumentModel resumeDataItem in resumeAndCoverLetter.ResumeList)
                            {
                                // The type is stamped on each model here because ModelUpdated and
                                // GetTemporaryDocumentFileName read it to tell the two kinds
                                // apart.
                                resumeDataItem.JobSeekerDocumentType = JobSeekerDocumentType.Resume;
                                tempResumeItems.Add(new JobSeekerDocumentVM
                                {
                                    Model = resumeDataItem
                                });
                            }
                        }
                        if (resumeAndCoverLetter.CoverLetterList != null)
                        {
                            foreach (JobseekerDocumentModel resumeDataItem in resumeAndCoverLetter.CoverLetterList)
                            {
                                resumeDataItem.JobSeekerDocumentType = JobSeekerDocumentType.CoverLetter;
                                tempCoverLetterItems.Add(new JobSeekerDocumentVM
                                {
                                    Model = resumeDataItem
                                });
                            }
                        }
                    }
                    // Both lists are replaced even when one side came back null, which then shows
                    // as empty.
                    Resumes = new ObservableCollection<JobSeekerDocumentVM>(tempResumeItems);
                    CoverLetters = new ObservableCollection<JobSeekerDocumentVM>(tempCoverLetterItems);

                    //Clears any old resume files in the cache
                    IEnumerable<string> foundFiles = Resumes.Select(dataItem => GetTemporaryDocumentFileName(dataItem?.Model));
                    // Every file matching Resume* whose name is not Resume plus a listed id is
                    // deleted, and each deleted file's cache entry is removed too.
                    IReadOnlyList<string> deletedFiles = _fileService.DeleteWithExclusions(fileNamePattern: $"{fileNameResumePrefix}*", exclusions: foundFiles.ToList());
                    if(deletedFiles.Any())
                    {
                        foreach (var file in deletedFiles)
                        {
                            _fileStorageService.RemoveCacheFileInfo(file);
                        }
                    }

                    //Clears any old cover letter files in the cache
                    IEnumerable<string> foundCoverletters = CoverLetters.Select(dataItem => GetTemporaryDocumentFileName(dataItem?.Model));
                    deletedFiles = _fileService.DeleteWithExclusions(fileNamePattern: $"{fileNameCoverLetterPrefix}*", exclusions: foundCoverletters.ToList());
                    if (deletedFiles.Any())
                    {
                        foreach (var file in deletedFiles)
                        {
                            _fileStorageService.RemoveCacheFileInfo(file);
                        }
                    }

                    // Set only after a non-null response, so a failed fetch lets the next reload
                    // try again.
                    PageLoaded = true;
                    Log.Verbose($"ListPageVM.LoadData: Displaying {Resumes.Count} resumes and {CoverLetters.Count} cover letters, PageLoaded:{PageLoaded}");
                }
                });
            }
            catch (OperationCanceledException) { }
        }

        private string GetTemporaryDocumentFileName(JobseekerDocumentModel jobseekerDocumentModel)
        {
            // E.g. a cover letter with id 7 gives CoverLetter7; any other type, including a
            // résumé, gets the Resume prefix.
            return $"{(jobseekerDocumentModel.JobSeekerDocumentType == JobSeekerDocumentType.CoverLetter ? fileNameCoverLetterPrefix : fileNameResumePrefix)}{jobseekerDocumentModel?.Id}";
        }

        private async Task<DownloadFile> GetJobseekerDocument(JobseekerDocumentModel jobseekerDocument)
        {
            // Returned as is when no model is given; OpenJobseekerDocument checks Exists before
            // showing anything.
            DownloadFile downloadFile = new DownloadFile();

            if (jobseekerDocument != null)
            {
                await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Downloading file ...", async () =>
                {
                    // The name passed here is the same one LoadData spares from cache deletion
                    // while the document is still listed.
                    downloadFile = await _jobSeekerDocumentService.GetJobseekerDocument(GetTemporaryDocumentFileName(jobseekerDocument), jobseekerDocument.Id);
                });
            }

            return downloadFile;
        }

        private async Task OpenJobseekerDocument(JobSeekerDocumentVM jobseekerDocumentVM)
        {
            if (jobseekerDocumentVM != null)
            {
                Log.Verbose("ListPageVM.SelectItem: Selected " + jobseekerDocumentVM.FileName);
                DownloadFile downloadFile = await GetJobseekerDocument(jobseekerDocumentVM.Model);

                if (downloadFile?.Exists == true)
                {
                    // The viewer is given the document type, such as Cover Letter, as the display
                    // name instead of the file's title.
                    downloadFile.FileDisplayName = jobseekerDocumentVM.DocumentTypeAsString;

                    _documentViewer.NavigateToFileContentTypeDisplay(downloadFile);
                }
            }
        }

        #endregion
    }
}
