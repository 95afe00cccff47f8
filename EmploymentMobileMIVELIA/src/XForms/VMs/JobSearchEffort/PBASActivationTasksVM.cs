/*
 * Builds the grouped list of job-search activation tasks for a period and handles selecting and
 * deleting its items. AssignActivationTaskDetails pairs each record in the supplied details with
 * its activation task by link id and type, wraps each pair in a PBASActivationTaskVM, sorts each
 * category and publishes the groups through ActivationTasks. While doing so it sets flags
 * describing which kinds of tasks were found. Replacing ActivationTasks also raises a change for
 * CollectionViewHeight, which sizes the list from headings and at most eight items. Tapping an
 * item broadcasts it through MessagingCenter, and deleting calls the service that matches the
 * item's model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.Base.Portable.Helpers;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Serilog;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASActivationTasksVM : BaseViewModel
    {
        //About the height of one item in the tasks collection view
        private readonly int _heightOfCatagoryHeading = 44;
        /// <summary>
        /// Height added per text line of an item; an item's share is its LineCount times this
        /// value.
        /// </summary>
        private readonly int _heightOfSingleLine = 34;
        /// <summary>
        /// Returned whenever the summed height is smaller, including when there are no groups at
        /// all.
        /// </summary>
        private readonly int _heightOfEmptyCollectionMessage = 60;//Min height of collection
        /// <summary>
        /// Counted across all groups together, not per group, so later groups may get only a
        /// heading or be left out entirely.
        /// </summary>
        private readonly int _maxNumberOfItemsToShowInCollection = 8;

        ObservableCollection<ActivationTaskGroup> _activationTasks;
        PBASActivationTaskVM _selectedActivationTask;
        /// <summary>
        /// These three services are resolved from ServiceFactory on every access rather than being
        /// stored once in the view model.
        /// </summary>
        IJobSeekerService _jobSeekerService => ServiceFactory.Resolve<IJobSeekerService>();
        IPointsService _pointsService => ServiceFactory.Resolve<IPointsService>();
        IJobEffortService _jobEffortService => ServiceFactory.Resolve<IJobEffortService>();


        #region Commands
        /// <summary>
        /// A new Command is built on each read of the property; it acts on whatever
        /// SelectedActivationTask holds when executed.
        /// </summary>
        public ICommand SelectedActivationTaskCommand { get => new Command(() => OnSelectedActivationTask(SelectedActivationTask)); }
        /// <summary>
        /// The parameter is cast with as, so anything other than a PBASActivationTaskVM arrives at
        /// DeleteActivationTask as null.
        /// </summary>
        public ICommand DeleteApplicationTaskCommand { get => new Command<object>(async (activationTask) => await DeleteActivationTask(activationTask as PBASActivationTaskVM)); }
        #endregion

        #region Properties
        /// <summary>
        /// These flags are reset to false and set again on every call to
        /// AssignActivationTaskDetails.
        /// </summary>
        public bool HasCareerProfileDeclaration { get; private set; }
        public bool HasPaidWorkReport { get; private set; }
        public bool HasVoluntaryWorkWithPoints { get; private set; }
        public bool HasPaidWorkReportForReEngagement { get; private set; }
        /// <summary>
        /// Holds the ActivationTaskLinkType of each AdHocDeclaration task, one entry per task, so
        /// the same type can appear more than once.
        /// </summary>
        public List<string> HasAdHocTaskTypes { get; private set; }

        public ObservableCollection<ActivationTaskGroup> ActivationTasks
        {
            get => _activationTasks;
            set
            {
                // The height is only re-announced when SetProperty reports that the collection
                // reference actually changed.
                if(SetProperty(ref _activationTasks, value))
                {
                    OnPropertyChanged(nameof(CollectionViewHeight));
                }
            }

        }
        public PBASActivationTaskVM SelectedActivationTask { get => _selectedActivationTask; set => SetProperty(ref _selectedActivationTask, value); }
        /// <summary>
        /// Height in layout units for the tasks list. Example: a group with 3 two-line items gives
        /// 44 + 3*2*34 = 248; a second group of 6 one-line items adds 44, then only 5 items (170)
        /// before the eight-item limit, giving 462.
        /// </summary>
        public int CollectionViewHeight
        {
            get
            {
                var calculatedHeight = 0;
                if(ActivationTasks?.Any() ?? false)
                {
                    var displayedItemsCount = 0;
                    foreach (var group in ActivationTasks)
                    {
                        calculatedHeight += _heightOfCatagoryHeading;
                        foreach (var activationTask in group)
                        {
                            // Stops inside a group once eight items have been counted, so the rest
                            // of that group adds no height.
                            if (displayedItemsCount >= _maxNumberOfItemsToShowInCollection) break;
                            calculatedHeight += (activationTask.LineCount * _heightOfSingleLine);
                            displayedItemsCount++;
                        }
                        // Also leaves the outer loop, so headings of later groups are not added
                        // once the limit is reached.
                        if (displayedItemsCount >= _maxNumberOfItemsToShowInCollection) break;
                    }
                }
                // Keeps the list tall enough for the empty-collection message, for example 0
                // becomes 60.
                return Math.Max(calculatedHeight, _heightOfEmptyCollectionMessage);
            }
        }
        #endregion

        public PBASActivationTasksVM()
        {
            // Sample data appears only in the designer, and only on some openings because of the
            // random check.
            if (DesignMode.IsDesignModeEnabled && Utilities.RandomBool())
            {
                var activationTaskGroup = new List<ActivationTaskGroup>();
                // Random.Next(3) is evaluated again on every loop test, so the group count is not
                // fixed in advance.
                for (int i = 0; i < Employment.Mobile.SystemPortable.Constants.Random.Next(3); i++)
                {
                    var activationTasks = new List<PBASActivationTaskVM>();
                    for (int j = 0; j < Employment.Mobile.SystemPortable.Constants.Random.Next(5); j++)
                        activationTasks.Add(new PBASActivationTaskVM());
                    // Groups that drew zero tasks are skipped, so no empty heading is shown.
                    if(activationTasks.Any())
                        activationTaskGroup.Add(new ActivationTaskGroup(Utilities.RandomWords(1, 2), activationTasks));
                }
                ActivationTasks = new ObservableCollection<ActivationTaskGroup>(activationTaskGroup);
            }
        }

        /// <summary>
        /// Rebuilds every group from scratch. When activationTasksDetails is null, all flags stay
        /// false and ActivationTasks becomes an empty collection. Groups are added in a fixed
        /// order: commenced jobs, interviews, applications, multiple applications, emailed
        /// applications, paid work, voluntary work, others. isPastPeriod and hasPointRequirement
        /// are copied unchanged onto every created item.
        /// </summary>
        public async Task AssignActivationTaskDetails(ActivationTasksDetails activationTasksDetails, bool isPastPeriod, bool hasPointRequirement)
        { 
            HasPaidWorkReport = HasCareerProfileDeclaration = HasVoluntaryWorkWithPoints = HasPaidWorkReportForReEngagement = false;
            HasAdHocTaskTypes = new List<string>();
            var activationTasks = new List<ActivationTaskGroup>();

            if (activationTasksDetails is not null)
            {
                // Awaited before any item is created, so the pages from a previous call are
                // removed before the new items are added through AddAndInitVMPage.
                await RemoveAllVMPages();
                if (activationTasksDetails.CommencedJobs?.Any() ?? false)
                {
                    var commencedJobAVMs = new List<PBASActivationTaskVM>();
                    foreach (var item in activationTasksDetails.CommencedJobs)
                    {
                        // Only the first task whose link id equals the job id and whose type is in
                        // the commenced-job set is used; jobs with no such task are dropped from
                        // the list.
                        var activationTask = activationTasksDetails.ActivationTasks?.FirstOrDefault(a => (a.ActivationTaskLinkId == item.CommencedJobId) && MIVELIAConstants.CommencedJobActivationTasks.Contains(a.ActivationTaskType));
                        if (activationTask is not null)
                            commencedJobAVMs.Add(new PBASActivationTaskVM()
                            {
                                ActivationModel = item,
                                ActivationTask = activationTask,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });
                    }
                    if (commencedJobAVMs.Any())
                    {
                        // The group keeps items newest first by EventDate; the leading space in
                        // the title is part of the group name as passed.
                        activationTasks.Add(new ActivationTaskGroup(" Commenced jobs", commencedJobAVMs.OrderByDescending(a => a.EventDate).ToList()));
                        // Iterates the unsorted list, so AddAndInitVMPage receives items in the
                        // order they were built, not the displayed order.
                        foreach (var vmItem in commencedJobAVMs)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                }
                if (activationTasksDetails.JobInterviews?.Any() ?? false)
                {
                    var jobAVMs = new List<PBASActivationTaskVM>();
                    foreach (var item in activationTasksDetails.JobInterviews)
                    {
                        // Same matching rule as commenced jobs, using JobInterviewId and the
                        // job-interview type set.
                        var activationTask = activationTasksDetails.ActivationTasks?.FirstOrDefault(a => (a.ActivationTaskLinkId == item.JobInterviewId) && MIVELIAConstants.JobInterviewActivationTasks.Contains(a.ActivationTaskType));
                        if (activationTask is not null)
                            jobAVMs.Add(new PBASActivationTaskVM()
                            {
                                ActivationModel = item,
                                ActivationTask = activationTask,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });
                    }
                    if (jobAVMs.Any())
                    {
                        activationTasks.Add(new ActivationTaskGroup(" Job interviews", jobAVMs.OrderByDescending(a => a.EventDate).ToList()));
                        foreach (var vmItem in jobAVMs)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                }
                if (activationTasksDetails.JobApplications?.Any() ?? false)
                {
                    var applicationAVMs = new List<PBASActivationTaskVM>();
                    // One application can be placed in more than one of these three lists when
                    // several of its linked tasks match.
                    var bulkJobApplications = new List<PBASActivationTaskVM>();
                    var emailJobApplications = new List<PBASActivationTaskVM>();
                    foreach (var item in activationTasksDetails.JobApplications)
                    {
                        // AWEB advertiser codes mark batch email jobs, matched case-insensitively
                        // under the current culture; a null code counts as not batch.
                        var isBatchEmailJob = item.VacancyAdvertiserTypeCode?.Equals("AWEB", StringComparison.CurrentCultureIgnoreCase) ?? false;
                        var manualOrOnlineJobApplication = activationTasksDetails.ActivationTasks?.FirstOrDefault(a => a.ActivationTaskLinkId == item.ApplicationId && (a.ActivationTaskType.Equals("JobApplicationManual") || a.ActivationTaskType.Equals("JobApplicationOnline")));
                        // Batch email jobs are kept out of the plain applications group even when
                        // they have a manual or online task.
                        if (manualOrOnlineJobApplication is not null && !isBatchEmailJob)
                            applicationAVMs.Add(new PBASActivationTaskVM()
                            {
                                ActivationModel = item,
                                ActivationTask = manualOrOnlineJobApplication,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });

                        var bulkJobApplication = activationTasksDetails.ActivationTasks?.FirstOrDefault(a => a.ActivationTaskLinkId == item.ApplicationId && a.ActivationTaskType.Equals("JobApplicationBulkUpload"));
                        if (bulkJobApplication is not null)
                            bulkJobApplications.Add(new PBASActivationTaskVM()
                            {
                                ActivationModel = item,
                                ActivationTask = bulkJobApplication,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });

                        // For a batch email job the type test is bypassed, so the first task
                        // linked to that application of any type is used.
                        var emailJobApplication = activationTasksDetails.ActivationTasks?.FirstOrDefault(a => a.ActivationTaskLinkId == item.ApplicationId && (a.ActivationTaskType.Equals("JobApplicationEmailBatch") || isBatchEmailJob));
                        if (emailJobApplication is not null)
                            emailJobApplications.Add(new PBASActivationTaskVM()
                            {
                                ActivationModel = item,
                                ActivationTask = emailJobApplication,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });
                    }

                    if (applicationAVMs.Any())
                    {
                        activationTasks.Add(new ActivationTaskGroup(" Job applications", applicationAVMs.OrderByDescending(a => a.EventDate).ToList()));
                        foreach (var vmItem in applicationAVMs)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                    if (bulkJobApplications.Any())
                    {
                        activationTasks.Add(new ActivationTaskGroup(" Multiple job applications", bulkJobApplications.OrderByDescending(a => a.EventDate).ToList()));
                        foreach (var vmItem in bulkJobApplications)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                    if (emailJobApplications.Any())
                    {
                        activationTasks.Add(new ActivationTaskGroup(" Emailed job applications", emailJobApplications.OrderByDescending(a => a.EventDate).ToList()));
                        foreach (var vmItem in emailJobApplications)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                }
                // Unlike the other categories, paid work starts from the tasks rather than the
                // records, matching types case-insensitively.
                if (activationTasksDetails.ActivationTasks?.Any(a => a.ActivationTaskType.Equals("PaidWork", StringComparison.InvariantCultureIgnoreCase)) ?? false)
                {
                    var paidWorkAVMs = new List<PBASActivationTaskVM>();
                    var activationTaskPaidWorks = activationTasksDetails.ActivationTasks.Where(a => a.ActivationTaskType.Equals("PaidWork", StringComparison.InvariantCultureIgnoreCase));
                    foreach (var activationTask in activationTaskPaidWorks)
                    {
                        if (activationTask is null) continue;
                        // Paid work tasks without a report whose WorkReferenceId equals their link
                        // id are dropped and set no flag.
                        var paidWorkReport = activationTasksDetails.PaidWorkReports?.FirstOrDefault(a => a.WorkReferenceId == activationTask.ActivationTaskLinkId);
                        if (paidWorkReport is not null)
                        {
                            paidWorkAVMs.Add(new PBASActivationTaskVM()
                            {
                                ActivationTask = activationTask,
                                ActivationModel = paidWorkReport,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });

                            // Example: a report with ReEngagementRequirementId 12 sets only
                            // HasPaidWorkReportForReEngagement; a value of 0 sets
                            // HasPaidWorkReport. Both flags can end up true across several
                            // reports.
                            if (paidWorkReport.ReEngagementRequirementId > 0)
                                HasPaidWorkReportForReEngagement = true;
                            else
                                HasPaidWorkReport = true;
                        }
                    }

                    if(paidWorkAVMs.Any())
                    {
                        activationTasks.Add(new ActivationTaskGroup(" Paid Work", paidWorkAVMs.OrderByDescending(a => a.EventDate).ToList()));
                        foreach (var vmItem in paidWorkAVMs)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                }
                if (activationTasksDetails.VolunteerWorks?.Any() ?? false)
                {
                    var volunteerAVMs = new List<PBASActivationTaskVM>();
                    foreach (var item in activationTasksDetails.VolunteerWorks)
                    {
                        // Uses the first Volunteering task linked to the work's WorkReferenceId;
                        // the type comparison here is case-sensitive.
                        var activationTask = activationTasksDetails.ActivationTasks?.FirstOrDefault(a => (a.ActivationTaskLinkId == item.WorkReferenceId) && a.ActivationTaskType.Equals("Volunteering"));
                        if (activationTask is not null)
                        {
                            volunteerAVMs.Add(new PBASActivationTaskVM()
                            {
                                ActivationModel = item,
                                ActivationTask = activationTask,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });

                            // Any volunteer task with a positive ActivationTaskValue sets the
                            // points flag, even if the others have none.
                            if (activationTask.ActivationTaskValue > 0)
                                HasVoluntaryWorkWithPoints = true;
                        }
                    }
                    if(volunteerAVMs.Any())
                    {
                        activationTasks.Add(new ActivationTaskGroup(" Voluntary work", volunteerAVMs.OrderByDescending(a => a.EventDate).ToList()));
                        foreach (var vmItem in volunteerAVMs)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                }
                // Kept outside the placement block so status-only tasks can be appended to the
                // same Others group later.
                ActivationTaskGroup otherActivationTaskGroup = null;
                if (activationTasksDetails.JobPlacements?.Any() ?? false)
                {
                    var otherAVMs = new List<PBASActivationTaskVM>();
                    foreach (var item in activationTasksDetails.JobPlacements)
                    {
                        var activationTask = activationTasksDetails.ActivationTasks?.FirstOrDefault(a => (a.ActivationTaskLinkId == item.ReferralId) && a.ActivationTaskType.Equals("JobPlacement"));
                        if (activationTask is not null)
                            otherAVMs.Add(new PBASActivationTaskVM()
                            {
                                ActivationModel = item,
                                ActivationTask = activationTask,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });
                    }
                    if (otherAVMs.Any())
                    {
                        // Placements are ordered by RichTextContent in descending order, unlike
                        // the other groups, which use EventDate.
                        otherActivationTaskGroup = new ActivationTaskGroup(" Others", otherAVMs.OrderByDescending(a => a.RichTextContent).ToList());
                        activationTasks.Add(otherActivationTaskGroup);
                        foreach (var vmItem in otherAVMs)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                }
                // Status-only tasks have no linked record, so their items are built with an
                // ActivationTask and no ActivationModel.
                if (activationTasksDetails.ActivationTasks?.Any(a => MIVELIAConstants.StatusOnlyActivationTasks.Contains(a.ActivationTaskType)) ?? false)
                {
                    var statusAVMs = new List<PBASActivationTaskVM>();
                    foreach (var activationTask in activationTasksDetails.ActivationTasks.Where(a => MIVELIAConstants.StatusOnlyActivationTasks.Contains(a.ActivationTaskType)))
                    {
                        if (activationTask is not null)
                        {
                            statusAVMs.Add(new PBASActivationTaskVM()
                            {
                                ActivationTask = activationTask,
                                IsPastPeriod = isPastPeriod,
                                HasPointRequirement = hasPointRequirement,
                            });

                            if (activationTask.ActivationTaskType.Equals("AdHocDeclaration"))
                            {
                                // Collected only for AdHocDeclaration tasks, matched
                                // case-sensitively.
                                HasAdHocTaskTypes.Add(activationTask.ActivationTaskLinkType);
                            }
                        }
                    }
                    if(statusAVMs.Any())
                    {
                        // Checked against all activation tasks, not only the status ones, but only
                        // reached when at least one status item was created.
                        HasCareerProfileDeclaration = activationTasksDetails.ActivationTasks.Any(a => MIVELIAConstants.CareerProfileActivationTasks.Contains(a.ActivationTaskType));
                        var sortedStatusAVMs = statusAVMs.OrderByDescending(a => a.EventDate).ToList();
                        // When placements produced an Others group, the sorted status items are
                        // appended after the placements; otherwise they form Others on their own.
                        if (otherActivationTaskGroup is null)
                        {
                            otherActivationTaskGroup = new ActivationTaskGroup(" Others", sortedStatusAVMs);
                            activationTasks.Add(otherActivationTaskGroup);
                        }
                        else
                        {
                            otherActivationTaskGroup.AddRange(sortedStatusAVMs);
                        }
                        foreach (var vmItem in statusAVMs)
                        {
                            await AddAndInitVMPage(vmItem, true);
                        }
                    }
                }
            }
            // The predicate assigns IsLastItemInCategory = true and returns that value, so the
            // search ends at the first item it evaluates.
            activationTasks.ForEach(a => a.LastOrDefault(b => b.IsLastItemInCategory = true));
            // Assigning a new collection raises changes for ActivationTasks and
            // CollectionViewHeight together.
            ActivationTasks = new ObservableCollection<ActivationTaskGroup>(activationTasks);
        }

        /// <summary>
        /// Runs from SelectedActivationTaskCommand; a null selection does nothing.
        /// </summary>
        private void OnSelectedActivationTask(PBASActivationTaskVM activationTask)
        {
            if (activationTask != null)
            {
                Log.Verbose("ActivationTasksVM.SelectedApplicationHistory : {0}", activationTask);
                // The message carries the chosen item with this view model as sender, for any
                // subscriber listening on this name.
                MessagingCenter.Send(this, "JobSearchEffort.OpenActivationTask", activationTask);
                // Clears the selection after the message is sent, so the next tap on the same item
                // sets the property to a value again.
                SelectedActivationTask = null;
            }
        }

        /// <summary>
        /// Picks the delete call by the runtime type of ActivationModel, falling back to deleting
        /// by task id for AdHocDeclaration tasks. Items with no task, or with no model that are not
        /// ad hoc declarations, are ignored without showing progress.
        /// </summary>
        async Task DeleteActivationTask(PBASActivationTaskVM pBASActivationTaskVM)
        {
            if (pBASActivationTaskVM.ActivationTask is not null)
            {
                // Status-only items have no model, so only ad hoc declarations among them can be
                // deleted here.
                if (pBASActivationTaskVM?.ActivationModel is not null || pBASActivationTaskVM.ActivationTask.ActivationTaskType.Equals("AdHocDeclaration"))
                {
                    
                    Log.Verbose("ActivationTasksVM.DeleteJobApplication : ActivationModel");
                    _messageService.ShowProgress("Deleting");
                    bool deleted = false;

                    if (pBASActivationTaskVM.ActivationModel is CommencedJob commencedJob)
                    {
                        var deletedCommencedJob = await _pointsService.DeleteCommencedJob(commencedJob.CommencedJobId);
                        // Success means the service returned a record with a positive id; a null
                        // result counts as failure.
                        deleted = deletedCommencedJob?.CommencedJobId > 0;
                    }
                    else if(pBASActivationTaskVM.ActivationModel is JobInterview jobInterview)
                    {
                        var deletedInterview = await _pointsService.DeleteJobInterview(jobInterview.JobInterviewId);
                        deleted = deletedInterview?.JobInterviewId > 0;
                    }
                    else if (pBASActivationTaskVM.ActivationModel is JobApplication jobApplication)
                    {
                        // A null ApplicationId is sent as 0.
                        deleted = await _jobEffortService.DeleteJobApplication(jobApplication.ApplicationId.GetValueOrDefault());
                    }
                    else if (pBASActivationTaskVM.ActivationModel is PaidWorkReport paidWorkReport)
                    {
                        // Paid work is the only kind that asks for confirmation first; choosing
                        // Cancel leaves deleted false and skips the service call.
                        if(await _messageService.DisplayAlertMessageDialogForResult("Confirm", "Are you sure you want to remove this item?", "OK", "Cancel"))
                        {
                            deleted = await _pointsService.DeletePaidWorkReport(paidWorkReport);
                        }
                    }
                    else if (pBASActivationTaskVM.ActivationModel is Work work)
                    {
                        var deletedVolunteerWork = await _pointsService.DeleteWork(work.WorkId);
                        // Success comes from the returned IsDeleted flag; a null result counts as
                        // failure.
                        deleted = deletedVolunteerWork?.IsDeleted ?? false;
                    }
                    else if (pBASActivationTaskVM.ActivationTask.ActivationTaskType.Equals("AdHocDeclaration"))
                    {
                        deleted = await _pointsService.DeleteActivationTask(pBASActivationTaskVM.ActivationTask.ActivationTaskId);
                    }

                    // Sent after every attempt, including cancelled and failed ones, with the
                    // outcome recorded as "True" or "False".
                    _trackService.TrackEvent("delete_pbas_activation_task", new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "activation_task_type", pBASActivationTaskVM.ActivationTask.ActivationTaskType },
                        { "activation_task_link_type", pBASActivationTaskVM.ActivationTask.ActivationTaskLinkType },
                        {"delete_successful", $"{deleted}" }
                    });

                    // Only a successful delete clears the selection, marks the dashboard cache for
                    // a PBAS refresh and broadcasts JobsChanged, and that broadcast is what leads
                    // to the list being refreshed.
                    if (deleted)
                    {
                        SelectedActivationTask = null;
                        _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.PBAS;
                        MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");
                    }


                    // Progress is hidden on both success and failure paths.
                    _messageService.HideProgress();
                }
            }
        }
    }
}
