/*
 * View model for a volunteering form. It loads a Work record into bindable text fields, lets the
 * user attach an evidence file or photo, validates what was entered and saves it through the
 * points service. ModelUpdated copies the model into the fields; for a saved record that has an
 * evidence reference, it downloads the file once and caches it on the model. A picked file passes
 * through ValidateFileSelection and CompressAndAssignImage, which leave the accepted bytes in
 * EvidenceBytes, while ImageSource and the page width set the preview height. SaveWork needs the
 * declaration accepted and an empty result from ValidatePage; on success it clears the state and
 * tells the parent, through MessagingCenter, to refresh and close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using IoCServiceFactory = Employment.Mobile.Base.Portable.IoC.ServiceFactory;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASVolunteerWorkVM : BaseViewModel<Work>
    {
        /// <summary>
        /// 3 × 1024 × 1024 bytes. This one limit applies to documents as they are and to images
        /// after compression, and both error messages call it 3MB.
        /// </summary>
        const int MaxEvidenceSizeBytes = 3145728;

        /// <summary>
        /// Read by the can-execute check of the save command each time that check runs.
        /// </summary>
        public bool CanSubmit = false;

        bool _voluntaryWorkIsLocked;
        string _voluntaryWorkLockedInformation;

        bool _isInsert;
        bool _isEditable;
        string _createdByUser;
        string _information;
        string _employerName;
        string _contactName;
        string _contactPhone;
        string _contactEmail;
        string _employerABN;
        string _hoursWorked;
        string _filePath;
        byte[] _evidenceBytes;
        object _imageSource;
        string _documentName;
        string _declarationText;
        bool _acceptedDeclaration;
        string _nLRZeroPointExplanation;
        bool _assignedToReEngagement;
        bool _hasReEngagement;

        /// <summary>
        /// The services below are resolved from the IoC container on every access rather than held
        /// in fields.
        /// </summary>
        IJobSeekerService _jobSeekerService => IoCServiceFactory.Resolve<IJobSeekerService>();
        IBlueWordService _blueWordService => IoCServiceFactory.Resolve<IBlueWordService>();
        IPointsService _pointsService => IoCServiceFactory.Resolve<IPointsService>();
        FileService _fileService => IoCServiceFactory.Resolve<FileService>();
        IImageHelper _imageHelper => IoCServiceFactory.Resolve<IImageHelper>();
        IFileBrowseService _fileBrowseService => IoCServiceFactory.Resolve<IFileBrowseService>();
        IFileStorageService _fileStorageService => IoCServiceFactory.Resolve<IFileStorageService>();

        /// <summary>
        /// Each of these expression-bodied commands returns a new Command instance every time the
        /// property is read.
        /// </summary>
        public ICommand TouchSaveVolunteerWorkCommand => new Command(async () => await SaveWork(), () => CanSubmit);
        public ICommand TouchCancelVolunteerWorkCommand => new Command(CloseView);
        public ICommand TouchAcceptedDeclarationDisclaimerLabelCommand => new Command(() => AcceptedDeclaration = !AcceptedDeclaration);
        public ICommand TouchAboutUploadEvidenceCommand => new Command(async () => await OnAboutUploadEvidenceTouched());
        public ICommand TouchSelectFileCommand => new Command(async () => await SelectAFile());
        public ICommand TouchClearDocumentNameCommand => new Command(() => DocumentName = null);
        public ICommand TouchShowImageCommand => new Command(async () => await ShowImage_Tapped());
        public ICommand TouchOpenEvidenceCommand => new Command(OpenEvidence_Tapped);

        #region Getters

        public string DatePickerFormat => "dd MMM yyyy";
        /// <summary>
        /// With IsEditable false this gives "View Volunteering" whatever IsInsert is. Otherwise it
        /// gives "Add Volunteering" when IsInsert is true and "Edit Volunteering" when it is false.
        /// </summary>
        public string Title => !IsEditable ? "View Volunteering" : (IsInsert ? "Add" : "Edit") + " Volunteering";
        /// <summary>
        /// Exposed for the view to check the email field. It needs a word character first, then an
        /// @, and it must end in a dot followed by two or three lowercase letters.
        /// </summary>
        public string EmailAddressRegex => "^\\w+[\\w-\\.]*\\@\\w+((-\\w+)|(\\w*))\\.[a-z]{2,3}$";
        /// <summary>
        /// True only when there are bytes and there is at least one of them, so an empty array
        /// counts as no evidence.
        /// </summary>
        public bool HasEvidence => EvidenceBytes != null && EvidenceBytes.Length != 0;
        public bool IsAnImage => ImageSource != null;
        public bool HasSelectedFile => !string.IsNullOrEmpty(FilePath);
        /// <summary>
        /// In insert mode the document name field is always shown. When viewing or editing, it
        /// appears only if the record already has a document name.
        /// </summary>
        public bool CanViewDocumentNameField => IsInsert || !string.IsNullOrEmpty(DocumentName);
        public bool CanEditDocumentNameField => IsInsert;

        #endregion Getters

        #region Property methods

        public bool VoluntaryWorkIsLocked
        {
            get { return _voluntaryWorkIsLocked; }
            set => SetProperty(ref _voluntaryWorkIsLocked, value);
        }

        public string VoluntaryWorkLockedInformation
        {
            get { return _voluntaryWorkLockedInformation; }
            set => SetProperty(ref _voluntaryWorkLockedInformation, value);
        }

        public bool IsInsert
        {
            get => _isInsert;
            set
            {
                // SetProperty returns true only when the value really changed, so the dependent
                // notifications below fire only then.
                if (SetProperty(ref _isInsert, value))
                {
                    OnPropertyChanged(nameof(Title));
                    OnPropertyChanged(nameof(CanViewDocumentNameField));
                    OnPropertyChanged(nameof(CanEditDocumentNameField));
                }
            }
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (SetProperty(ref _isEditable, value))
                {
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        public string CreatedByUser
        {
            get => _createdByUser;
            set => SetProperty(ref _createdByUser, value);
        }

        public string Information
        {
            get => _information;
            set => SetProperty(ref _information, value);
        }

        public string EmployerName
        {
            get => _employerName;
            set => SetProperty(ref _employerName, value);
        }

        public string ContactName
        {
            get => _contactName;
            set => SetProperty(ref _contactName, value);
        }

        public string ContactPhone
        {
            get => _contactPhone;
            set => SetProperty(ref _contactPhone, value);
        }

        public string ContactEmail
        {
            get => _contactEmail;
            set => SetProperty(ref _contactEmail, value);
        }

        public string EmployerABN
        {
            get => _employerABN;
            set => SetProperty(ref _employerABN, value);
        }

        public string HoursWorked
        {
            get => _hoursWorked;
            set => SetProperty(ref _hoursWorked, value);
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                // HasSelectedFile is computed from FilePath, so it has to be re-announced here.
                if (SetProperty(ref _filePath, value))
                {
                    OnPropertyChanged(nameof(HasSelectedFile));
                    OnPropertyChanged(nameof(CanSubmit));
                }
            }
        }

        public byte[] EvidenceBytes
        {
            get { return _evidenceBytes; }
            set
            {
                if (SetProperty(ref _evidenceBytes, value))
                {
                    OnPropertyChanged(nameof(HasEvidence));
                }
            }
        }

        public object ImageSource
        {
            get { return _imageSource; }
            set
            {
                // Changing the image also raises a notification for HasEvidence and recalculates
                // the preview height for the new source.
                if (SetProperty(ref _imageSource, value))
                {
                    OnPropertyChanged(nameof(HasEvidence));
                    OnPropertyChanged(nameof(IsAnImage));
                    ImageChanged();
                }
            }
        }

        public string DocumentName
        {
            get => _documentName;
            set
            {
                // Clearing the name (TouchClearDocumentNameCommand sets it to null) can hide the
                // field outside insert mode, so CanViewDocumentNameField is raised as well.
                if (SetProperty(ref _documentName, value))
                {
                    OnPropertyChanged(nameof(CanSubmit));
                    OnPropertyChanged(nameof(CanViewDocumentNameField));
                }
            }
        }

        public string DeclarationText
        {
            get => _declarationText;
            set => SetProperty(ref _declarationText, value);
        }

        public bool AcceptedDeclaration
        {
            get => _acceptedDeclaration;
            set => SetProperty(ref _acceptedDeclaration, value);
        }

        public string NLRZeroPointExplanation
        {
            get { return _nLRZeroPointExplanation; }
            set => SetProperty(ref _nLRZeroPointExplanation, value);
        }

        public bool AssignedToReEngagement
        {
            get => _assignedToReEngagement;
            set => SetProperty(ref _assignedToReEngagement, value);
        }

        public bool HasReEngagement
        {
            get => _hasReEngagement;
            set => SetProperty(ref _hasReEngagement, value);
        }

        /// <summary>
        /// -1 means the width is not known yet. ImageChanged needs a width above zero, so no height
        /// is worked out until OnPageSizeAllocated supplies a real width.
        /// </summary>
        double _evidenceImageWidth = -1;
        public double EvidenceImageWidth
        {
            get => _evidenceImageWidth;
            set => SetProperty(ref _evidenceImageWidth, value);
        }
        double _evidenceImageHeight = -1;
        public double EvidenceImageHeight
        {
            get => _evidenceImageHeight;
            set => SetProperty(ref _evidenceImageHeight, value);
        }

        #endregion Property methods

        public PBASVolunteerWorkVM()
        {
            // Random sample content is filled in only inside a visual designer. At runtime the
            // constructor leaves every field at its default.
            if (DesignMode.IsDesignModeEnabled)
            {
                // Content.
                EmployerABN = (Utilities.RandomBool(0.5) ? Utilities.GenerateNumbers(10) : string.Empty);
                Information = Utilities.GenerateSentences(1);
                EmployerName = (Utilities.RandomBool(0.5) ? $"{Utilities.RandomWords(1, 3)} Pty Ltd" : string.Empty);
                HoursWorked = (Utilities.RandomBool(0.5) ? string.Format("{0}", Math.Round(Constants.Random.NextDouble() * 20, 2)) : string.Empty);
                ContactEmail = Utilities.GenerateEmail();
                ContactPhone = Utilities.GeneratePhone();
                ContactName = Utilities.RandomWords(1, 3);
                DocumentName = Utilities.RandomWords(1, 3);
                CreatedByUser = Utilities.RandomBool(0.5) ? "Added by " + Utilities.GenerateWords(1) : string.Empty;
                AcceptedDeclaration = Utilities.RandomBool(0.5);
                IsEditable = Utilities.RandomBool(0.5);
                // Insert mode is only produced together with editable mode, which matches how
                // Title pairs the two flags.
                IsInsert = IsEditable && Utilities.RandomBool(0.5);
                DeclarationText = Utilities.GenerateSentences(1);
                AssignedToReEngagement = Utilities.RandomBool(0.5);

                // Image.
                if (Utilities.RandomBool(0.5))
                {
                    ImageSource = Utilities.RandomResourceImage();
                }
            }
        }

        /// <summary>
        /// Loads the declaration, the introduction and the locked-period texts from the CMS list,
        /// which comes from the base class. Each call passes an HTML default to use as the
        /// fallback.
        /// </summary>
        public override async Task Init()
        {
            DeclarationText = await _cmsService.GetValueFromPublishedListWithOverride("PbasTemplates", "Hydra_VolunteerWorkDeclaration",
                @"
I declare that:
<ul>
    <li>The information I have recorded is true and correct.</li>
    <li>I understand that if the information I have recorded is not true and correct, my payment may be held up, reduced or cancelled.</li>
</ul>
");
            Information = await _cmsService.GetValueFromPublishedListWithOverride("PbasTemplates", "Hydra_VolunteeringIntroduction",
                @"<p>
You can report 10 points of volunteering each reporting period. If you already asked us or your provider to add your volunteering, check that it's correct below.
</p>
");

            VoluntaryWorkLockedInformation = await _cmsService.GetValueFromPublishedListWithOverride("PbasTemplates", "Hydra_VolunteeringNLRLocked",
                @"<p>
You already added volunteering.
</p>
<p>
    You don't have to report any more points this period. But if you would like to, please add a different points type.
</p>
");
        }

        protected override async Task ModelUpdated()
        {
            // A null Model turns the text fields into empty strings and EvidenceBytes into null,
            // leaving the form blank.
            EmployerName = Model?.EmployerName ?? string.Empty;
            ContactEmail = Model?.ContactEmail ?? string.Empty;
            ContactPhone = Model?.ContactPhone ?? string.Empty;
            ContactName = Model?.ContactName ?? string.Empty;
            EmployerABN = Model?.ABN ?? string.Empty;
            DocumentName = Model?.FileItem?.FileName ?? string.Empty;
            // Comparing a null Model against zero gives false, so an absent model or a zero value
            // leaves the field empty. For example, 7.456 hours shows as "7.46".
            HoursWorked = Model?.HoursWorked > 0 ? string.Format("{0}", Math.Round(Model.HoursWorked, 2)) : string.Empty;
            EvidenceBytes = Model?.FileItem?.Data;
            // The declaration is cleared every time a model is loaded, so the user has to accept
            // it again before each save.
            AcceptedDeclaration = false;
            // True only when the record carries a re-engagement requirement id greater than zero.
            // A null model gives false.
            AssignedToReEngagement = Model?.ReEngagementRequirementId > 0;

            // The evidence file is fetched only for an existing record that has a reference and no
            // loaded file. The result is stored on Model.FileItem, so a later ModelUpdated on the
            // same model does not fetch it again.
            if (Model != null && !IsInsert && Model.EvidenceReference.HasValue && Model.FileItem == null)
            {
                Model.FileItem = await _pointsService.GetEvidenceDocument(Model.WorkId, Model.EvidenceReference.Value);

                if (Model.FileItem != null)
                {
                    DocumentName = Model.FileItem.FileName ?? string.Empty;
                    EvidenceBytes = Model.FileItem.Data;
                    // The random name with the file's extension gives OpenEvidence_Tapped a file
                    // name to write to and gives SaveWork an extension to read the file type from.
                    FilePath = _fileService.GetRandomFileName() + "." + Model.FileItem.FileType?.TrimStart('.');

                    // This will run an onPropertyChanged event to show the image at the moment.
                    if (MIVELIAConstants.AcceptableImageFormats.Any(a => a.Contains(Model.FileItem.FileType)))
                    {
                        var fileBytesByteArray = EvidenceBytes;
                        var bytesAreNull = fileBytesByteArray == null || fileBytesByteArray.Length == 0;

                        // Only non-empty bytes are shown as an image; setting ImageSource also
                        // updates the preview height.
                        if (bytesAreNull == false)
                        {
                            ImageSource = EvidenceBytes;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hands the search text straight to the shared employer helper. An empty default asks it
        /// for suggestions with no filter.
        /// </summary>
        public async Task<List<string>> GetEmployerSuggestions(string employerNameSearch = "")
        {
            return await WorkEmployerHelper.GetWorkEmployers(employerNameSearch);
        }

        public override void OnPageSizeAllocated(double width, double height)
        {
            // A width of zero or less leaves the earlier width in place. ImageChanged is still
            // called and does nothing while the width is not positive.
            if (width > 0)
            {
                // The image takes the page width minus a share of it set by the partial-width
                // multiplier.
                EvidenceImageWidth = width - (width / MIVELIAConstants.ScreenWidthMultiplierForPartialWidthImages);
            }

            ImageChanged();
        }

        /// <summary>
        /// Works out the preview height from the image source at the current width, keeping its
        /// aspect ratio.
        /// </summary>
        void ImageChanged()
        {
            if (ImageSource != null
                && EvidenceImageWidth > 0)
            {
                // Byte arrays come from a loaded or picked evidence file.
                var bytes = ImageSource as byte[];

                if (bytes != null)
                {
                    EvidenceImageHeight = ServiceFactory.Resolve<MIVELIA.Portable.Services.Interface.IImageHelper>()
                        .GetImageHeightRatioMaintainingAspectRatio(bytes, EvidenceImageWidth);

                    return;
                }

                // Any source that is neither a byte array nor a string, such as the designer's
                // resource image, leaves the height unchanged.
                var uri = ImageSource as string;

                if (uri != null)
                {
                    // The text is lower-cased before the check, so any source that starts with
                    // http or https, in any letter case, is skipped and keeps its earlier height.
                    // Only local strings are measured.
                    if (uri.ToLowerInvariant().StartsWith("http", StringComparison.Ordinal))
                    {
                        return;
                    }

                    EvidenceImageHeight = ServiceFactory.Resolve<MIVELIA.Portable.Services.Interface.IImageHelper>()
                        .GetImageHeightRatioMaintainingAspectRatio(uri, EvidenceImageWidth);
                }
            }
        }

        async Task ShowImage_Tapped()
        {
            PictureViewerPage viewer_page = new PictureViewerPage();
            viewer_page.VM.ImageSource = ImageSource;

            // The opened message is sent before the popup is pushed, so listeners hear of it
            // before the viewer appears.
            MessagingCenter.Send("GenericStringSource", "PictureViewerModal.Opened");
            await PopupNavigation.Instance.PushAsync(viewer_page);
        }

        void OpenEvidence_Tapped()
        {
            // Writes the evidence bytes to a download file named from FilePath, then asks the
            // platform to open that file. An error dialog is shown only when opening it returns
            // false.
            var fileToOpen = _fileStorageService.CreateDownloadFile(EvidenceBytes, FilePath);

            if (!_fileBrowseService.OpenDocument(fileToOpen))
            {
                _messageService.DisplayAlertMessageDialog("Error", "Something is not quite right. Please try again later or use mobile-friendly portal.example.", false);
            }
        }

        async Task SelectAFile()
        {
            var filePathOfSelection = await _fileBrowseService.RequestAFileCameraOrGallerySelection(FileRequestType.CameraOrGalleryOrFile, "Please select an option to upload evidence", "Evidence", null, null, "evidence ", null, "volunteer_work_selectafile");

            // FilePath is set straight away, even when the user cancels and it is empty, so
            // HasSelectedFile follows the latest choice.
            FilePath = filePathOfSelection;

            if (!string.IsNullOrEmpty(FilePath))
            {
                var fileName = _fileService.GetFileNameExplicit(FilePath);
                // On success this sets EvidenceBytes as a side effect (the compressed bytes for
                // images); on failure it leaves EvidenceBytes null.
                var validationFileMessage = ValidateFileSelection(FilePath);

                if (string.IsNullOrEmpty(validationFileMessage))
                {
                    // A document name the user has already typed is kept. Only an empty name is
                    // filled from the file name without its extension.
                    if (string.IsNullOrEmpty(DocumentName)
                    && !string.IsNullOrEmpty(fileName))
                    {
                        DocumentName = _fileService.GetFileNameWithoutExtensionExplicit(fileName);
                    }

                    var fileExtension = _fileService.GetFileExtensionExplicit(fileName);

                    // The evidence has been selected and therefore we can clear the existing stored values.
                    ImageSource = null;

                    // A picked image is previewed from the validated, possibly compressed bytes,
                    // not from the file on disk. A picked document leaves ImageSource null.
                    if (MIVELIAConstants.AcceptableImageFormats.Any(a => a.Contains(fileExtension)))
                    {
                        var fileBytesByteArray = EvidenceBytes;
                        var bytesAreNull = fileBytesByteArray == null || fileBytesByteArray.Length == 0;

                        if (bytesAreNull == false)
                        {
                            ImageSource = EvidenceBytes;
                        }
                    }
                }
                else
                {
                    _messageService.DisplayAlertMessageDialog("Error", validationFileMessage, false);
                }
            }
        }

        async Task SaveWork()
        {
            Serilog.Log.Verbose($"{nameof(PBASVolunteerWorkVM)}.{nameof(SaveWork)}");

            // The declaration is checked before any validation, so an unaccepted declaration shows
            // only its own message.
            if (AcceptedDeclaration)
            {
                string message = await ValidatePage();

                if (string.IsNullOrEmpty(message))
                {
                    var work = new Work
                    {
                        WorkType = "VolWork",
                        ContactEmail = ContactEmail,
                        ContactPhone = ContactPhone,
                        ContactName = ContactName,
                        EmployerName = EmployerName,
                        HoursWorked = Utilities.IsDecimal(HoursWorked) ? Math.Round(Convert.ToDecimal(HoursWorked), 2) : decimal.Zero,
                        FileItem = (!HasEvidence ? (FileItem)null : new FileItem { Data = EvidenceBytes, FileName = DocumentName, FileType = _fileService.GetFileExtensionExplicit(FilePath)?.TrimStart('.') })
                    };

                    // The identifiers, status, evidence reference and concurrency value are
                    // carried over from the loaded record. Without a Model, they stay at the
                    // defaults of a new Work.
                    if (Model != null)
                    {
                        work.WorkId = Model.WorkId;
                        work.StatusCode = Model.StatusCode;
                        work.EvidenceReference = Model.EvidenceReference;
                        work.ReEngagementRequirementId = Model.ReEngagementRequirementId;
                        work.OptimisticConcurrencyCheckValue = Model.OptimisticConcurrencyCheckValue;
                        work.JobSeekerId = Model.JobSeekerId;
                        work.UpdatedOn = Model.UpdatedOn;
                        work.CreatedOn = Model.CreatedOn;
                    }

                    // External data validation
                    _messageService.ShowProgress("Saving");

                    var workResult = await _pointsService.CreateOrUpdateWork(work);

                    _messageService.HideProgress();

                    // Success means a non-null result with a WorkId greater than zero. Any other
                    // result leaves the view open and shows no message from this method.
                    if (workResult is { WorkId: > 0 })
                    {
                        // The form is cleared before closing, so Model and the evidence are gone
                        // if the view model is used again.
                        DocumentName = FilePath = string.Empty;
                        EvidenceBytes = null;
                        Model = null;

                        // Flags every dashboard section for refresh, since the saved volunteering
                        // can change what the dashboard shows.
                        _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.All;

                        // Inform parent
                        MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");
                        // Clear current record and close the view
                        CloseView();
                    }
                }
                else
                {
                    _messageService.DisplayAlertMessageDialog("Error", message, false);
                }
            }
            else
            {
                _messageService.DisplayAlertMessageDialog("Error", "Please indicate that you accept the declaration", true);
            }
        }

        /// <summary>
        /// Collects every problem found rather than stopping at the first one, joining them with
        /// newlines. An empty string means the page is valid.
        /// </summary>
        async Task<string> ValidatePage()
        {
            string msg = string.Empty;
            string blueWordMessage;

            // BlueWord (Org Name) check.
            if (!string.IsNullOrEmpty(EmployerName))
            {
                blueWordMessage = await _blueWordService.CheckBlueWords(EmployerName);
                if (!string.IsNullOrEmpty(blueWordMessage))
                {
                    // The message shown is the service's general ErrorMessage plus the field
                    // label, not the text returned by the check.
                    msg += (string.IsNullOrEmpty(msg) ? string.Empty : Environment.NewLine) + $"{_blueWordService.ErrorMessage} (Organisation name)";
                }
            }

            // At least one of email and phone is needed. Either one alone is enough.
            if (string.IsNullOrEmpty(ContactEmail) && string.IsNullOrEmpty(ContactPhone))
            {
                msg += (string.IsNullOrEmpty(msg) ? string.Empty : Environment.NewLine) + "Please enter either Email or Phone details";
            }

            // BlueWord (Contact Name) check.
            if (!string.IsNullOrEmpty(ContactName))
            {
                blueWordMessage = await _blueWordService.CheckBlueWords(ContactName);

                if (!string.IsNullOrEmpty(blueWordMessage))
                {
                    msg += (string.IsNullOrEmpty(msg) ? string.Empty : Environment.NewLine) + $"{_blueWordService.ErrorMessage} (Contact name)";
                }
                else if (Constants.InvalidSpecialCharacters.Any(a => ContactName.Contains(a)))
                {
                    msg += (string.IsNullOrEmpty(msg) ? string.Empty : Environment.NewLine) + $"Contact name contains invalid characters ({Constants.InvalidSpecialCharacters})";
                }
            }

            // BlueWord (Document Name) check.
            if (!string.IsNullOrEmpty(DocumentName))
            {
                blueWordMessage = await _blueWordService.CheckBlueWords(DocumentName);

                if (!string.IsNullOrEmpty(blueWordMessage))
                {
                    msg += (string.IsNullOrEmpty(msg) ? string.Empty : Environment.NewLine) + $"{_blueWordService.ErrorMessage} (Document name)";
                }
            }

            return msg;
        }

        /// <summary>
        /// This will validate the file selection and set the <see cref="EvidenceBytes"/> if everything is validated.
        /// </summary>
        /// <returns>The error message in case validation fails</returns>
        string ValidateFileSelection(string filePath)
        {
            var errorMessage = string.Empty;

            // Always clear this in case the user is changing their choice in document upload.
            EvidenceBytes = null;

            // An empty path returns "Could not find file" without reading anything.
            if (string.IsNullOrEmpty(filePath))
            {
                errorMessage = "Could not find file";
            }
            else
            {
                var fileExtension = _fileService.GetFileExtensionExplicit(filePath);

                // Check if it is an image type that can be handled.
                if (!MIVELIAConstants.AcceptableDocumentFormats.Contains(fileExtension)
                    && !MIVELIAConstants.AcceptableImageFormats.Contains(fileExtension))
                {
                    errorMessage = "Only document or image files can be uploaded";
                }
                else
                {
                    // Convert the field to bytes.
                    var fileBytes = _fileService.GetFileAsBytesExplicit(filePath);

                    // A file that reads as null or zero length is reported as invalid.
                    if (fileBytes == null || fileBytes.Length == 0)
                    {
                        errorMessage = "Invalid file.";
                    }
                    else
                    {
                        // The raw bytes are stored first. For images, CompressAndAssignImage then
                        // replaces them with the bytes that fit or reports failure, and the value
                        // is cleared again.
                        EvidenceBytes = fileBytes;

                        if (MIVELIAConstants.AcceptableImageFormats.Contains(fileExtension)
                            && !CompressAndAssignImage(filePath))
                        {
                            errorMessage = "The image size exceeds 3MB after compression.";
                            EvidenceBytes = null;
                        }
                        else if (MIVELIAConstants.AcceptableDocumentFormats.Contains(fileExtension)
                            && !_fileService.CheckDocumentForSize(filePath, MaxEvidenceSizeBytes))
                        {
                            errorMessage = "The document size exceeds 3MB.";
                            EvidenceBytes = null;
                        }
                    }
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Compresses the image until it fits the size limit and sets the <see cref="EvidenceBytes"/> when it does.
        /// </summary>
        /// <returns>Whether the image fits the size limit</returns>
        bool CompressAndAssignImage(string filePath)
        {
            var imageFits = false;
            // The image file is read again here rather than taking the bytes already read by the
            // caller.
            var imageBytes = _fileService.GetFileAsBytesExplicit(filePath);

            // A file that cannot be read leaves imageFits false, which the caller reports as too
            // large.
            if (imageBytes != null)
            {
                if (imageBytes.Length > MaxEvidenceSizeBytes)
                {
                    // Quality goes 0.74, 0.49, 0.24, and the loop stops once quality falls to
                    // −0.01 or the bytes fit. So there are at most three passes, each compressing
                    // the output of the previous one. For example, a 5,000,000-byte image that
                    // drops to 2,900,000 at 0.74 is compressed only once.
                    for (var quality = 0.74f; imageBytes.Length > MaxEvidenceSizeBytes && quality > 0f; quality -= 0.25f)
                    {
                        imageBytes = _imageHelper.CompressImage(imageBytes, quality);
                    }

                    // This is a strict less-than, so a result of exactly 3145728 bytes does not
                    // count as fitting, and EvidenceBytes is not assigned.
                    if (imageBytes.Length < MaxEvidenceSizeBytes)
                    {
                        imageFits = true;
                        EvidenceBytes = imageBytes;
                    }
                }
                else
                {
                    imageFits = true;
                    EvidenceBytes = imageBytes;
                }
            }

            return imageFits;
        }

        async Task OnAboutUploadEvidenceTouched()
        {
            // The fallback text lists the accepted file types and the limit, and it is used when
            // the CMS has no entry.
            var helpMessage = await _cmsService.GetValueFromPublishedListWithOverride(
                "Hydra_Text_Messages", "UploadEvidenceFileInfo", "Documents have a limit of 3 MB. The only file types accepted are .docx, .jpg, .jpe, .heic, .png, .pdf and .rtf");
            
            if (!string.IsNullOrEmpty(helpMessage))
            {
                // The help text is serialised as HtmlContent into the link item's data and shown
                // on a web page view. The analytics event is sent only when that page is opened.
                _navigateToScreen.StartView(new LinkItem
                {
                    Name = "XamarinWebPage",
                    Data = JsonConvert.SerializeObject(new HtmlContent
                    {
                        Title = "About uploading evidence",
                        Content = helpMessage,
                        HtmlContentIsEncoded = true
                    })
                });

                _trackService.TrackEvent("upload_evidence", new Dictionary<string, string> { { "screen", nameof(PBASVolunteerWorkVM) } });
            }
        }

        /// <summary>
        /// Drops the bound record, then leaves navigation to whoever listens for the close message.
        /// SaveWork has already set Model to null by the time it calls this.
        /// </summary>
        void CloseView()
        {
            // Set the datacontext to nothing to dump the data model
            if (Model != null)
            {
                Model = null;
            }

            // Send the message to navigate away.
            MessagingCenter.Send("GenericStringSource", "JobSearchEffort.ClosePBASVolunteerWork");
        }
    }
}
