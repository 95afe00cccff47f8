/*
 * Summarises a job seeker's effort for an application period: targets, applied and remaining
 * counts, banked points, day counts, history and activation task details, all as supplied. It adds
 * two JSON-ignored values derived for display.
 */
using System;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class JobseekerEffort
  {
    public bool IsCurrentApplicationPeriod { get; set; }
    public bool PreviousPeriodOpen { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int EffortTarget { get; set; }
    public int EffortAppliedFor { get; set; }
    public int EffortRemaining { get; set; }
    public int BankedPoints { get; set; }
    public int BankedPointsTotal { get; set; }
    public int DaysRemaining { get; set; }
    public int DaysElapsed { get; set; }
    public int PeriodLength { get; set; }
    public int UnacceptableJobs { get; set; }
    public bool HasCurrentDiversificationRequirement { get; set; }
    public string NoLongerRequiredText { get; set; }
    public EffortHistory EffortHistory { get; set; }
    public bool IsPbasPeriod { get; set; }
    public string PointsInformationBannerType { get; set; }

    /// <summary>
    /// Formats both dates as two-digit day, abbreviated month and four-digit year joined by " - ";
    /// month abbreviations follow the current culture.
    /// </summary>
    [JsonIgnore]
    public string EffortDates => $"{this.StartDate.ToString("dd MMM yyyy")} - {this.EndDate.ToString("dd MMM yyyy")}";

    /// <summary>
    /// False for null, empty or "none" in any letter case, so "None" hides the banner while any
    /// other text shows it.
    /// </summary>
    [JsonIgnore]
    public bool HasPointsBanner => !string.IsNullOrEmpty(PointsInformationBannerType) && !PointsInformationBannerType.Equals("none", StringComparison.InvariantCultureIgnoreCase);

    public ActivationTasksDetails ActivationTasksDetails { get; set; }
  }
}
