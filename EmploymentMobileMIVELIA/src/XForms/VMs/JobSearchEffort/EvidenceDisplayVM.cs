/*
 * Backs the view that shows one evidence item or job application record and the actions on it.
 * SetApplicationHistory fills the display fields from an ApplicationHistory and downloads the
 * evidence file. When the file's extension is an accepted image format, its bytes are loaded into
 * ImageSource. The remove, re-engagement and open commands use the stored record and downloaded
 * file, so SetApplicationHistory has to finish before they run. Image height follows the width set
 * in OnPageSizeAllocated. Closing, list refreshes and the image viewer are driven through
 * MessagingCenter messages rather than direct calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable.Encryption;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.Portable;
using System.Linq;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class EvidenceDisplayVM  : BaseViewModel
    {
        /// <summary>
        /// -1 means no size yet; ImageChanged computes a height only once the width is positive.
        /// </summary>
        private double _evidenceImageWidth = -1;
        private double _evidenceImageHeight = -1;

        private ApplicationHistory _applicationHistory;
        private bool _isPBAS;
        private bool _isLoaded;
        private string _createdByUser;
        private string _unSatisfactoryReason;
        private string _nlrZeroPointExplanation;
        private string _displayName;
        private string _uploadDate;
        private int _numberOfJobs;
        private object _imageSource;
        private bool _canRemove;
        private bool _hasReEngagement;
        private bool _assignedToReEngagement;

        /// <summary>
        /// Each service is resolved from ServiceFactory on every access instead of being stored.
        /// </summary>
        private FileService _fileService => ServiceFactory.Resolve<FileService>();
        private IJobEffortService _jobEffortService => ServiceFactory.Resolve<IJobEffortService>();
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IFileBrowseService _fileBrowseService => ServiceFactory.Resolve<IFileBrowseService>();
        /// <summary>
        /// Every read of a command property builds a new Command wrapping the matching private
        /// handler.
        /// </summary>
        public ICommand TouchRemoveEvidenceCommand => new Command(async () => await RemoveEvidence());
        public ICommand TouchMoveToReEngagementCommand => new Command(async () => await MoveToReEngagement());
        public ICommand TouchCloseEvidenceCommand => new Command(CloseEvidence);
        public ICommand TouchShowImageCommand => new Command(async () => await ShowImage_Tapped());
        public ICommand TouchOpenEvidenceCommand => new Command(OpenEvidence_Tapped);

        /// <summary>
        /// The re-engagement action needs PBAS mode off, re-engagement available and the item not
        /// yet assigned. For example, HasReEngagement true and AssignedToReEngagement false give
        /// true unless IsPBAS is set. Each of those three setters re-announces this value.
        /// </summary>
        public bool CanAssignToReEngagement => !IsPBAS && HasReEngagement && !AssignedToReEngagement;
        public bool IsAnImage => ImageSource != null;
        private DownloadFile _evidenceDownloadFile { get; set; }

        public bool IsPBAS
        {
            get => _isPBAS;
            set
            {
                // The title follows the PBAS flag on every assignment, false included; the
                // re-engagement option depends on it too and is refreshed when it changes.
                Title = value ? "View job applications" : "View uploaded evidence";
                if (SetProperty(ref _isPBAS, value))
                {
                    OnPropertyChanged(nameof(CanAssignToReEngagement));
                }
            }
        }
        public bool IsLoaded
        {
            get => _isLoaded;
            set => SetProperty(ref _isLoaded, value);
        }
        public string CreatedByUser
        {
            get => _createdByUser;
            set => SetProperty(ref _createdByUser, value);
        }
        public string UnSatisfactoryReason
        {
            get => _unSatisfactoryReason;
            set => SetProperty(ref _unSatisfactoryReason, value);
        }
        public string NLRZeroPointExplanation
        {
            get => _nlrZeroPointExplanation;
            set => SetProperty(ref _nlrZeroPointExplanation, value);
        }
        public string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }
        public string UploadDate
        {
            get => _uploadDate;
            set => SetProperty(ref _uploadDate, value);
        }
        public int NumberOfJobs
        {
            get => _numberOfJobs;
            set => SetProperty(ref _numberOfJobs, value);
        }
        public object ImageSource
        {
            get => _imageSource;
            set
            {
                // Any new image value, null included, refreshes IsAnImage and recomputes the image
                // height.
                if (SetProperty(ref _imageSource, value))
                {
                    OnPropertyChanged(nameof(IsAnImage));
                    ImageChanged();
                }
            }
        }
        public bool CanRemove
        {
            get => _canRemove;
            set => SetProperty(ref _canRemove, value);
        }
        public bool HasReEngagement
        {
            get => _hasReEngagement;
            set
            {
                if (SetProperty(ref _hasReEngagement, value))
                {
                    OnPropertyChanged(nameof(CanAssignToReEngagement));
                }
            }
        }
        public bool AssignedToReEngagement
        {
            get => _assignedToReEngagement;
            set
            {
                if (SetProperty(ref _assignedToReEngagement, value))
                {
                    OnPropertyChanged(nameof(CanAssignToReEngagement));
                }
            }
        }
        public double EvidenceImageWidth 
        { 
            get => _evidenceImageWidth; 
            set => SetProperty(ref _evidenceImageWidth, value); 
        }
        public double EvidenceImageHeight
        {
            get => _evidenceImageHeight;
            set => SetProperty(ref _evidenceImageHeight, value);
        }

        /// <summary>
        /// Only design mode generates sample data, bracketed by IsLoaded false and true as in
        /// SetApplicationHistory; runtime instances stay empty until SetApplicationHistory is
        /// called.
        /// </summary>
        public EvidenceDisplayVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                IsLoaded = false;
                DisplayName = Utilities.RandomWords(1, 5);
                var uploadDate = DateTimeHelper.CurrentDate;
                uploadDate = Utilities.RandomDateTime(uploadDate.AddDays(-30), DateTimeHelper.CurrentDate);
                UploadDate = uploadDate.ToString("dd MMM yyyy");
                NumberOfJobs = SystemPortable.Constants.Random.Next(1, 20);
                ImageSource = Utilities.RandomBool(0.5) ? Utilities.RandomResourceImage() : null;
                CanRemove = Utilities.RandomBool(0.5);
                CreatedByUser = Utilities.RandomBool(0.5) ? "Added by " + Utilities.GenerateWords(1) : string.Empty;
                HasReEngagement = Utilities.RandomBool(0.5);
                AssignedToReEngagement = HasReEngagement && Utilities.RandomBool(0.7);
                if (Utilities.RandomBool(0.5))
                {
                    var unsatJobs = SystemPortable.Constants.Random.Next(1, NumberOfJobs);
                    UnSatisfactoryReason = $"{unsatJobs} Job application{(Utilities.RandomBool(0.5) ? "s" : string.Empty)} deemed unsatisfactory{(unsatJobs == NumberOfJobs ? ": " + Utilities.RandomWords(1, 5) : string.Empty)}";
                }
                IsLoaded = true;
            }
        }

        /// <summary>
        /// Loads one history item for display. Callers await it before the commands are used,
        /// because the commands read the stored record and downloaded file.
        /// </summary>
        public async Task SetApplicationHistory(ApplicationHistory applicationHistory, bool isPBAS)
        {
            // IsLoaded stays false through the whole load, including the download. The previous
            // image and file are cleared first, so the old item's image cannot show while the new
            // one loads.
            IsLoaded = false;
            IsPBAS = isPBAS;
            _applicationHistory = applicationHistory;
            ImageSource = null;
            _evidenceDownloadFile = null;

            // With a null history the display fields below keep their earlier values.
            if (_applicationHistory != null)
            {
                DisplayName = _applicationHistory.EvidenceDocumentTitle;
                UploadDate = _applicationHistory.ApplicationSentDate.ToString("dd MMM yyyy");
                // A history item without a job count is shown with 0 jobs.
                NumberOfJobs = _applicationHistory.NumberOfJobs.GetValueOrDefault();
                CreatedByUser = _applicationHistory.CreatedByUser;
                NLRZeroPointExplanation = _applicationHistory.NLRExplanation ?? string.Empty;
                // With NumberOfJobs 3 and 3 unsatisfactory jobs, the text is "3 Job applications
                // deemed unsatisfactory: " plus the stored reason. With 1 of 3 it is "1 Job
                // application deemed unsatisfactory" and the reason is left out. A count of 0
                // clears the text.
                if (_applicationHistory.UnsatisfactoryJobCount > 0)
                {
                    var unsatJobs = _applicationHistory.UnsatisfactoryJobCount;
                    UnSatisfactoryReason = $"{unsatJobs} Job application{(unsatJobs > 1 ? "s" : string.Empty)} deemed unsatisfactory{(NumberOfJobs == unsatJobs ? ": " + _applicationHistory.UnSatisfactoryReason : string.Empty)}";
                }
                else
                {
                    UnSatisfactoryReason = null;
                }
                // HasReEngagement and CanRemove are not set here and keep whatever was assigned to
                // them directly.
                AssignedToReEngagement = _applicationHistory.IsSavedToReEngagement;

                // The document store GUID is hashed with MD5 and passed along with the record to
                // the download; an empty string is used if the hash is null.
                var downloadfile = await _jobEffortService.DownloadEvidence(Md5Hasher.CreateMd5Hash(_applicationHistory.DocumentStoreGuid.ToString()) ?? "", _applicationHistory);
                _evidenceDownloadFile = downloadfile;
                // An existing file counts as an image when its extension appears within one of the
                // accepted format strings. Other files are reachable only through
                // OpenEvidence_Tapped. Null or empty bytes leave ImageSource null, so IsAnImage
                // stays false.
                if (_evidenceDownloadFile.Exists && MIVELIAConstants.AcceptableImageFormats.Any(a => a.Contains(_evidenceDownloadFile.FileExtension)))
                {
                    var evidenceBytes = _fileService.GetFileAsBytes(_evidenceDownloadFile.FullFileName);
                    if (evidenceBytes != null && evidenceBytes.Length > 0)
                    {
                        ImageSource = evidenceBytes;
                    }
                }
            }
            
            IsLoaded = true;
        }

        /// <summary>
        /// Subtracts the width divided by ScreenWidthMultiplierForPartialWidthImages from the page
        /// width. For example, a 400 wide page with a multiplier of 4 gives 400 - 100 = 300. A
        /// width of zero or less keeps the old width, and the height is recomputed either way.
        /// </summary>
        public override void OnPageSizeAllocated(double width, double height)
        {
            if (width > 0)
            {
                EvidenceImageWidth = width - (width / MIVELIAConstants.ScreenWidthMultiplierForPartialWidthImages); 
            }

            ImageChanged();
        }

        /// <summary>
        /// Recomputes the height that keeps the image's aspect ratio at the current width. Byte
        /// arrays and local file names are measured. Names starting with http in any case, other
        /// source types, a null image or an unset width leave the height unchanged.
        /// </summary>
        private void ImageChanged()
        {
            if (ImageSource != null && EvidenceImageWidth > 0)
            {
                var bytes = ImageSource as byte[];
                if (bytes != null)
                {
                    EvidenceImageHeight = ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(bytes, EvidenceImageWidth);
                }
                else
                {
                    var fileName = ImageSource as string;
                    if (fileName != null && !fileName.ToLowerInvariant().StartsWith("http", StringComparison.Ordinal))
                    {
                        EvidenceImageHeight = ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(fileName, EvidenceImageWidth);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only after the user confirms; Cancel does nothing. It deletes the application by
        /// its ID (0 when it has none) and marks the vacancies part of the dashboard cache for
        /// update. It then broadcasts JobsChanged so listeners reload, records the event and closes
        /// the view.
        /// </summary>
        private async Task RemoveEvidence()
        {
            var remove = await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to remove this item?", "OK", "Cancel");
            if (remove)
            {
                await _jobEffortService.DeleteJobApplication(_applicationHistory.ApplicationID.GetValueOrDefault());
                _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Vacancies;
                MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.JobsChanged");
                _trackService.TrackEvent("delete_job_evidence");
                CloseEvidence();
            }
        }
        /// <summary>
        /// A null response counts as failure and shows an error while the view stays open.
        /// Otherwise the same cache, refresh, tracking and close steps as RemoveEvidence follow.
        /// </summary>
        private async Task MoveToReEngagement()
        {
            var response = await _jobEffortService.MoveToReEngagement(_applicationHistory);
            if (response == null)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.");
            }
            else 
            {
                _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.Vacancies;
                MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.JobsChanged");
                _trackService.TrackEvent("move_to_reengagement_job");
                CloseEvidence();
            }
        }
        /// <summary>
        /// Gives the current image to a new picture viewer popup and announces it as opened before
        /// pushing it animated.
        /// </summary>
        private async Task ShowImage_Tapped()
        {
            var modal = new PictureViewerPage();
            modal.VM.ImageSource = ImageSource;
            MessagingCenter.Send<string>("GenericStringSource", "PictureViewerModal.Opened");
            await PopupNavigation.Instance.PushAsync(modal, true);
        }
        /// <summary>
        /// Opens the downloaded evidence file with the file browse service and shows an error when
        /// the service returns false.
        /// </summary>
        private void OpenEvidence_Tapped()
        {
            var result = _fileBrowseService.OpenDocument(_evidenceDownloadFile);
            if (result == false)
            {
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.");
            }
        }

        /// <summary>
        /// Closing is only a message; whatever subscribes to CloseViewUploadEvidence dismisses the
        /// view.
        /// </summary>
        private void CloseEvidence() => MessagingCenter.Send<string>("GenericStringSource", "JobSearchEffort.CloseViewUploadEvidence");
    }
}
