/*
 * Carries one job application record: job and agent contact details, when and how it was sent,
 * occupation and work type codes, advertising details, unsatisfactory-job data and optional resume
 * and cover letter ids. Optional values use nullable types (IsAdvertised, ResumeId,
 * CoverLetterId), so null means no value was given rather than false or zero.
 */
using System;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class ExternalApplication
  {
    public long ID { get; set; }
    public long JobId { get; set; }
    public string JobTitle { get; set; }
    public string JobLocation { get; set; }
    public string AgentName { get; set; }
    public string ContactName { get; set; }
    public string AgentPhone { get; set; }
    public string AgentEmail { get; set; }
    public string CreatedByUser { get; set; }
    public string NLRExplanation { get; set; }
    /// <summary>
    /// Not nullable, so an unset value is DateTime.MinValue rather than null.
    /// </summary>
    public DateTime ApplicationSentDate { get; set; }
    public string ApplicationMethod { get; set; }
    public string Notes { get; set; }
    public string Version { get; set; }
    public string OccupationCode { get; set; }
    public string WorkTypeCode { get; set; }
    public string WorkType { get; set; }
    public bool? IsAdvertised { get; set; }
    public string AdvertisedBy { get; set; }
    public string AdvertisedByCode { get; set; }
    public string RequirementTypeCode { get; set; }
    public int UnSatisfactoryJobs { get; set; }
    public string UnSatisfactoryReason { get; set; }
    public bool IsSavedToReEngagement { get; set; }

    public int? ResumeId { get; set; }
    public int? CoverLetterId { get; set; }

    public bool IsDuplicateApplication { get; set; }
    public bool EmployerContacted { get; set; }
  }
}
