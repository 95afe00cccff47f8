/*
 * Shows job outlook details for one occupation, identified by the "anzsco_code" extra. OnCreate
 * binds the views, creates the controller with the code and awaits Initialise. The controller then
 * fills the screen through IOccupationIndicatorsView: it toggles Loading, sets the texts in
 * PopulateView and adds one fragment per indicator. From the More information button, it opens a
 * web page.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.AndroidUI.Views.Jobs.JobProspects;
using Employment.Mobile.MIVELIA.Portable.Controllers.JobOutlook;
using Employment.Mobile.MIVELIA.Portable.Models.JobOutlook;
using Employment.Mobile.MIVELIA.Portable.ViewInterfaces.JobOutlook;
using Employment.Mobile.Base.AndroidUI;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Job Outlook", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OccupationIndicatorsActivity : BaseActivity, IOccupationIndicatorsView
    {
        private OccupationIndicatorsController controller;

        private View content;
        private TextView lblTitle, description, education;
        private Button moreInformation;

        protected override int ContentLayout => Resource.Layout.OccupationIndicatorsActivity;

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            // Views are bound before the controller exists, because the controller's callbacks
            // write to them during Initialise.
            BindElementsToView();

            var anzscoCode = Intent.GetStringExtra("anzsco_code");

            controller = new OccupationIndicatorsController(this, anzscoCode);

            await controller.Initialise();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public bool Loading
        {
            // True hides the content as Invisible while data loads; false shows it again.
            set => content.Visibility = value ? ViewStates.Invisible : ViewStates.Visible;
        }

        public void PopulateView(string title, string educationDescription, string occupationDescription)
        {
            lblTitle.Text = title;
            education.Text = educationDescription;
            description.Text = occupationDescription;
        }

        public void AddIndicator(OccupationIndicator indicator)
        {
            // A value that does not parse leaves 0: "42" gives 42, but "n/a" or null gives 0.
            int.TryParse(indicator.Data, out var value);
            var fragment = new IndicatorItemFragment()
            {
                IndicatorDescription = indicator.Description,
                Type = indicator.Type,
                IndicatorData = value
            };
            var transaction = FragmentManager.BeginTransaction();
            // Each call adds another fragment to the flIndicators container and nothing here
            // removes earlier ones, so indicators stack in call order.
            transaction.Add(Resource.Id.flIndicators, fragment);
            transaction.Commit();
        }

        private void BindElementsToView()
        {
            content = FindViewById(Resource.Id.svContent);
            lblTitle = FindViewById<TextView>(Resource.Id.lblTitle);
            education = FindViewById<TextView>(Resource.Id.lblEducation);
            description = FindViewById<TextView>(Resource.Id.lblDescription);
            moreInformation = FindViewById<Button>(Resource.Id.btnMoreInformation);
            moreInformation.Click += moreInformation_Click;
        }

        public void GoToWebsite(string uri)
        {
            var intent = new Intent(Intent.ActionView);
            // Uri here is Android.Net.Uri, from the using directives.
            intent.SetData(Uri.Parse(uri));
            // A chooser titled "Open with" lets the user pick the app that opens the link.
            this.StartActivityWithChooser(intent, "Open with");
        }

        private void moreInformation_Click(object sender, System.EventArgs e)
        {
            controller.MoreInformationPressed();
        }
    }
}
