/*
 * Drives a screen where a jobseeker picks one evidence file, gives it a title and a job count,
 * agrees to a declaration and uploads it. Selecting a file reads its bytes, checks the extension
 * and a 3 MB limit, shrinks oversized images, and keeps the result in EvidenceBytes for both
 * preview and upload. Submitting checks the fields again, builds an Evidence record from that
 * shared state and uploads it under a progress dialog. On success it notifies other screens
 * through MessagingCenter and resets the form. Property setters raise change events for the
 * computed flags that depend on them, so bound controls stay in step.
 */
#nullable enable
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class EvidenceUploadVM : BaseViewModel
    {
        /// <summary>
        /// Sets the size of the pick list, which the constructor fills with 1 to 20. The
        /// design-mode Random.Next(1, 20) excludes its upper bound, so it yields 1 to 19.
        /// </summary>
        private const int _maxNumberOfJobs = 20;
        private List<int> _pickList = new List<int>();
        private bool _isPBAS;
        private string? _fileName;
        private string? _documentName;
        private int _numberOfJobs;
        private byte[]? _evidenceBytes;
        private object? _imageSource;
        private string? _filePath;
        private bool _agreedToConditions;
        private bool _assignedToReEngagement;
        private bool _hasReEngagement;
        /// <summary>
        /// A width or height of -1 means the page size is not known yet. ImageChanged does nothing
        /// until the width is positive.
        /// </summary>
        private double _evidenceImageWidth = -1;
        private double _evidenceImageHeight = -1;

        /// <summary>
        /// These service properties call ServiceFactory.Resolve on every access rather than holding
        /// a stored reference.
        /// </summary>
        private FileService _fileService => ServiceFactory.Resolve<FileService>();
        private IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IJobEffortService _jobEffortService => ServiceFactory.Resolve<IJobEffortService>();
        private IImageHelper _imageHelper => ServiceFactory.Resolve<IImageHelper>();
        private IFileBrowseService _fileBrowseService => ServiceFactory.Resolve<IFileBrowseService>();
        private IFileStorageService _fileStorageService => ServiceFactory.Resolve<IFileStorageService>();


        /// <summary>
        /// Each read builds a new Command with no canExecute, so the command can always run.
        /// CanSubmit does not gate it; PerformSubmit calls ValidatePage, and that is what stops an
        /// incomplete submission.
        /// </summary>
        public ICommand TouchSaveCommand => new Command(async () => await PerformSubmit());

        public ICommand TouchAssignToReEngagementCommand => new Command(() => AssignedToReEngagement = !AssignedToReEngagement);

        /// <summary>
        /// Only sends the close message. The entered fields and the loaded bytes stay as they are.
        /// </summary>
        public ICommand TouchCancelEvidenceUploadCommand => new Command(() => MessagingCenter.Send("GenericStringSource", "JobSearchEffort.CloseUploadEvidence"));

        public ICommand TouchAboutUploadEvidenceCommand => new Command(async () => await OnAboutUploadEvidenceTouched());

        public ICommand TouchClearDocumentNameCommand => new Command(() => DocumentName = null);

        public ICommand TouchSelectFileCommand => new Command(async () => await SelectAFile());

        public ICommand TouchAgreeToConditionsCommand => new Command(() => AgreedToConditions = !AgreedToConditions);

        public ICommand TouchShowImageCommand => new Command(async () => await ShowImage_Tapped());

        public ICommand TouchOpenEvidenceCommand => new Command(OpenEvidence_Tapped);



        /// <summary>
        /// Offered only to non-PBAS jobseekers who have a re-engagement item and have not yet opted
        /// in. For example, IsPBAS false, HasReEngagement true and AssignedToReEngagement false
        /// gives true.
        /// </summary>
        public bool CanAssignToReEngagement => !IsPBAS && HasReEngagement && !AssignedToReEngagement;
        /// <summary>
        /// When EvidenceBytes is null, the lifted comparison null &gt; 0 evaluates to false.
        /// </summary>
        public bool HasEvidence => EvidenceBytes?.Length > 0;
        public bool IsAnImage => ImageSource != null;
        /// <summary>
        /// Tests the document name with IsNullOrEmpty, while ValidatePage uses IsNullOrWhiteSpace,
        /// so a name of only spaces enables this flag but is refused on submit. This flag also
        /// ignores EvidenceBytes, which ValidatePage requires.
        /// </summary>
        public bool CanSubmit => HasSelectedFile && AgreedToConditions && NumberOfJobs > 0 && !string.IsNullOrEmpty(DocumentName);
        public bool HasSelectedFile => !string.IsNullOrEmpty(FilePath);

        /// <summary>
        /// On iOS a viewport meta tag goes in front of the HTML declaration text. The wording is
        /// chosen by IsPBAS.
        /// </summary>
        public string DisclaimerText => (Device.RuntimePlatform == Device.iOS ? HtmlHelper.DeviceViewportMetaTag : string.Empty) +
                (IsPBAS
                    ? "I am uploading true copies of original documents which will, when required, be used as evidence that I have applied for enough jobs as part of my points requirement.<br/><br/>\r\n" +
                      "I understand that if the information I have recorded is not true and correct, my payment may be held up, reduced or cancelled.<br/><br/>\r\n" +
                      "If I am connected with an employment services provider I understand that this information will be shared with them to determine whether I have met my mutual obligation requirements."
                    : "I am uploading true copies of original documents which will, when required be used as evidence that I have met my job search requirement.<br/><br/>\r\n" +
                      "I understand that giving false, misleading or inappropriate information may result in penalties, including suspension or loss of income support payments.<br/><br/>\r\n" +
                      "If I am connected with an employment services provider I understand that this information will be shared with my provider to determine whether I have met my mutual obligation requirements.");


        /// <summary>
        /// The title is set on every assignment, false included; switching the jobseeker type
        /// changes the declaration text and the re-engagement option too, so they are refreshed.
        /// </summary>
        public bool IsPBAS { get => _isPBAS; set { Title = value ? "Multiple job applications" : "Upload evidence"; if (SetProperty(ref _isPBAS, value)) { OnPropertyChanged(nameof(DisclaimerText)); OnPropertyChanged(nameof(CanAssignToReEngagement)); } } }
        public List<int> PickList { get => _pickList; set => SetProperty(ref _pickList, value); }
        public string? FileName { get => _fileName; set => SetProperty(ref _fileName, value); }
        public string? DocumentName { get => _documentName; set { if (SetProperty(ref _documentName, value)) OnPropertyChanged(nameof(CanSubmit)); } }
        public int NumberOfJobs { get => _numberOfJobs; set { if (SetProperty(ref _numberOfJobs, value)) OnPropertyChanged(nameof(CanSubmit)); } }
        public byte[]? EvidenceBytes { get => _evidenceBytes; set { if (SetProperty(ref _evidenceBytes, value)) OnPropertyChanged(nameof(HasEvidence)); } }
        /// <summary>
        /// A new image source changes the preview height, so ImageChanged recomputes it right after
        /// the notifications.
        /// </summary>
        public object? ImageSource { get => _imageSource; set { if (SetProperty(ref _imageSource, value)) { OnPropertyChanged(nameof(HasEvidence)); OnPropertyChanged(nameof(IsAnImage)); ImageChanged(); } } }
        public string? FilePath { get => _filePath; set { if (SetProperty(ref _filePath, value)) { OnPropertyChanged(nameof(HasSelectedFile)); OnPropertyChanged(nameof(CanSubmit)); } } }
        public bool AgreedToConditions { get => _agreedToConditions; set { if (SetProperty(ref _agreedToConditions, value)) OnPropertyChanged(nameof(CanSubmit)); } }
        public bool AssignedToReEngagement { get => _assignedToReEngagement; set { if (SetProperty(ref _assignedToReEngagement, value)) OnPropertyChanged(nameof(CanAssignToReEngagement)); } }
        public bool HasReEngagement { get => _hasReEngagement; set { if (SetProperty(ref _hasReEngagement, value)) { OnPropertyChanged(nameof(HasSelectedFile)); OnPropertyChanged(nameof(CanSubmit)); OnPropertyChanged(nameof(CanAssignToReEngagement)); } } }
        /// <summary>
        /// Set from the page width in OnPageSizeAllocated, and read by ImageChanged to scale the
        /// height.
        /// </summary>
        public double EvidenceImageWidth { get => _evidenceImageWidth; set => SetProperty(ref _evidenceImageWidth, value); }
        public double EvidenceImageHeight { get => _evidenceImageHeight; set => SetProperty(ref _evidenceImageHeight, value); }


        /// <summary>
        /// At run time the constructor only fills the pick list. The random sample values are
        /// assigned only when a designer host enables design mode.
        /// </summary>
        public EvidenceUploadVM()
        {
            for (int i = 1; i <= _maxNumberOfJobs; i++)
                PickList.Add(i);

            // design mode data
            if (DesignMode.IsDesignModeEnabled)
            {
                HasReEngagement = Utilities.RandomBool(0.5);
                AgreedToConditions = Utilities.RandomBool(0.5);
                FileName = Utilities.GenerateWords(1);
                DocumentName = Utilities.RandomWords(1, 3);
                NumberOfJobs = SystemPortable.Constants.Random.Next(1, _maxNumberOfJobs);
                // Re-engagement can only be preselected when the sample data says a re-engagement
                // item exists.
                AssignedToReEngagement = HasReEngagement ? Utilities.RandomBool(0.5) : false;

                if (Utilities.RandomBool(0.5))
                    ImageSource = Utilities.RandomResourceImage();
            }
        }

        /// <summary>
        /// FilePath is assigned before validation, so a rejected file still counts as selected
        /// while its bytes are cleared. ValidatePage then blocks the upload. A cancelled browse
        /// that returns null or empty clears the previous selection's path, but its bytes are left
        /// in place.
        /// </summary>
        public async Task SelectAFile()
        {
            FilePath = await _fileBrowseService.RequestAFileCameraOrGallerySelection(Portable.Models.Forms.FileRequestType.FileFolder, "Please select an option to upload evidence", "Evidence", null, null, "evidence ", null, "upload_evidence_selectafile");

            if (!string.IsNullOrEmpty(FilePath))
            {
                FileName = _fileService.GetFileNameExplicit(FilePath);

                string error = ValidateFileSelection(FilePath);
                if (string.IsNullOrEmpty(error))
                {
                    // Fills in the title from the file name only when the user has not typed a
                    // title.
                    if (string.IsNullOrEmpty(DocumentName) && !string.IsNullOrEmpty(FileName))
                        DocumentName = _fileService.GetFileNameWithoutExtensionExplicit(FileName);

                    string fileExtension = _fileService.GetFileExtensionExplicit(FileName);

                    // Cleared first so that an earlier image preview does not remain visible after
                    // a document is chosen.
                    ImageSource = null;
                    // Matches with a case-sensitive Contains against each image format, unlike the
                    // case-insensitive equality used in ValidateFileSelection. The preview shows
                    // EvidenceBytes, which by now holds the compressed image bytes when
                    // compression ran.
                    if (MIVELIAConstants.AcceptableImageFormats.Any(a => a.Contains(fileExtension)))
                    {
                        if (EvidenceBytes?.Length > 0)
                            ImageSource = EvidenceBytes;
                    }
                }
                else
                    _messageService.DisplayAlertMessageDialog("Error", error);
            }
        }

        /// <summary>
        /// The image width is the page width less a fraction of it. For example, a width of 400
        /// with a multiplier of 4 gives 400 - 100 = 300. A zero width leaves the earlier width in
        /// place but still recomputes the height.
        /// </summary>
        public override void OnPageSizeAllocated(double width, double height)
        {
            if (width > 0)
                EvidenceImageWidth = width - (width / MIVELIAConstants.ScreenWidthMultiplierForPartialWidthImages);

            ImageChanged();
        }

        /// <summary>
        /// Only byte arrays and local path strings are measured. Strings that start with "http" in
        /// any letter case leave the height unchanged.
        /// </summary>
        private void ImageChanged()
        {
            if (ImageSource != null && EvidenceImageWidth > 0)
            {
                if (ImageSource is byte[] imageSource)
                {
                    EvidenceImageHeight = ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(imageSource, EvidenceImageWidth);
                }
                else if (ImageSource is string imageSourceStr && !imageSourceStr.ToLowerInvariant().StartsWith(@"http", StringComparison.Ordinal))
                {
                    EvidenceImageHeight = ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(imageSourceStr, EvidenceImageWidth);
                }
            }
        }

        /// <summary>
        /// The viewer receives the current image source, and the opened message is sent before the
        /// popup is pushed.
        /// </summary>
        private async Task ShowImage_Tapped()
        {
            var picturePage = new PictureViewerPage();
            picturePage.VM.ImageSource = ImageSource;
            MessagingCenter.Send("GenericStringSource", "PictureViewerModal.Opened");
            await PopupNavigation.Instance.PushAsync(picturePage);
        }

        /// <summary>
        /// Hands the in-memory bytes, together with the selected path, to the platform document
        /// opener. An alert appears when the opener reports failure.
        /// </summary>
        private void OpenEvidence_Tapped()
        {
            DownloadFile downloadFile = _fileStorageService.CreateDownloadFile(EvidenceBytes, FilePath);
            if (!_fileBrowseService.OpenDocument(downloadFile))
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly jobactive.gov.au.");
        }

        /// <summary>
        /// Checks the fields, then uploads. A null result from the service counts as a failure and
        /// leaves every field in place, so Save can be tapped again.
        /// </summary>
        private async Task PerformSubmit()
        {
            string errorMessage = ValidatePage();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                _messageService.DisplayAlertMessageDialog("Error", errorMessage);
                return;
            }

            // The record's file name comes from FilePath without its extension, not from the
            // FileName property. The extension goes into FileType with any leading dot trimmed, so
            // ".pdf" becomes "pdf".
            string fileName = _fileService.GetFileNameWithoutExtensionExplicit(FilePath);

            var evidence = new Evidence
            {
                FileName = fileName,
                NumberOfJobsApplied = NumberOfJobs,
                DocumentTitle = DocumentName,
                AddToReEngagement = AssignedToReEngagement,
                RequirementTypeCode = IsPBAS ? "PBAS" : "JSE",
                FileItem = new FileItem
                {
                    Data = EvidenceBytes,
                    FileName = fileName,
                    FileType = _fileService.GetFileExtensionExplicit(FilePath)?.TrimStart('.')
                }
            };

            // The upload and the success handling run inside the progress dialog callback.
            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Uploading File", async () =>
            {
                var result = await _jobEffortService.UploadEvidence(evidence);
                if (result != null)
                {
                    _trackService.TrackEvent("upload_evidence", new Dictionary<string, string>()
                    {
                        {"screen", nameof(EvidenceUploadVM) },
                        {"uploaded", evidence.AddToReEngagement ? "to_reengagement" : "normal_effort" },
                        {"jobseeker_type", IsPBAS ? "PBAS" : "JSE" }
                    });

                    // Marks the jobseeker effort section of the dashboard cache for refresh.
                    _jobSeekerService.DashboardCacheUpdateFor = Portable.Models.DashboardItems.DashboardCacheUpdateFor.JobseekerEffort;

                    // JobsChanged is sent before CloseUploadEvidence.
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.CloseUploadEvidence");

                    // The job count resets to 1 rather than 0. EvidenceBytes is not cleared here,
                    // but the empty FilePath makes ValidatePage reject the next submit until a new
                    // file is chosen.
                    NumberOfJobs = 1;
                    FileName = FilePath = string.Empty;
                    DocumentName = string.Empty;
                    // The chained assignment sets all three flags to false, HasReEngagement
                    // included.
                    AgreedToConditions = HasReEngagement = AssignedToReEngagement = false;

                    ImageSource = null;
                }
                else
                    _messageService.DisplayAlertMessageDialog("Error", "Evidence failed to upload, select Save to retry or try again later.");
            });
        }

        /// <summary>
        /// Returns the message for the first check that fails, in the order file, job count, title,
        /// declaration. An empty string means the page is valid.
        /// </summary>
        private string ValidatePage()
        {
            if (string.IsNullOrEmpty(FilePath) || !(EvidenceBytes?.Length > 0))
                return "Could not find the evidence file. Please select an file.";
            if (NumberOfJobs <= 0)
                return "Please enter the number of jobs.";
            if (string.IsNullOrWhiteSpace(DocumentName))
                return "Please enter a Document Name.";
            if (!AgreedToConditions)
                return "Please agree to the declaration.";
            return string.Empty;
        }

        /// <summary>
        /// EvidenceBytes is cleared at the start and again on any error, so a rejected file never
        /// leaves bytes from an earlier selection behind. The extension must equal an accepted
        /// document or image format, ignoring case.
        /// </summary>
        private string ValidateFileSelection(string filePath)
        {
            var errorMessage = string.Empty;
            EvidenceBytes = null;

            if (string.IsNullOrEmpty(filePath))
            {
                errorMessage = @"Could not find file";
                return errorMessage;
            }

            string detectedExtension = _fileService.GetFileExtensionExplicit(filePath);
            bool isDocument = MIVELIAConstants.AcceptableDocumentFormats.Any(a => detectedExtension.Equals(a, StringComparison.OrdinalIgnoreCase));
            bool isImage = MIVELIAConstants.AcceptableImageFormats.Any(a => detectedExtension.Equals(a, StringComparison.OrdinalIgnoreCase));

            if (!isDocument && !isImage)
            {
                errorMessage = @"Only document or image files can be uploaded";
                return errorMessage;
            }

            byte[] contents = _fileService.GetFileAsBytesExplicit(filePath);

            if (contents == null || contents.Length == 0)
            {
                errorMessage = @"Invalid file.";
                return errorMessage;
            }

            EvidenceBytes = contents;

            // 3145728 bytes is 3 × 1024 × 1024, matching the 3MB messages. A format that appears
            // in both lists takes the image path, and the document size check is then skipped.
            if (isImage && !CompressAndAssignImage(filePath))
                errorMessage = @"The image size exceeds 3MB after compression.";
            else if (isDocument && !_fileService.CheckDocumentForSize(filePath, 3145728))
                errorMessage = @"The document size exceeds 3MB.";

            if (!string.IsNullOrEmpty(errorMessage))
                EvidenceBytes = null;

            return errorMessage;
        }

        /// <summary>
        /// Reads the file again rather than reusing the bytes already read. Oversized images are
        /// compressed at qualities 0.74, 0.49 and 0.24, each pass working on the previous output,
        /// until they fit. The loop stops when i reaches -0.01. An uncompressed file of exactly
        /// 3145728 bytes is accepted, but compressed output must come in strictly below that size.
        /// Null bytes give false.
        /// </summary>
        private bool CompressAndAssignImage(string filePath)
        {
            var status = false;
            byte[] imageBytes = _fileService.GetFileAsBytesExplicit(filePath);
            if (imageBytes != null)
            {
                if (imageBytes.Length > 3145728)
                {
                    for (float i = 0.74f; imageBytes.Length > 3145728 && i > 0; i -= 0.25f)
                        imageBytes = _imageHelper.CompressImage(imageBytes, i);
                    if (imageBytes.Length < 3145728)
                    {
                        status = true;
                        EvidenceBytes = imageBytes;
                    }
                }
                else
                {
                    status = true;
                    EvidenceBytes = imageBytes;
                }
            }

            return status;
        }

        private async Task OnAboutUploadEvidenceTouched()
        {
            // Fetches the help text, with the built-in sentence passed as the default. Nothing is
            // opened when the text comes back empty.
            var fileInfoText = await _cmsService.GetValueFromPublishedListWithOverride("Hydra_Text_Messages", "UploadEvidenceFileInfo", "Documents have a limit of 3 MB. The only file types accepted are .docx, .jpg, .jpe, .heic, .png, .pdf and .rtf");
            if (!string.IsNullOrEmpty(fileInfoText))
            {
                // Opens a web page screen whose HTML title and encoded content are passed as JSON,
                // then records a tracking event.
                _navigateToScreen.StartView(new LinkItem
                {
                    Name = "XamarinWebPage",
                    Data = JsonConvert.SerializeObject(new HtmlContent
                    {
                        Title = "About uploading evidence",
                        Content = fileInfoText,
                        HtmlContentIsEncoded = true
                    })
                });

                _trackService.TrackEvent("upload_evidence", new Dictionary<string, string>() { { "screen", nameof(EvidenceUploadVM) } });
            }
        }
    }
}
