/*
 * Turns a list of past job applications into a bindable list, and handles its height, selection
 * and deletion. Setting AllApplicationHistories drops entries whose method is "PROVIDER" and wraps
 * the rest in ApplicationHistoryVM items. It then assigns ApplicationHistories, whose setter marks
 * the last item and raises a change for CollectionViewHeight. Selecting an item sends a
 * MessagingCenter message chosen by the item's application method. Deleting calls the job effort
 * service and, on success, flags the dashboard cache and broadcasts that jobs changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.DashboardItems;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.SystemPortable;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class JobApplicationsVM : BaseViewModel
    {
        #region Fields

        private List<ApplicationHistory> _allApplicationHistories;
        private ObservableCollection<ApplicationHistoryVM> _applicationHistories;
        private ApplicationHistoryVM _selectedApplicationHistory;
        /// <summary>
        /// Row height constants used only by CollectionViewHeight. The last one caps how many rows
        /// count toward the height.
        /// </summary>
        private readonly int _minimumRowHeight = 80;
        private readonly int _heightOfSingleLine = 40;
        private readonly int _heightOfEmptyCollectionMessage = 60;
        private readonly int _maxNumberOfItemsToShowInCollection = 5;

        #endregion

        #region Properties

        public ICommand SelectedApplicationHistoryCommand => new Command(x => OnSelectedApplicationHistory(SelectedApplicationHistory));

        public ICommand DeleteApplicationCommand => new Command(async (applicationHistory) => await DeleteJobApplication(applicationHistory as ApplicationHistoryVM));

        public string DeleteIconColor => "#FFF5F5F5";

        public bool IsCurrentPeriod { get; set; }

        public int CollectionViewHeight
        {
            get
            {
                var totalHeight = 0;
                

                if (ApplicationHistories?.Any() ?? false)
                {
                    var itemsShown = 0;
                    foreach (var item in ApplicationHistories)
                    {
                        if (itemsShown >= _maxNumberOfItemsToShowInCollection)
                        {
                            break;
                        }

                        var lineCount = item.LineCount;
                        totalHeight += lineCount > 2 ? item.LineCount * _heightOfSingleLine : _minimumRowHeight;

                        itemsShown++;
                    }
                }

                return Math.Max(totalHeight, _heightOfEmptyCollectionMessage);
            }
        }
        public List<ApplicationHistory> AllApplicationHistories
        {
            get
            {
                return _allApplicationHistories;
            }

            set
            {
                _allApplicationHistories = value;
                // IsCurrentPeriod is copied into each item at this moment, so it must be set
                // before this list. Changing it later does not update items already built. A null
                // list gives an empty collection rather than null.
                ApplicationHistories = new ObservableCollection<ApplicationHistoryVM>(_allApplicationHistories?
                    .Where(a => !a.ApplicationMethod.Equals("PROVIDER"))
                    .Select(li => new ApplicationHistoryVM()
                    {
                        Model = li,
                        IsCurrentPeriod = IsCurrentPeriod,
                    }) ?? Enumerable.Empty<ApplicationHistoryVM>());
            }
        }

        public ObservableCollection<ApplicationHistoryVM> ApplicationHistories
        {
            get
            {
                return _applicationHistories;
            }
            set
            {
                // The side effects run only when SetProperty reports a change. They clear
                // IsNotLastItem on the final item and tell the view to recompute its height.
                if (SetProperty(ref _applicationHistories, value))
                {
                    if (ApplicationHistories?.Any() ?? false)
                    {
                        ApplicationHistories.LastOrDefault().IsNotLastItem = false;
                    }
                    OnPropertyChanged(nameof(CollectionViewHeight));
                }
            }
        }

        public ApplicationHistoryVM SelectedApplicationHistory
        {
            get { return _selectedApplicationHistory; }
            set { SetProperty(ref _selectedApplicationHistory, value); }
        }

        /// <summary>
        /// Both services are resolved from ServiceFactory on every access rather than cached.
        /// </summary>
        private IJobEffortService _jobEffortService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IJobEffortService>();

        private IJobSeekerService _jobSeekerService => Employment.Mobile.Base.Portable.IoC.ServiceFactory.Resolve<IJobSeekerService>();
        #endregion

        #region Constructors

        public JobApplicationsVM()
        {
            // Designer previews randomly get either no list or a few blank items.
            if (DesignMode.IsDesignModeEnabled && Utilities.RandomBool())
            {
                var applicationHistories = new List<ApplicationHistoryVM>();

                for (var i = 0; i < Constants.Random.Next(5) + 1; i++)
                {
                    applicationHistories.Add(new ApplicationHistoryVM());
                }

                ApplicationHistories = new ObservableCollection<ApplicationHistoryVM>(applicationHistories);
            }
        }
        #endregion

        #region Methods

        private void OnSelectedApplicationHistory(ApplicationHistoryVM applicationHistory)
        {
            if (applicationHistory != null)
            {
                Log.Verbose($"JobApplicationsVM.SelectedApplicationHistory : {applicationHistory}");
                // Items with method "UPLO" open the upload-evidence view; any other method opens
                // the external-application editor. Both receive the underlying model.
                MessagingCenter.Send(this, applicationHistory.ApplicationMethod.Equals("UPLO") ? "JobSearchEffort.ViewUploadEvidence" : "JobSearchEffort.EditExternalJobApplication", applicationHistory.Model);
                _trackService.TrackEvent("view_job_evidence", new Dictionary<string, string> {{"evidencetype", applicationHistory.ApplicationMethod}});
                // Clearing the selection after navigating lets the same row be chosen again.
                SelectedApplicationHistory = null;
            }
        }

        private async Task DeleteJobApplication(ApplicationHistoryVM applicationHistory)
        {
            if (applicationHistory != null)
            {
                Log.Verbose($"JobApplicationsVM.DeleteJobApplication : {applicationHistory}");
                _messageService.ShowProgress("Deleting");
                // A null ApplicationID is sent to the service as 0.
                if (await _jobEffortService.DeleteJobApplication(applicationHistory.Model.ApplicationID.GetValueOrDefault()))
                {
                    SelectedApplicationHistory = null;

                    // The cache flag is set before the broadcast so listeners refreshing on
                    // "JobSearchEffort.JobsChanged" see which dashboard section to reload. The
                    // sender is a string, so subscribers must subscribe with a string sender type.
                    _jobSeekerService.DashboardCacheUpdateFor = DashboardCacheUpdateFor.JobApplications;
                    MessagingCenter.Send("GenericStringSource", "JobSearchEffort.JobsChanged");
                    _trackService.TrackEvent("delete_job_evidence");
                }
                // Progress is hidden whether the service returned true or false.
                _messageService.HideProgress();
            }
        }

        #endregion
    }
}
