/*
 * Backs one résumé or cover letter in two roles: as a list row filled from a
 * JobseekerDocumentModel through ModelUpdated, and as the upload page where a file is picked,
 * checked and sent. PerformSelectFile asks the file browser for a path, ValidateFileSelection
 * checks extension, content and size and keeps the bytes in _documentFile, and PerformSubmit
 * re-checks the page with ValidatePage before uploading those bytes. The
 * _suppressListReloadMessage flag is shared by the picker, the help page and OnDisappearing, so
 * leaving the page for those screens does not send the list's reload message. Deletes and uploads
 * report back to the list page through MessagingCenter messages from the "GenericStringSource"
 * sender.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Views.Resumes;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable;
using Serilog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Resumes
{
    public class JobSeekerDocumentVM : BaseViewModel<JobseekerDocumentModel>
    {
        #region Services

        /// <summary>
        /// Each service property resolves from the service factory on every access instead of
        /// holding a reference.
        /// </summary>
        private IFileBrowseService _fileBrowseService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IFileBrowseService>();
        private IJobSeekerDocumentService _jobSeekerDocumentService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IJobSeekerDocumentService>();
        private FileService _fileService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<FileService>();
        #endregion

        #region Members

        /// <summary>
        /// Bytes of the last file that passed the extension and content checks;
        /// ValidateFileSelection resets it to null on every selection, and PerformSubmit uploads it
        /// as it stands.
        /// </summary>
        private byte[] _documentFile;
        /// <summary>
        /// When true, OnDisappearing skips the list reload message; it is raised while the file
        /// picker or the help page is in front, since those also make this page disappear.
        /// </summary>
        private bool _suppressListReloadMessage;
        private string _filePath;
        private string _fileName;
        private JobSeekerDocumentType _documentType;
        private string _documentName;
        private bool _agreedToConditionsOfUse;
        private string _dateUploaded;

        /// <summary>
        /// Matches any character other than an ASCII letter, digit or space; used to strip a file
        /// name down to something ValidatePage will accept.
        /// </summary>
        private readonly Regex _specialCharReplacementRegex = new Regex(@"[^a-zA-Z0-9 ]");
        /// <summary>
        /// Day and month may have one or two digits, so both padded and unpadded day/month/year
        /// text parses.
        /// </summary>
        private readonly string[] dateTimeFormats = { "dd/MM/yyyy", "d/MM/yyyy", "dd/M/yyyy", "d/M/yyyy" };

        #endregion

        #region Bindable Commands

        /// <summary>
        /// Expression-bodied, so each read of a command property builds a new Command instance.
        /// </summary>
        public ICommand SelectFileCommand => new Command(async () => await PerformSelectFile());
        public ICommand CancelCommand => new Command(PerformCancel);
        public ICommand SubmitCommand => new Command(async () => await PerformSubmit());

        public ICommand DeleteCommand => new Command(async () => await PerformDelete());

        public ICommand TouchClearDocumentNameCommand => new Command(() =>
        {
                DocumentName = null;
        });

        public ICommand TouchAboutUploadDocumentsCommand => new Command(async () => await OnAboutUploadDocumentsTouched());

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Has no backing field, so the FilePath and AgreedToConditionsOfUse setters raise its
        /// change notice themselves.
        /// </summary>
        public bool CanSubmit => HasSelectedFile && AgreedToConditionsOfUse;
        public string DocumentTypeAsString => DocumentType == JobSeekerDocumentType.Resume ? Constants.ResumeWithAccent.ToUpperFirstChar() : "Cover Letter";
        public string ConditionsOfUseString => $"Read and agree to the <a href='https://jobsearch.gov.au/privacy-and-conditions'>Privacy and conditions</a>";
        public bool HasSelectedFile => !string.IsNullOrEmpty(FilePath);
        public string DeleteButtonAccessibleString => DocumentType == JobSeekerDocumentType.Resume ? "Delete " + Constants.ResumeWithAccent + " " + Model?.Title : "Delete cover letter " + Model?.Title;

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Runs only on a real change: FileName is derived from the path, and a null or
                // empty path sets it to an empty string.
                if (SetProperty(ref _filePath, value, nameof(FilePath)))
                {
                    FileName = string.IsNullOrEmpty(FilePath) ? string.Empty : _fileService.GetFileNameExplicit(FilePath);

                    OnPropertyChanged(nameof(HasSelectedFile));
                    OnPropertyChanged(nameof(CanSubmit));
                }
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set { SetProperty(ref _fileName, value, nameof(FileName)); }
        }

        public JobSeekerDocumentType DocumentType
        {
            get => _documentType;
            set
            {
                // Both display strings read DocumentType, so they are refreshed whenever it
                // changes.
                if (SetProperty(ref _documentType, value, nameof(DocumentType)))
                {
                    OnPropertyChanged(nameof(DocumentTypeAsString));
                    OnPropertyChanged(nameof(DeleteButtonAccessibleString));
                }
            }
        }

        public string DocumentName
        {
            get => _documentName;
            set { SetProperty(ref _documentName, value, nameof(DocumentName)); }
        }

        public bool AgreedToConditionsOfUse
        {
            get { return _agreedToConditionsOfUse; }
            set
            {
                if (SetProperty(ref _agreedToConditionsOfUse, value, nameof(AgreedToConditionsOfUse)))
                {
                    OnPropertyChanged(nameof(CanSubmit));
                }
            }
        }

        public string DateUploaded
        {
            get
            {
                // Text in one of dateTimeFormats is shown as a two-digit day, abbreviated month
                // name and four-digit year; anything else, including null, is returned unchanged.
                if (DateTime.TryParseExact(_dateUploaded, dateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var outDateTime))
                {
                    return outDateTime.ToString("dd MMM yyyy");
                }

                return _dateUploaded;
            }
            set { SetProperty(ref _dateUploaded, value, nameof(DateUploaded)); }
        }

        #endregion

        #region Constructors

        public JobSeekerDocumentVM()
        {
            // Designer preview only: fills the page with random sample values; at run time the
            // properties start empty and are set from the model or by the user.
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                DocumentType = Utilities.RandomBool()
                                   ? JobSeekerDocumentType.Resume
                                   : JobSeekerDocumentType.CoverLetter;
                DateUploaded = Utilities.RandomDateTime().ToString(Utilities.RandomEntryFromList(dateTimeFormats));

                FilePath = _fileService.GetFullFilePath(_fileService.GetRandomFileName("") + Utilities.RandomEntryFromList(MIVELIAConstants.AcceptableDocumentFormats));
                AgreedToConditionsOfUse = Utilities.RandomBool();
                DocumentName = Utilities.GenerateWords();
            }
        }

        #endregion

        #region Common

        /// <summary>
        /// Copies the model's title, last-update text and type into the bound properties; a null
        /// model leaves them as they were.
        /// </summary>
        protected override async Task ModelUpdated()
        {
            if (Model != null)
            {
                FileName = Model.Title;
                DateUploaded = Model.LastUpdatedOn;
                DocumentType = Model.JobSeekerDocumentType;
            }
        }

        public override async Task OnDisappearing()
        {
            // Tells the list page to reload when this page goes away, unless the page is only
            // covered by the picker or the help page.
            if (!_suppressListReloadMessage)
            {
                MessagingCenter.Send("GenericStringSource", "JobseekerDocument.OnAdd");
            }
        }

        public override async Task OnAppearing()
        {
            // Clearing the flag here also undoes OnAboutUploadDocumentsTouched, which leaves it
            // set when the help page opens.
            _suppressListReloadMessage = false;
        }

        private async Task PerformDelete()
        {
            if (Model != null)
            {
                Log.Verbose("JobSeekerDocumentVM.PerformDelete");
                // The event is recorded before the confirmation prompt, so it is sent even when
                // the user answers No.
                _trackService.TrackEvent($"Deleted {DocumentType}");

                if (await _messageService.DisplayAlertMessageDialogForResult("Confirm", $"Are you sure you want to delete {FileName}?", "Yes", "No"))
                {
                    await _jobSeekerDocumentService.DeleteJobseekerDocument(Model.Id);
                    // The list page listens for these two messages while it is on screen and
                    // reloads its lists when either arrives.
                    MessagingCenter.Send("GenericStringSource", DocumentType == JobSeekerDocumentType.Resume ? "Resume.OnListUpdated" : "CoverLetter.OnListUpdated");
                }
            }
        }

        private async Task PerformSelectFile()
        {
            Log.Verbose("JobSeekerDocumentVM.PerformSelectFile");

            // Raised before the picker opens so the disappearance it causes does not trigger a
            // reload, and lowered again at the end of this method.
            _suppressListReloadMessage = true;
            MessagingCenter.Send("GenericStringSource", "JobSeekerDocumentVM.ChangeNavBarColor");
            string fileToUpload = await _fileBrowseService.RequestFile(FileRequestType.SingleFileSelection, "downloads", this.DocumentType == JobSeekerDocumentType.CoverLetter ? "CoverLetter " : "Resume ", true, "upload_jobseeker_document");
            // Assigning first updates FileName, which the default-name step below reads; a
            // cancelled pick leaves an empty path and skips validation.
            FilePath = fileToUpload;
            if (!string.IsNullOrEmpty(FilePath))
            {
                string errorMessage = ValidateFileSelection(FilePath);

                if (string.IsNullOrEmpty(errorMessage))
                {
                    // A name the user already typed is kept; otherwise the file name without
                    // extension, stripped of special characters, becomes the default, e.g. a base
                    // name My_CV-2 gives MyCV2.
                    if (string.IsNullOrWhiteSpace(DocumentName) && !string.IsNullOrWhiteSpace(FileName))
                    {
                        DocumentName = _specialCharReplacementRegex.Replace(_fileService.GetFileNameWithoutExtensionExplicit(FileName), string.Empty);
                    }
                }
                else
                {
                    // Clearing the path also clears FileName and turns CanSubmit false, so a
                    // rejected file cannot be submitted.
                    this.FilePath = string.Empty;

                    _messageService.DisplayAlertMessageDialog("Error", errorMessage);
                }
            }

            MessagingCenter.Send("GenericStringSource", "JobSeekerDocumentVM.ResetNavBarColor");
            _suppressListReloadMessage = false;
        }

        private void PerformCancel()
        {
            Log.Verbose("JobSeekerDocumentVM.PerformCancel");
            _trackService.TrackEvent($"Canceled {DocumentType} upload");
            _navigateToScreen.GoBack();
        }

        private async Task PerformSubmit()
        {
            Log.Verbose("JobseekerDocumentVM.PerformSubmit");

            string errorMessage = ValidatePage();

            if (!string.IsNullOrEmpty(errorMessage))
            {
                _messageService.DisplayAlertMessageDialog("Error", errorMessage);
                return;
            }

            // Stays 0 unless the upload call returns an id, so the checks below treat any
            // non-positive value as a failed upload.
            int documentId = 0;

            await _messageService.ExecuteTaskWithProgressDialogAsync(string.Empty, "Uploading File ...", async () =>
            {

                // The server gets the extension without its leading dot, e.g. .pdf becomes pdf,
                // and a one-letter type code: R for a résumé, C for a cover letter.
                documentId = await _jobSeekerDocumentService.UploadJobseekerDocument(new JobSeekerDocument()
                {
                    DocumentBinary = _documentFile,
                    FileType = _fileService.GetFileExtensionExplicit(FilePath)?.TrimStart('.'),
                    DocumentType = DocumentType == JobSeekerDocumentType.Resume ? "R" : "C",
                    DocumentName = DocumentName
                });
            });

            _trackService.TrackEvent($"submitted_jobseeker_document", new Dictionary<string, string> { { "upload", documentId > 0 ? "succeeded" : "failed" }, { "document_type", $"{DocumentType}" } });

            // On failure the page stays open with its data so the user can try again; no message
            // is shown from this method.
            if (documentId <= 0)
            {
                return;
            }

            // OnAdd is sent once the upload succeeds. The list's one-shot handler reloads and
            // then unsubscribes, so the extra OnAdd from OnDisappearing finds no handler.
            MessagingCenter.Send("GenericStringSource", "JobseekerDocument.OnAdd");

            _navigateToScreen.GoBack();
        }

        private string ValidatePage()
        {
            // Checks run in order and the first failing rule's message is returned; an empty
            // string means the page is valid.
            if (string.IsNullOrEmpty(FilePath) || _documentFile == null || _documentFile.Length == 0)
            {
                return "Could not find the document file. Please select an file.";
            }

            if (string.IsNullOrEmpty(DocumentName))
            {
                return "Name is required";
            }

            // E.g. a 51-character name fails here, while 50 characters pass.
            if (DocumentName?.Length > 50)
            {
                return "Name must be 50 characters or less";
            }

            // Same character set that _specialCharReplacementRegex keeps, so a default name built
            // by PerformSelectFile passes unless stripping left nothing, which already fails the
            // required check above.
            if (Regex.Match(DocumentName, @"^[a-zA-Z0-9 ]+$").Success == false)
            {
                return "Name can only contain alphanumeric characters";
            }

            return string.Empty;
        }

        private string ValidateFileSelection(string filePath)
        {
            string retVal = string.Empty;
            // Cleared first so a rejected file never leaves the previous file's bytes behind for
            // PerformSubmit.
            _documentFile = null;

            if (string.IsNullOrEmpty(filePath))
            {
                retVal = "Could not find the document file";
            }
            else
            {
                string fileExtension = _fileService.GetFileExtensionExplicit(filePath);

                // Checked before reading the file, so a wrong type is rejected without loading its
                // bytes.
                if (!MIVELIAConstants.AcceptableDocumentFormats.Contains(fileExtension))
                {
                    retVal = "Only document files can be uploaded; docx, rtf and pdf formats are supported.";
                }
                else
                {
                    var documentFile = _fileService.GetFileAsBytesExplicit(filePath);

                    if (documentFile == null || documentFile.Length == 0)
                    {
                        retVal = "Invalid document file.";
                    }
                    else
                    {
                        // Stored before the size check, so an oversize file's bytes stay here;
                        // ValidatePage still rejects it because PerformSelectFile clears FilePath
                        // on any error.
                        _documentFile = documentFile;

                        // 2097152 bytes is 2 × 1024 × 1024, the 2 MB résumé limit; 1048576 bytes
                        // is the 1 MB cover-letter limit, matching the message below.
                        var maxFileSize = DocumentType == JobSeekerDocumentType.Resume ? 2097152 : 1048576;

                        if (!_fileService.CheckDocumentForSize(filePath: filePath, fileSize: maxFileSize))
                        {
                            retVal = $"The document size exceeds {(DocumentType == JobSeekerDocumentType.Resume ? "2MB" : "1MB")}.";
                        }
                    }
                }
            }

            return retVal;
        }

        private async Task OnAboutUploadDocumentsTouched()
        {
            // Keeps the list from reloading while the help page covers this one; OnAppearing
            // clears it on return.
            _suppressListReloadMessage = true;

            var isResumeType = DocumentType == JobSeekerDocumentType.Resume;
            var cmsDefault = isResumeType ? "UploadResumeFileInfo" : "UploadCoverLetterFileInfo";
            var cmsContent = isResumeType ?
                $"{Constants.ResumeWithAccent.ToUpperFirstChar()}s have a limit of 2 MB. The only file types accepted are .docx, .rtf and .pdf" :
                $"Cover letters have a limit of 1 MB. The only file types accepted are .docx, .rtf and .pdf";

            // Key and local text are both chosen by document type; an empty result opens nothing
            // and records no event.
            string fullHtml = await _cmsService.GetValueFromPublishedListWithOverride("Hydra_Text_Messages", cmsDefault, cmsContent);
            if (!string.IsNullOrEmpty(fullHtml))
            {
                // The help text travels as serialized JSON in the link's Data, marked as
                // already-encoded HTML for the web page view.
                _navigateToScreen.StartView(
                    new LinkItem
                    {
                        Name = "XamarinWebPage",
                        Data = Newtonsoft.Json.JsonConvert.SerializeObject(new HtmlContent { Title = "About uploading documents", Content = fullHtml, HtmlContentIsEncoded = true })
                    }
                );

                _trackService.TrackEvent("About Upload Documents", new Dictionary<string, string> { { "screen", "JobSeekerDocument" } });
            }
        }

        #endregion
    }
}
