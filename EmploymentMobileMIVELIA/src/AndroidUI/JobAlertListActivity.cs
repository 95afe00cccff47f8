/*
 * Shows the jobs for one job alert. Two host activities add the same JobAlertListFragment under
 * the tag "jobalertlist". One takes the alert id as a long extra "AlertID" and shows an up arrow;
 * the other is a drawer activity that parses a string extra "jobalertid". The fragment creates its
 * controller in OnCreateView, loads the jobs on the first authenticated start and refreshes
 * favourites on each resume. It hands row taps to the controller, which calls back through
 * Message, Jobs and NavigateToJobDetailsView.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(
        Label = "Job Alert Job List",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class JobAlertListActivity : AuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The tag lookup keeps a restored fragment instead of adding a duplicate each time
            // OnStart runs.
            var jobListFragment = this.FragmentManager.FindFragmentByTag("jobalertlist") as JobAlertListFragment;

            if (jobListFragment == null)
            {
                jobListFragment = new JobAlertListFragment();

                // A missing extra gives 0, and the fragment is still added with that id.
                jobListFragment.AlertId = this.Intent.GetLongExtra("AlertID", 0);

                FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, jobListFragment, "jobalertlist");
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Every menu item, including the up arrow, acts as Back.
            this.OnBackPressed();
            return true;
        }
    }
    
    [Activity(
        Label = "Job Alert Job List",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class JobAlertListDrawerActivity : AuthenticatedDrawerBaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.FlyoutMenuType = ServiceFactory.Resolve<IMenuOverride>().GetMenuType();
        }

        protected override void OnStart()
        {
            base.OnStart();

            var jobListFragment = this.FragmentManager.FindFragmentByTag("jobalertlist") as JobAlertListFragment;

            if (jobListFragment == null)
            {
                jobListFragment = new JobAlertListFragment();

                string jobalertId = this.Intent.GetStringExtra("jobalertid");
                // With a null or empty id, no fragment is added and the screen stays empty; a
                // non-numeric id makes long.Parse throw.
                if (!string.IsNullOrEmpty(jobalertId))
                {
                    jobListFragment.AlertId = long.Parse(jobalertId);

                    FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                    transaction.Add(Resource.Id.top, jobListFragment, "jobalertlist");
                    transaction.Commit();
                }
            }
        }
    }

    public class JobAlertListFragment : BaseFragment, IJobAlertJobsView
    {
        private JobAlertJobsController controller;

        private TextView lblListMessage;
        private ListView lvList;

        private bool isDataLoaded;
        /// <summary>
        /// Resolved again on every access rather than held.
        /// </summary>
        private INavigationService _navigationService => ServiceFactory.Resolve<INavigationService>();

        public string Message
        {
            set
            {
                // Null or empty hides the label so it takes no space; any text shows it.
                if (!string.IsNullOrEmpty(value))
                {
                    lblListMessage.Visibility = ViewStates.Visible;
                    lblListMessage.Text = value;
                }
                else
                {
                    lblListMessage.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Must be set before the fragment starts, as OnStart passes it to GetJobs.
        /// </summary>
        public long AlertId { get; set; }

        public List<Portable.Models.Job.Job> Jobs
        {
            set
            {
                // One row a job, in the controller's order (SelectJob takes the row's position).
                lvList.Adapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleListItem1, value.Select(job => $"{job.Title}, {job.Location}").ToList());
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.JobAlertListFragment, container, false);

            this.lblListMessage = view.FindViewById<TextView>(Resource.Id.lblMessage);
            this.lvList = view.FindViewById<ListView>(Resource.Id.list);

            this.lvList.ItemClick += OnListItemClick;

            // Made anew each time the view is created; OnStart and OnResume use it, so they rely
            // on this having run.
            controller = new JobAlertJobsController(this);

            return view;
        }

        public override async void OnStart()
        {
            base.OnStart();
            
            // The flag is set only after an authenticated load completes, so a start while signed
            // out tries again next time.
            if (AuthenticationController.IsAuthenticated && !this.isDataLoaded)
            {
                await this.controller.GetJobs(this.AlertId);
                this.isDataLoaded = true;
            }
        }

        protected void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The list position is passed as is, matching the order in which the Jobs setter built
            // the rows.
            controller.SelectJob(e.Position);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override async void OnResume()
        {
            base.OnResume();

            // Runs on every resume, including the first, so favourites are re-read each time the
            // fragment comes back to the foreground.
            await controller.RefreshFavourites();
        }

        public void NavigateToJobDetailsView(long jobID)
        {
            // The job id travels as a string in the link's Data.
            _navigationService.StartView(new LinkItem("Job Details", "JobDetails") { Data = $"{jobID}" });
        }

        private void FavouriteClicked(int position)
        {
            controller.FavouriteClicked(position);
        }
    }
}
