/*
 * Shows the jobs matched by one job alert, marks which of them are saved favourites, and lets the
 * user open a job or toggle its favourite state by position. GetJobs fetches the jobs and their
 * employer logos under a progress dialog, then checks each job against the "FJ" favourites before
 * handing the list to the view. RefreshFavourites repeats only that check for the current list. It
 * uses the same jobs field that SelectJob and FavouriteClicked index into.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class JobAlertJobsController
    {
        private IJobAlertJobsView _view;
        private List<Job> jobs;
        /// <summary>
        /// Taken from the response's Count rather than from the number of jobs in the list.
        /// </summary>
        private int jobCount;

        private INavigationService _navigationService => ServiceFactory.Resolve<INavigationService>();
        private IJobSeekerService _jobseekerService => ServiceFactory.Resolve<IJobSeekerService>();
        private IVacancyService _vacancyService => ServiceFactory.Resolve<IVacancyService>();
        private IFavouriteService _favouriteService => ServiceFactory.Resolve<IFavouriteService>();


        public JobAlertJobsController(IJobAlertJobsView view)
        {
            this._view = view;
        }

        public async Task GetJobs(long alertid)
        {
            // Any exception during the load is caught and discarded, so the method returns without
            // rethrowing and the view keeps whatever it had.
            try
            {
                JobList response = null;
                await ServiceFactory.Resolve<IMessageService>().ExecuteTaskWithProgressDialogAsync("Loading display", "Loading data...", async () =>
                {
                    response = await this._jobseekerService.ListJobAlertJobs(alertid);
                    if (response != null)
                    {
                        // Logos are downloaded one job at a time inside the same progress dialog
                        // as the job list.
                        await DownloadEmployLogs(response.Jobs);
                    }
                });

                if (response != null)
                {
                    jobs = response.Jobs;
                    jobCount = response.Count;

                    await UpdateFavourites(jobs);

                    _view.Jobs = jobs;
                    // With a count of 12 the message reads "12 job(s) found".
                    _view.Message = $"{jobCount} job(s) found";
                }
            }
            catch (Exception)
            {
            }
        }

        public void SelectJob(int position)
        {
            // Passes the job ID as text so the details view can load that job.
            this._navigationService.StartView(
                new LinkItem("Job details", "JobDetails") { Data = $"{this.jobs[position].JobID}" });
        }

        public void FavouriteClicked(int position)
        {
            var job = jobs[position];
            // The local flag flips first, so the item carries the new state before the favourite
            // service call is made.
            var isFavourite = !jobs[position].IsFavourite;
            jobs[position].IsFavourite = isFavourite;

            if (isFavourite)
            {
                // The job itself is stored with the favourite, keyed by its ID as text.
                _favouriteService.AddFavourite("FJ", job.JobID.ToString(), string.Empty, job);
            }
            else
            {
                _favouriteService.RemoveFavourite("FJ", jobs[position].JobID.ToString(), string.Empty);
            }
        }

        private async Task UpdateFavourites(IList<Job> jobs)
        {
            if (jobs != null)
            {
                var response = await _favouriteService.ListFavourites("FJ", string.Empty);

                foreach (var job in jobs)
                {
                    // A job is a favourite when some "FJ" favourite has the job's ID as text for
                    // its key; every other job is reset to false, so stale flags are cleared on
                    // refresh.
                    if (response.Any(f => f.Key == job.JobID.ToString()))
                        job.IsFavourite = true;
                    else
                        job.IsFavourite = false;
                }
            }
        }

        private async Task DownloadEmployLogs(IList<Job> jobs)
        {
            if (jobs != null)
            {
                foreach (var job in jobs)
                {
                    job.LocalAssetForLogo = await _vacancyService.DownloadEmployLogo(job);
                }
            }
        }

        public async Task RefreshFavourites()
        {
            await UpdateFavourites(this.jobs);
        }
    }
}
