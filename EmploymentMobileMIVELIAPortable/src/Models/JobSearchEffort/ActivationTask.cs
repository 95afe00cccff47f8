using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    /// <summary>
    /// One reported or service-created points task in a point period, with its assessed outcome and
    /// the text needed to show it.
    /// </summary>
    public class ActivationTask
    {
        /// <summary> The Activation Task (Point Exception) Id, assigned by the database.</summary>
        public long ActivationTaskId { get; set; }

        /// <summary>
        /// The JSESystem returned type for a unique JSE instance.
        /// </summary>
        public long PointPeriodId { get; set; }

        /// <summary>
        /// Activation Task Link Id, PointPeriodId for JobSeekerInitiated  Actions/ Applications.
        /// </summary>
        public long? ActivationTaskLinkId { get; set; }

        /// <summary>
        /// Brings back ReengagementId for activations which are Commenced Jobs, PWRs, JobInterviews, JobPlacements, Work.
        /// </summary>
        public long? ReEngagementRequirementId { get; set; }

        /// <summary>
        /// For Job Seeker initiated Activation Task the Task Points value.
        /// </summary>
        public int ActivationTaskValue { get; set; }

        /// <summary>
        /// For Job Seeker initiated Activation Task the task points awarded after assessing the task.
        /// + Ve Value added to points report
        /// - Ve Value for Banked Points.
        /// </summary>
        public int AssessedTaskValue { get; set; }

        /// <summary>
        /// Is used to display total tasks which were PSAT's / USAT
        /// </summary>
        public int UnSatisfactoryCount { get; set; }

        /// <summary> The type of the Activation Task JobApplication, JobInterview, CommencedJob, PaidWorkReport, Placement, Volunteer. for right now.</summary>
        public string ActivationTaskType { get; set; }

        /// <summary>The short, plain language title to display to the jobseeker for this Activation Task.</summary>
        public string ActivationTaskName { get; set; }

        /// <summary>The short, plain language description to display to the jobseeker for this Activation Task.</summary>
        public string ActivationTaskDescription { get; set; }

        /// <summary>The unique code for the Jobseeker Initiated Activation Task or JobSeeker Engagement Activation Task, e.g., 'SUB'.</summary>
        public string StatusCode { get; set; }

        /// <summary>The unique code that describes the reason for the jobseeker initiated activation task status.</summary>
        public string StatusReason { get; set; }

        /// <summary>This is the code of the Activation Task Link Type  e.g. JA for Job Application. For Banked Points, it is PA for Points Adjustment.</summary>
        public string ActivationTaskLinkType { get; set; }

        /// <summary> This can be the Userid or the displayname of the user who is creating the activation task.</summary>
        public string CreatedByUser { get; set; }

        /// <summary>
        /// The reason unique code for the assessment of the Activation Task.
        /// </summary>
        public string AssessedReason { get; set; }

        /// <summary>
        /// Indicates whether the Activation Task was assessed as a Satisfactory('SAT'), PSAT ('PSAT') and USAT ('USAT') .
        /// </summary>
        public string AssessedStatusCode { get; set; }

        /// <summary>
        /// The type of Unit of an Activation Task e.g single unit, per fortnight etc.,
        /// </summary>
        public string UnitType { get; set; }

        /// <summary>
        /// When Employment Services or JobSeeker Point period change,
        /// Automated Points Task(CommencedJob, PaidWorkReport, JobInterview, JobPlacement, Work) 
        /// in the LOCKED_IN status will be transitioned to NLR status, 
        /// along with any point adjustments that were associated with the affected Points Declaration.
        /// </summary>
        public bool IsNoLongerRequired {get; set; }

        /// <summary>
        /// For a points exception which has been accepted and added to the pending banked points - we want
        /// to display the relevant original exception reason and timeframe for extension.
        /// For USAT tasks it'll display RSR reason and for NLR it would display the timeframe for extension of points exception
        /// </summary>
        public string ExtraInformation { get; set; }

        /// <summary>
        /// For NLR Tasks or PointAdjustments from old jsts - get the details if there was an extension request
        /// with the original information (age/event) and the proof requirement.
        /// For USATs abnd RSRs - get the details of the RSR-Request reason associated with this task.
        /// </summary>
        public List<Information> Information { get; set; }

        /// <summary>
        /// This property will be used when updating the reengagement, commencedjob or orher service provided activation tasks as the service will need to update the required record
        /// and will use this property to check for concurrency.
        /// </summary>
        /// <value>The optimistic concurrency check value.</value>
        public string OptimisticConcurrencyCheckValue { get; set; }

        /// <summary>
        /// Start Date will be populated for JobSeeker initiated Activation Tasks.
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// For Service initiated Activation Tasks End date indicates the date that the referral lapses if the job seeker hasn't acted on it.
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary> When was the Activation task created</summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Both partial (PSAT) and unsatisfactory (USAT) outcomes count here. SAT, an unassessed
        /// task and an unknown code all give false.
        /// </summary>
        [JsonIgnore] public bool IsUnSatisfactory => IsAssessedState(ActivationTaskAssessedStatusCode.PartiallySatisfactory) ||
                                                     IsAssessedState(ActivationTaskAssessedStatusCode.UnSatisfactory);

        /// <summary>
        /// Text for the points badge. It is computed on each read and never serialised.
        /// </summary>
        [JsonIgnore]
        public string CalculatePointsForDisplay
        {
            get
            {
                // PSAT, USAT and NLR tasks show the assessed value as it is, sign included. An
                // AssessedTaskValue of -5 shows "-5".
                if (IsUnSatisfactory || IsNoLongerRequired)
                    return $"{AssessedTaskValue}";
                else
                    return ActivationTaskValue > 0 ? $"{ActivationTaskValue}" : "0";
            }
        }

        /// <summary>
        /// To check if task has assessed state.
        /// </summary>
        /// <param name="assessedState"></param>
        /// <returns></returns>
        public bool IsAssessedState(string assessedState) => !string.IsNullOrEmpty(AssessedStatusCode) && AssessedStatusCode.Equals(assessedState, StringComparison.InvariantCultureIgnoreCase);
    }
}
