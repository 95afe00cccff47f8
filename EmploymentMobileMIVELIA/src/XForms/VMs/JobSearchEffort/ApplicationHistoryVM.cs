/*
 * Turns one ApplicationHistory model into the text, icon and flags shown for a single entry in the
 * job application history list. ModelUpdated formats the model into bindable properties.
 * LineCount, CanDelete and JobImageIcon are worked out from those properties each time they are
 * read. ApplicationMethod and AddedToReEngagement announce changes to the computed values that
 * depend on them, so the icon and delete option refresh. In design mode the constructor fills the
 * same properties with random sample data instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.SystemPortable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class ApplicationHistoryVM : BaseViewModel<ApplicationHistory>
    {
        private string _createdByUser;
        private string _addendum;
        private string _applicationDetails;
        private string _applicationDetailsSubText;
        private Color _addendumColor = Color.MediumPurple;

        public bool _isNotLastItem = true;

        /// <summary>
        /// Plain auto-property with no change notice, and ModelUpdated does not set it; CanDelete
        /// reads it, so it has to be assigned directly on the item.
        /// </summary>
        public bool IsCurrentPeriod { get; set; }
        /// <summary>
        /// Estimates the text rows the entry needs. The details, rich text, addendum and sub text
        /// each go through StringHelper.RowCount with the desktop idiom flag. The creator line,
        /// duplicate flag and employer-contacted flag add one row each. For example, say RowCount
        /// gives 1 for the details, and the item has a creator, is a duplicate and is on
        /// re-engagement on a phone: the result is 1 + 1 + 1 + 2 = 5. No change notice is raised,
        /// so it is only re-read when the view asks for it.
        /// </summary>
        public int LineCount
        {
            get
            {
                int result = StringHelper.RowCount(ApplicationDetails, " ", maxLines: 1, isTablet: Device.Idiom == TargetIdiom.Desktop, averageCharacterWidth: 7, changeThreshold: 14);
                if (!string.IsNullOrEmpty(RichTextContent))
                {
                    // Rich text is split on <br> and <li> markers instead of spaces, with maxLines
                    // 0 and a character width and threshold of 1.
                    result += StringHelper.RowCount(RichTextContent, new List<string>{ "<br>", "<li>" }, maxLines: 0, isTablet: Device.Idiom == TargetIdiom.Desktop, averageCharacterWidth: 1, changeThreshold: 1);
                }

                if (!string.IsNullOrEmpty(Addendum))
                {
                    result += StringHelper.RowCount(Addendum, " ", maxLines: 1, isTablet: Device.Idiom == TargetIdiom.Desktop, averageCharacterWidth: 7, changeThreshold: 14);
                }

                if (!string.IsNullOrEmpty(CreatedByUser))
                {
                    result += 1;
                }

                if (!string.IsNullOrEmpty(ApplicationDetailsSubText))
                {
                    result += StringHelper.RowCount(ApplicationDetailsSubText, " ", maxLines: 1, isTablet: Device.Idiom == TargetIdiom.Desktop, averageCharacterWidth: 7, changeThreshold: 14);
                }

                if (IsDuplicateApplication)
                {
                    result += 1; 
                }

                if (EmployerContacted)
                {
                    result += 1;
                }

                if (AddedToReEngagement)
                {
                    // The re-engagement note counts as one row on desktop and two on every other
                    // idiom.
                    result += Device.Idiom == TargetIdiom.Desktop ? 1 : 2;
                }
                return result;
            }
        }
        /// <summary>
        /// Deletion is offered only for an item in the current period that is not on re-engagement
        /// and whose method is neither APTR nor EMAI. For example, an UPLO item in the current
        /// period gives true, but gives false once AddedToReEngagement is set.
        /// </summary>
        public bool CanDelete => (!AddedToReEngagement && !ApplicationMethod.Equals("APTR") && !ApplicationMethod.Equals("EMAI") && IsCurrentPeriod);
        /// <summary>
        /// Maps the method code to an embedded resource image path. PROVIDER, UPLO, and EMAI or
        /// APTR each get their own icon; any other value, null included, keeps the default icon.
        /// </summary>
        public string JobImageIcon
        {
            get
            {
                var source = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_other.png";
                switch (ApplicationMethod)
                {
                    case "PROVIDER":
                        source = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_provider_jobs.png";
                        break;
                    case "UPLO":
                        source = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_evidence.png";
                        break;
                    case "EMAI":
                    case "APTR":
                        source = "Employment.Mobile.MIVELIA.Portable.Files.images.jse_icon_jobactive.png";
                        break;
                }
                return source;
            }
        }
        public string CreatedByUser
        {
            get => _createdByUser;
            set => SetProperty(ref _createdByUser, value);
        }
        public string Addendum
        {
            get => _addendum;
            set => SetProperty(ref _addendum, value);
        }
        public Color AddendumColor
        {
            get => _addendumColor;
            set => SetProperty(ref _addendumColor, value);
        }
        public string ApplicationDetails
        {
            get => _applicationDetails;
            set => SetProperty(ref _applicationDetails, value);
        }
        public string ApplicationDetailsSubText
        {
            get => _applicationDetailsSubText;
            set => SetProperty(ref _applicationDetailsSubText, value);
        }
        public bool IsNotLastItem 
        { 
            get => _isNotLastItem;
            set => SetProperty(ref _isNotLastItem, value); 
        }

        public DateTime _applicationSentDate;
        public string _evidenceDocumentTitle;
        public string _applicationMethod;
        private string _richTextContent;
        private bool _isDuplicateApplication;
        private bool _employerContacted;
        private bool _addedToReEngagement;

        public DateTime ApplicationSentDate
        {
            get => _applicationSentDate;
            set => SetProperty(ref _applicationSentDate, value);
        }
        public string EvidenceDocumentTitle
        {
            get => _evidenceDocumentTitle;
            set => SetProperty(ref _evidenceDocumentTitle, value);
        }
        /// <summary>
        /// JobImageIcon and CanDelete are computed from this value, so they are announced only when
        /// the stored value actually changes.
        /// </summary>
        public string ApplicationMethod
        {
            get => _applicationMethod;
            set
            {
                if (SetProperty(ref _applicationMethod, value))
                {
                    OnPropertyChanged(nameof(JobImageIcon));
                    OnPropertyChanged(nameof(CanDelete));
                }
            }
        }
        public string RichTextContent
        {
            get => _richTextContent;
            set => SetProperty(ref _richTextContent, value);
        }
        public bool IsDuplicateApplication
        {
            get => _isDuplicateApplication;
            set => SetProperty(ref _isDuplicateApplication, value);
        }
        public bool EmployerContacted
        {
            get => _employerContacted;
            set => SetProperty(ref _employerContacted, value);
        }
        /// <summary>
        /// CanDelete depends on this flag and is re-announced when it changes.
        /// </summary>
        public bool AddedToReEngagement
        {
            get => _addedToReEngagement;
            set
            {
                if (SetProperty(ref _addedToReEngagement, value))
                {
                    OnPropertyChanged(nameof(CanDelete));
                }
            }
        }
    

        /// <summary>
        /// Runtime instances start empty and are filled by ModelUpdated. In design mode random
        /// sample data is built with the same text formats as ModelUpdated, so the preview looks
        /// like real rows.
        /// </summary>
        public ApplicationHistoryVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                var methodTypes = new List<string> { "PROVIDER", "UPLO", "WRIT", "PHON", "EMEX" };
                                
                CreatedByUser = Utilities.RandomBool(0.5) ? "Added by " + Utilities.GenerateWords(1) : string.Empty;
                ApplicationSentDate = Utilities.RandomDateTime(DateTimeHelper.CurrentDate.AddDays(-15), DateTimeHelper.CurrentDate);
                EvidenceDocumentTitle = Utilities.RandomWords(1, 3);
                ApplicationMethod = Utilities.RandomEntryFromList<string>(methodTypes);
                AddedToReEngagement = Utilities.RandomBool(0.7);
                IsDuplicateApplication = Utilities.RandomBool(0.7);
                EmployerContacted = Utilities.RandomBool(0.7);
                RichTextContent = Utilities.RandomBool(0.5) ? Utilities.RandomHtmlElement() : string.Empty;
                // Random.Next(1, 10) excludes its upper bound, so sample UPLO items get 1 to 9
                // jobs; other methods count as one job.
                var jobs = ApplicationMethod == "UPLO" ? SystemPortable.Constants.Random.Next(1, 10) : 1;
                if (ApplicationMethod == "UPLO")
                {
                    var apps = jobs > 0 ? ", " + StringHelper.ConvertNumberToWords(jobs, false).ToLowerInvariant() + " job" + (jobs > 1 ? "s" : string.Empty) : string.Empty;
                    
                    ApplicationDetails = $"{ApplicationSentDate.ToString("dd MMM yyyy")}{apps}";
                    ApplicationDetailsSubText = $"<b>Doc Name:</b> {EvidenceDocumentTitle}";
                }
                else
                {
                    var adtGroup = Utilities.RandomWords(1, 3);
                    ApplicationDetails = ApplicationSentDate.ToString("dd MMM yyyy") + (string.IsNullOrEmpty(adtGroup) ? string.Empty : ", " + adtGroup);
                }
                // The plural comes from a random 0–3 capped by the job count, so a single-job
                // sample always reads "Job application".
                Addendum = Utilities.RandomBool(0.5) ? $"Job application{(Math.Min(SystemPortable.Constants.Random.Next(0, 4), jobs) > 1 ? "s" : string.Empty)} deemed unsatisfactory" : string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds the display properties whenever the model is replaced; a null model leaves the
        /// previous values in place. ApplicationMethod is set first so the later checks compare
        /// against the normalised code.
        /// </summary>
        protected override async Task ModelUpdated()
        {
            if (Model != null)
            {
                // Upper-casing makes the match against UPLO and the other codes ignore case, and a
                // null code becomes an empty string.
                ApplicationMethod = Model.ApplicationMethod?.ToUpperInvariant() ?? string.Empty;

                if (ApplicationMethod == "UPLO")
                {
                    var jobs = Model.NumberOfJobs.GetValueOrDefault();
                    // NumberOfJobs 3 puts ", " plus the word form of 3 plus " jobs" after the
                    // date; 1 gives " job", and 0 or no value leaves the date alone.
                    var apps = jobs > 0 ? ", " + StringHelper.ConvertNumberToWords(jobs, true) + " job" + (jobs > 1 ? "s" : string.Empty) : string.Empty;

                    ApplicationDetails = $"{Model.ApplicationSentDate.ToString("dd MMM yyyy")}{apps}";
                }
                else
                {
                    // Other methods show the date, followed by ", " and the job title when there
                    // is one.
                    ApplicationDetails = Model.ApplicationSentDate.ToString("dd MMM yyyy") + (string.IsNullOrEmpty(Model.JobTitle) ? string.Empty : ", " + Model.JobTitle); 
                }

                // A count of 1 gives "Job application deemed unsatisfactory" and 2 or more adds
                // the plural s. Zero or less leaves the addendum empty, so LineCount skips it.
                Addendum = Model.UnsatisfactoryJobCount > 0 ? $"Job application{(Model.UnsatisfactoryJobCount > 1 ? "s" : string.Empty)} deemed unsatisfactory" : string.Empty;
                ApplicationDetailsSubText = string.IsNullOrEmpty(Model.EvidenceDocumentTitle) ? string.Empty : $"<b>Doc Name:</b> {Model.EvidenceDocumentTitle}";
                ApplicationSentDate = Model.ApplicationSentDate;
                EvidenceDocumentTitle = Model.EvidenceDocumentTitle;
                // Any positive re-engagement requirement id marks the entry as on re-engagement,
                // which also hides the delete option through CanDelete.
                AddedToReEngagement = Model.ReEngagementRequirementId > 0;
                IsDuplicateApplication = Model.IsDuplicateApplication;
                EmployerContacted = Model.EmployerContacted;
                CreatedByUser = Model.CreatedByUser;
            }
        }
    }
}
