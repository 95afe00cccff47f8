/*
 * Describes a task point value rule: the task type and names, category and description, an
 * optional point value and unit type, status codes, and an optional start, end and effective date.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class TaskPointValue
    {
        public long TaskPointValueId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string TaskType { get; set; }
        public string MiveliaActivationTaskName { get; set; }
        public string ActivationTaskCategory { get; set; }
        public string ActivationTaskDescription { get; set; }
        /// <summary>
        /// Says whether this task type may be used for re-engagement.
        /// </summary>
        public bool ReEngagementAllowed { get; set; }
        /// <summary>
        /// Nullable, so a rule can exist without a point value; read it with a null check.
        /// </summary>
        public int? PointValue { get; set; }
        public string UnitType { get; set; }
        public string StatusCode { get; set; }
        public string StatusReasonCode { get; set; }
        public DateTime? EffectiveDate { get; set; }
    }
}
