/*
 * Turns one activation task and its attached record into the text shown for a single list item.
 * Init reads ActivationTask and ActivationModel, switches on the task type string, and fills Name,
 * EventDate, Addendum, CreatedByUser, RichTextContent and CanDelete. LineCount then estimates the
 * item's height from those filled properties. IsPastPeriod and HasPointRequirement must be set
 * before Init, because the CanDelete rules read them only there. In design mode the constructor
 * fills random sample values instead.
 */
using System;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models;
using System.Linq;
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.Portable.Services;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    /// <summary>
    /// Display model for one activation task row; all text properties start null and the flags
    /// start false until Init or the design-mode constructor assigns them.
    /// </summary>
    public class PBASActivationTaskVM : BaseViewModel
    {
        /// <summary>
        /// Estimated number of text rows the item takes up: wrapped row counts for Name,
        /// RichTextContent and Addendum, plus one row for each optional single-line extra. Example:
        /// a Name that wraps to 2 rows, with CreatedByUser and PointsValue set and nothing else,
        /// gives 2 + 1 + 1 = 4.
        /// </summary>
        public int LineCount
        {
            get
            {
                // Name is measured as space-separated words, with the tablet check passed through
                // so the count can differ between phone and tablet.
                int count = StringHelper.RowCount(Name, " ", 1, Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet, 7, 14);

                // Rich text is measured on the <br> and <li> markers, the same ones Init writes
                // for JobPlacement details (one <br> per field) and PaidWork entries (one <li> per
                // report).
                if(!string.IsNullOrEmpty(RichTextContent))
                    count += StringHelper.RowCount(RichTextContent, new List<string>() { "<br>", "<li>"}, 0, Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet, 1, 1);

                if (!string.IsNullOrEmpty(Addendum))
                    count += StringHelper.RowCount(Addendum, " ", 1, Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet, 7, 14);

                // Each remaining check adds exactly one row, for a line that appears only when its
                // value is present or true.
                if (!string.IsNullOrEmpty(CreatedByUser))
                    ++count;

                if (IsDuplicateApplication)
                    ++count;

                if (EmployerContacted)
                    ++count;

                if (AddedToReEngagement)
                    ++count;

                // Reads ActivationTask directly, so ActivationTask must be set before this getter
                // is evaluated.
                if (ActivationTask.ActivationTaskType.Equals("JobApplicationBulkUpload"))
                    ++count;

                if (!string.IsNullOrEmpty(PointsValue))
                    ++count;

                return count;
            }
        }

        /// <summary>
        /// Source task; its ActivationTaskType string chooses which case of Init runs.
        /// </summary>
        public ActivationTask ActivationTask { get; set; }
        /// <summary>
        /// Record attached to the task; for the types that use it, its runtime type must match the
        /// case (for example JobInterview or JobApplication) or that case breaks out with most
        /// fields left unset.
        /// </summary>
        public object ActivationModel { get; set; }

        /// <summary>
        /// Inputs to the CanDelete rules; Init reads them once, so changing them after Init does
        /// not update CanDelete.
        /// </summary>
        public bool IsPastPeriod { get; set; }
        public bool HasPointRequirement { get; set; }

        /// <summary>
        /// At runtime the constructor does nothing and every property waits for Init; only the
        /// designer gets random sample content.
        /// </summary>
        public PBASActivationTaskVM()
        {
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                IsPastPeriod = Utilities.RandomBool(0.5);
                PointsValue = string.Format("{0}", Constants.Random.Next(1, 20));
                Name = Utilities.RandomWords(1, 10);
                ActivationTaskType = Utilities.GenerateWords(1);
                CreatedByUser = Utilities.RandomBool(0.5) ? $"Added by {Utilities.GenerateWords(1)}" : string.Empty;
                CanDelete = Utilities.RandomBool(0.5);
                IsDuplicateApplication = Utilities.RandomBool(0.75);
                EmployerContacted = Utilities.RandomBool(0.75);
                AddedToReEngagement = Utilities.RandomBool(0.75);
                // Uses the same "dd MMM yyyy" date format that Init uses.
                EventDate = Utilities.RandomDateTime().ToString("dd MMM yyyy");
                Addendum = Utilities.RandomBool(0.5) ? Utilities.GenerateSentences(1) : string.Empty;
                RichTextContent = Utilities.RandomBool(0.5) ? Utilities.RandomHtmlElement() : string.Empty;
            }
        }

        #region Name

        /// <summary>
        /// Holder for property Name value
        /// </summary>
        private string _name;
        /// <summary>
        /// Gets or sets Name value
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        #endregion

        #region ActivationTaskType

        /// <summary>
        /// Holder for property ActivationTaskType value
        /// </summary>
        private string _activationTaskType;
        /// <summary>
        /// Gets or sets ActivationTaskType value
        /// </summary>
        public string ActivationTaskType
        {
            get { return _activationTaskType; }
            set { SetProperty(ref _activationTaskType, value); }
        }

        #endregion

        #region PointsValue

        /// <summary>
        /// Holder for property PointsValue value
        /// </summary>
        private string _pointsValue;
        /// <summary>
        /// Gets or sets PointsValue value
        /// </summary>
        public string PointsValue
        {
            get { return _pointsValue; }
            set { SetProperty(ref _pointsValue, value); }
        }

        #endregion

        #region CreatedByUser

        /// <summary>
        /// Holder for property CreatedByUser value
        /// </summary>
        private string _createdByUser;
        /// <summary>
        /// Gets or sets CreatedByUser value
        /// </summary>
        public string CreatedByUser
        {
            get { return _createdByUser; }
            set { SetProperty(ref _createdByUser, value); }
        }

        #endregion

        #region EventDate

        /// <summary>
        /// Holder for property EventDate value
        /// </summary>
        private string _eventDate;
        /// <summary>
        /// Gets or sets EventDate value
        /// </summary>
        public string EventDate { get { return _eventDate; } set { SetProperty(ref _eventDate, value); } }

        #endregion

        #region Addendum

        private string _addendum;
        /// <summary>
        /// Gets or sets Addendum value
        /// </summary>
        public string Addendum
        {
            get { return _addendum; }
            set { SetProperty(ref _addendum, value); }
        }

        #endregion

        #region AddendumColor

        /// <summary>
        /// Defaults to MediumPurple; only the BankedPoints and ReEngagementActivityCredits cases
        /// switch it to Black.
        /// </summary>
        private Xamarin.Forms.Color _addendumColor = Xamarin.Forms.Color.MediumPurple;
        /// <summary>
        /// Gets or sets AddendumColor value
        /// </summary>
        public Xamarin.Forms.Color AddendumColor
        {
            get { return _addendumColor; }
            set { SetProperty(ref _addendumColor, value); }
        }

        #endregion

        #region RichTextContent

        private string _richTextContent;
        /// <summary>
        /// Gets or sets RichTextContent value
        /// </summary>
        public string RichTextContent
        {
            get { return _richTextContent; }
            set { SetProperty(ref _richTextContent, value); }
        }

        #endregion

        #region IsDuplicateApplication

        /// <summary>
        /// Set only for single job applications; when true it adds one row to LineCount.
        /// </summary>
        private bool _isDuplicateApplication;
        /// <summary>
        /// Gets or sets IsDuplicateApplication value.
        /// </summary>
        public bool IsDuplicateApplication
        {
            get => _isDuplicateApplication;
            set => SetProperty(ref _isDuplicateApplication, value);
        }
        #endregion

        #region EmployerContacted

        private bool _employerContacted;
        /// <summary>
        /// Gets or sets EmployerContacted value.
        /// </summary>
        public bool EmployerContacted
        {
            get => _employerContacted;
            set => SetProperty(ref _employerContacted, value);
        }
        #endregion

        #region AddedToReEngagement

        private bool _addedToReEngagement;
        /// <summary>
        /// Gets or sets AddedToReEngagement value.
        /// </summary>
        public bool AddedToReEngagement
        {
            get => _addedToReEngagement;
            set => SetProperty(ref _addedToReEngagement, value);
        }
        #endregion

        #region CanDelete

        /// <summary>
        /// Holder for property CanDelete value
        /// </summary>
        private bool _canDelete;
        /// <summary>
        /// Gets or sets CanDelete value
        /// </summary>
        public bool CanDelete
        {
            get { return _canDelete; }
            set { SetProperty(ref _canDelete, value); }
        }

        #endregion

        #region IsLastItemInCategory

        /// <summary>
        /// Nothing in this class reads or sets it apart from its own accessors.
        /// </summary>
        private bool _isLastItemInCategory;

        /// <summary>
        /// Gets or sets IsLastItemInCategory value
        /// </summary>
        public bool IsLastItemInCategory
        {
            get => _isLastItemInCategory;
            set => SetProperty(ref _isLastItemInCategory, value);
        }
        #endregion

        /// <summary>
        /// Fills the display properties from ActivationTask and ActivationModel; a null
        /// ActivationTask leaves everything unchanged. It awaits nothing and completes
        /// synchronously.
        /// </summary>
        public override async Task Init()
        {
            if (ActivationTask == null)
                return;

            // These four assignments run for every task type, including types that no case below
            // handles.
            ActivationTaskType = ActivationTask.ActivationTaskType;
            PointsValue = ActivationTask.CalculatePointsForDisplay;
            // Reset first, so any type whose case does not assign CanDelete stays non-deletable.
            CanDelete = false;
            // A positive ReEngagementRequirementId marks the task as re-engagement; the same test
            // blocks deletion in every CanDelete rule below.
            AddedToReEngagement = ActivationTask.ReEngagementRequirementId > 0;

            // Unknown type strings match no case, so only the four common values above are set.
            switch (ActivationTask.ActivationTaskType)
            {
                case "JobInterviewJobSeekerCreated":

                    // The pattern both checks and casts the model; on a mismatch the case exits
                    // with Name and EventDate unset.
                    if (!(ActivationModel is JobInterview jobInterview))
                        break;

                    Name = jobInterview.JobTitle;
                    // A date the helper reports as empty is shown as an empty string instead of a
                    // formatted date.
                    EventDate = DateTimeHelper.IsNullOrEmpty(jobInterview.InterviewDate) ? string.Empty : jobInterview.InterviewDate.ToString("dd MMM yyyy");
                    // Deletable only in the current period, when the task carries a point
                    // requirement, and when it is not linked to re-engagement.
                    CanDelete = !IsPastPeriod && HasPointRequirement && !(ActivationTask.ReEngagementRequirementId > 0);

                    break;

                case "JobApplicationOnline":
                case "JobApplicationManual":
                case "JobApplicationEmailBatch":

                    if (!(ActivationModel is JobApplication singleApplication))
                        break;

                    Name = singleApplication.JobTitle;
                    EventDate = DateTimeHelper.IsNullOrEmpty(singleApplication.ApplicationSentDate) ? string.Empty : singleApplication.ApplicationSentDate.ToString("dd MMM yyyy");
                    IsDuplicateApplication = singleApplication.IsDuplicateApplication;
                    EmployerContacted = singleApplication.EmployerContacted;
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";
                    // Plural depends on UnSatisfactoryCount but the number is not shown: 1 gives
                    // "Job application deemed unsatisfactory", 3 gives "Job applications deemed
                    // unsatisfactory".
                    Addendum = ActivationTask.IsUnSatisfactory ? $"Job application{(ActivationTask.UnSatisfactoryCount > 1 ? "s" : string.Empty)} deemed unsatisfactory" : string.Empty;
                    // On top of the common rule, this needs an empty CreatedByUser and an
                    // ApplicationMethod other than APTR or EMAI. It reads CreatedByUser, so it
                    // must come after the assignment above. A null ApplicationMethod would throw
                    // here.
                    CanDelete = string.IsNullOrEmpty(CreatedByUser) && !IsPastPeriod && HasPointRequirement && !(ActivationTask.ReEngagementRequirementId > 0) && !singleApplication.ApplicationMethod.Equals("APTR") && !singleApplication.ApplicationMethod.Equals("EMAI");

                    break;

                case "CommencedJob":

                    if (!(ActivationModel is CommencedJob commencedJob))
                        break;

                    Name = commencedJob.JobTitle;
                    EventDate = DateTimeHelper.IsNullOrEmpty(commencedJob.CommencementDate) ? string.Empty : commencedJob.CommencementDate.ToString("dd MMM yyyy");
                    CanDelete = !IsPastPeriod && HasPointRequirement && !(ActivationTask.ReEngagementRequirementId > 0);

                    break;

                case "JobApplicationBulkUpload":

                    if (!(ActivationModel is JobApplication bulkUploadApplication))
                        break;

                    // Example: DocumentName "list.xlsx" with NumberOfJobs 1 gives "list.xlsx, 1
                    // job"; with 5 it gives "list.xlsx, 5 jobs".
                    Name = $"{bulkUploadApplication.Evidence.DocumentName}, {bulkUploadApplication.Evidence.NumberOfJobs} job{(bulkUploadApplication.Evidence.NumberOfJobs > 1 ? "s" : string.Empty)}";
                    EventDate = DateTimeHelper.IsNullOrEmpty(bulkUploadApplication.ApplicationSentDate) ? string.Empty : bulkUploadApplication.ApplicationSentDate.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";
                    var unSatisfactoryCount = ActivationTask.UnSatisfactoryCount;
                    // Unlike the single-application text, this one includes the count: 2 gives "2
                    // Job applications deemed unsatisfactory".
                    Addendum = ActivationTask.IsUnSatisfactory ? $"{unSatisfactoryCount} Job application{(unSatisfactoryCount > 1 ? "s" : string.Empty)} deemed unsatisfactory": string.Empty;
                    // Unlike single applications, the bulk rule checks neither CreatedByUser nor
                    // the EMAI method.
                    CanDelete = !IsPastPeriod && HasPointRequirement && !(ActivationTask.ReEngagementRequirementId > 0) && !bulkUploadApplication.ApplicationMethod.Equals("APTR");

                    break;

                case "JobPlacement":

                    if (!(ActivationModel is JobPlacement jobPlacement))
                        break;

                    // The title is fixed; the placement details go into RichTextContent, one
                    // <br>-terminated field per line, so LineCount counts each field as a row.
                    Name = "Job";
                    // StartDate is nullable and gives an empty value when the helper reports it
                    // empty.
                    RichTextContent = $"<strong>Job title:</strong> {jobPlacement.JobTitle}<br>\r\n<strong>Tenure:</strong> {jobPlacement.Tenure}<br>" +
                                      $"   \r\n<strong>Employer name:</strong> {jobPlacement.EmployerName}<br>\r\n<strong>Start date:</strong> {(DateTimeHelper.IsNullOrEmpty(jobPlacement.StartDate) ? string.Empty : jobPlacement.StartDate.Value.ToString("dd MMM yyyy"))}<br>" +
                                      $"\r\n<strong>Job type:</strong> {jobPlacement.JobType}<br>" +
                                      $"\r\n<strong>Work type:</strong> {jobPlacement.WorkType}<br>" +
                                      $"\r\n<strong>Location:</strong> {jobPlacement.Location}<br>";
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";

                    break;

                case "PaidWork":

                    // Requires a PaidWorkReport with a non-null list holding at least one entry
                    // not marked deleted; otherwise nothing further is set, not even Name.
                    if (!(ActivationModel is PaidWorkReport paidWorkReport) || paidWorkReport.PaidWorkReports == null || !paidWorkReport.PaidWorkReports.Any(a => !a.IsDeleted))
                        break;

                    // Builds one <li> per non-deleted report, for example "<li>EmployerName : 8
                    // hrs</li>", so two reports add two rows in LineCount.
                    var list = $"<ul>";
                    foreach (var work in paidWorkReport.PaidWorkReports.Where(a => !a.IsDeleted))
                    {
                        list += $"<li>{work.EmployerName} : {work.HoursWorked} hrs</li>";
                    }
                    list += $"</ul>";

                    RichTextContent = list;
                    EventDate = DateTimeHelper.IsNullOrEmpty(paidWorkReport.LastUpdated) ? string.Empty : paidWorkReport.LastUpdated.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";
                    // Only entries with no CreatedByUser can be deleted; it reads the value
                    // assigned just above.
                    CanDelete = !IsPastPeriod && HasPointRequirement && !(ActivationTask.ReEngagementRequirementId > 0) && string.IsNullOrEmpty(CreatedByUser);

                    break;

                case "Volunteering":

                    if (!(ActivationModel is Work volunteeringReport))
                        break;

                    // The unit is "hrs" only when HoursWorked is above 1, so 1 gives "1 hr" and 3
                    // gives "3 hrs".
                    Name = $"{volunteeringReport.EmployerName} : {volunteeringReport.HoursWorked} {(volunteeringReport.HoursWorked > 1 ? "hrs" : "hr")}";
                    EventDate = DateTimeHelper.IsNullOrEmpty(volunteeringReport.UpdatedOn) ? string.Empty : volunteeringReport.UpdatedOn.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";
                    CanDelete = !IsPastPeriod && HasPointRequirement && !(ActivationTask.ReEngagementRequirementId > 0) && string.IsNullOrEmpty(CreatedByUser);

                    break;

                // Entries added by others need no model: text and date come from ActivationTask
                // itself, and CanDelete stays false.
                case "JobApplicationProviderAdded":

                    Name = "Job application";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";

                    break;

                case "CommencedJobProviderRecorded":
                case "CommencedJobContactCentre":
                case "CommencedJobDepartmentUser":

                    Name = "Job";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";

                    break;

                case "JobInterviewProviderCreated":
                case "JobInterviewDepartmentUser":
                case "JobInterviewContactCentre":
                case "JobInterviewProviderCreatedOffCalendar":

                    Name = "Job interview";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";

                    break;

                // Jobseeker-side career profile entries date from StartDate rather than
                // CreatedDate and set no CreatedByUser line.
                case "CareerProfileJobSeekerDeclaration":
                case "CareerProfileJobSeekerUpdated":

                    Name = "Career Profile";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.StartDate) ? string.Empty : ActivationTask.StartDate.Value.ToString("dd MMM yyyy");

                    break;

                // Declarations by other parties use the "Reviewed by" prefix; the updated variants
                // below use "Updated by".
                case "CareerProfileProviderDeclaration":
                case "CareerProfileContactCentreDeclaration":
                case "CareerProfileDepartmentUserDeclaration":
                    Name = "Career Profile";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Reviewed by {ActivationTask.CreatedByUser}";

                    break;

                case "CareerProfileContactCentreUpdated":
                case "CareerProfileDepartmentUserUpdated":
                case "CareerProfileProviderUpdated":

                    Name = "Career Profile";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Updated by {ActivationTask.CreatedByUser}";

                    break;

                case "PaidWorkProvider":
                case "PaidWorkContactCentre":
                case "PaidWorkDepartmentUser":

                    Name = "Paid Work";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Updated by {ActivationTask.CreatedByUser}";

                    break;

                // Unlike the paid-work variants, these set no Addendum.
                case "VolunteeringProvider":
                case "VolunteeringContactCentre":
                case "VolunteeringDepartmentUser":

                    Name = "Volunteer Work";
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Updated by {ActivationTask.CreatedByUser}";

                    break;

                case "NonJobseekerCreatedTask":

                    Name = ActivationTask.ActivationTaskName;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";

                    break;

                case "AdHocDeclaration":

                    Name = ActivationTask.ActivationTaskName;
                    // The description is placed in rich text with no <br> or <li> markers.
                    RichTextContent = $"<strong>Description:</strong> {ActivationTask.ActivationTaskDescription}";
                    Addendum = ActivationTask.ExtraInformation;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Added by {ActivationTask.CreatedByUser}";
                    // Follows the same rule as PaidWork: deletable only when no CreatedByUser is
                    // recorded.
                    CanDelete = !IsPastPeriod && HasPointRequirement && !(ActivationTask.ReEngagementRequirementId > 0) && string.IsNullOrEmpty(CreatedByUser);

                    break;

                case "YTHADV":
                case "YTHADVProvider":
                case "YTHADVContactCentre":
                case "YTHADVDepartmentUser":

                    Name = ActivationTask.ActivationTaskName;
                    EventDate = DateTimeHelper.IsNullOrEmpty(ActivationTask?.CreatedDate) ? string.Empty : ActivationTask.CreatedDate.Value.ToString("dd MMM yyyy");
                    CreatedByUser = string.IsNullOrEmpty(ActivationTask.CreatedByUser) ? string.Empty : $"Updated by {ActivationTask.CreatedByUser}";

                    break;

                // Both point-credit types use fixed explanatory text and switch the addendum
                // colour to Black.
                case "BankedPoints":

                    Name = "Banked Points";
                    Addendum = "We've added points you banked in a previous reporting period to your total";
                    AddendumColor = Xamarin.Forms.Color.Black;

                    break;

                case "ReEngagementActivityCredits":

                    Name = "Re-engagement activity credits";
                    Addendum = "You have a credit because you reported more re-engagement points than required";
                    AddendumColor = Xamarin.Forms.Color.Black;

                    break;
            }
        }
    }
}
