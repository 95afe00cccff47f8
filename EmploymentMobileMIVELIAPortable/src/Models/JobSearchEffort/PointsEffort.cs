/*
 * Extends a job search effort period with points data: target, reported, remaining and banked
 * totals, no-longer-required text, a banner type string and the full activation task details. All
 * the date and count fields of the base class are inherited.
 */
using Employment.Mobile.Base.Portable.Helpers;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    public class PointsEffort : JobSearchEffortv2
    {
        public long PointPeriodId { get; set; }
        public int PointTarget { get; set; }
        public int PointsReported { get; set; }
        public int PointsRemaining { get; set; }
        public int BankedPoints { get; set; }
        public int BankedPointsTotal { get; set; }
        public string NoLongerRequiredText { get; set; }
        /// <summary>
        /// Used to track which scenario puts the existing banked points under USAT/VRP 
        /// </summary>
        public string PointsInformationBannerType { get; set; }

        /// <summary>
        /// This nests the task lists (activation tasks, applications, interviews and so on) for
        /// this points period.
        /// </summary>
        public ActivationTasksDetails ActivationTasksDetails { get; set; }
    }
}
