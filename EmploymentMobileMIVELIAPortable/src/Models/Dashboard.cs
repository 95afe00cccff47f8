/*
 * Gathers what a dashboard shows for one job seeker into a single object: effort and compliance
 * summaries, inbox counts, profile text, content and nudge lists, and boolean flags saying which
 * sections are available or accessible. It only holds data, and its lists and nested objects stay
 * null unless they are assigned.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.Portable.Models.Compliance;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Models.JobSeeker;
using Employment.Mobile.MIVELIA.Portable.Models.ReEngagement;
using Employment.Mobile.MIVELIA.Portable.Models.ToDos;
using Employment.Mobile.Base.Portable.Models.Digital;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class Dashboard
  {
    public long JobSeekerId { get; set; }
    public JobseekerEffort JobseekerEffort { get; set; }
    public int InboxTotalMessages { get; set; }
    public int InboxUnReadMessages { get; set; }
    public ComplianceStatus ComplianceStatus { get; set; }
    public ParticipationHistoryViewModel ParticipationHistory { get; set; }
    public JobseekerMessage JobseekerMessage { get; set; }
    public string Name { get; set; }
    public string JobSeekerType { get; set; }
    public string ContractType { get; set; }
    public string WelcomeToContractText { get; set; }
    public string CorrelationId { get; set; }
    public DateTime? LastLogin { get; set; }
    /// <summary>
    /// Raw image bytes, carried as-is with the rest of the dashboard.
    /// </summary>
    public byte[] ContractTypeImage { get; set; }
    public DigitalJobSeekerInfo DigitalJobSeekerInfo { get; set; }
    public VideoContentInfo VideoContentInfo { get; set; }

    public List<TipsAndAdvice> TipsAndAdvice { get; set; }
    public List<ToDo> ToDos { get; set; }
    public bool IsPBAS { get; set; }
    public bool IsCompellable { get; set; }
    public bool IsEligibleForInternships { get; set; }
    public bool IsProviderChoiceAvailable { get; set; }
    public bool IsActivitySearchAvailable { get; set; }
    public bool IsProviderTransferAvailable { get; set; }
    /// <summary>
    /// Written as ReEngagement.ReEngagement because inside this namespace the bare name
    /// ReEngagement resolves to the child namespace, not to the type.
    /// </summary>
    public ReEngagement.ReEngagement ReEngagement { get; set; }
    public List<NudgeMessage> Nudges { get; set; }
    public bool IsJobsOfInterestAvailable { get; set; }
    /// <summary>
    /// Vacancy is not imported by a using directive, so the type is named through the child
    /// namespace.
    /// </summary>
    public List<Vacancy.VacancySearchModel> JobsOfInterest { get; set; }
    public bool IsTipsAndAdviceAvailable { get; set; }
    public bool IsJobsAppliedAvailable { get; set; }
    public bool IsPublicVoluntaryContentAvailable { get; set; }
    public bool IsToDoAvailable { get; set; }
    public bool HasAccessToMyProvider { get; set; }
    public bool HasLocationsInProfile { get; set; }
    public bool HasOccupationsInProfile { get; set; }
    public bool HasAccessToParticipationHistory { get; set; }
  }
}
