/*
 * Lets a user apply for a job by email through a native Android layout. OnCreate binds the widgets
 * and builds a controller that reads and writes the screen through this class's view properties.
 * It then loads the job passed as JSON in the LinkData intent extra. Sending validates the fields
 * first and closes the screen only when the controller reports success. Cancel and every
 * options-menu item go back.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.Portable.Models.Job;
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Email Contact", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JobApplyEmailActivity : AuthenticatedBaseActivity, IJobApplyEmailView, ILoadMenuData
    {
        /// <summary>
        /// Created in OnCreate after the widgets are bound, because it is given this activity as
        /// its view.
        /// </summary>
        JobApplyEmailController _controller;

        TextView lblJobID;
        TextView lblJobName;
        TextView lblJobLocation;
        EditText txtEmail;
        EditText txtName;
        EditText txtPhone;
        Spinner spResumes;
        TextView lblCoverLetter;
        Spinner spCoverLetter;
        EditText txtAdditionalInfo;
        Button btnCancel;
        Button btnSendEmail;

        public string JobID
        {
            // Returns the whole displayed text, including the bold label prefix that the setter
            // adds.
            get { return lblJobID.Text; }

            set { lblJobID.TextFormatted = Html.FromHtml("<b>Job ID</b>: " + value); }
        }

        public string JobName
        {
            get { return lblJobName.Text; }

            set { lblJobName.TextFormatted = Html.FromHtml("<b>Job title</b>: " + value); }
        }

        public string JobLocation
        {
            get { return lblJobLocation.Text; }

            set { lblJobLocation.TextFormatted = Html.FromHtml("<b>Location</b>: " + value); }
        }

        public string EmailAddress
        {
            // The value is trimmed, so an address of only spaces has length zero and fails the
            // mandatory check in Validate.
            get { return txtEmail.Text.Trim(); }

            set { txtEmail.Text = value; }
        }

        public string Name
        {
            get { return txtName.Text; }

            set { txtName.Text = value; }
        }

        public string Phone
        {
            get { return txtPhone.Text; }

            set { txtPhone.Text = value; }
        }

        public string[] ResumeList
        {
            // Write-only. Each set replaces the spinner's adapter with a plain text item list.
            set { spResumes.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, value); }
        }

        /// <summary>
        /// Android reports -1 when the spinner has no selection, for example when its list is
        /// empty.
        /// </summary>
        public int SelectedResumeIndex => spResumes.SelectedItemPosition;

        public string[] CoverLetterList
        {
            set { spCoverLetter.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, value); }
        }

        public int SelectedCoverLetterIndex => spCoverLetter.SelectedItemPosition;

        public string AdditionalInfo
        {
            get { return txtAdditionalInfo.Text; }

            set { txtAdditionalInfo.Text = value; }
        }

        public string CoverLetterLabel
        {
            get { return lblCoverLetter.Text; }
            set { lblCoverLetter.Text = value; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Must run before the controller is built and before LoadMenuData, because the view
            // properties they use read and write the bound widgets.
            SetLayoutDisplay();

            _controller = new JobApplyEmailController(this);

            // With no extra, or with empty or non-JSON data, the form stays empty.
            LoadMenuData(this.Intent.GetStringExtra("LinkData"));
        }

        private void SetLayoutDisplay()
        {
            SetContentView(Resource.Layout.JobApplyEmailLayout);

            // Shows the up arrow. Tapping it reaches OnOptionsItemSelected, which treats it as
            // back.
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            
            lblJobID = FindViewById<TextView>(Resource.Id.lblJobID);
            lblJobName = FindViewById<TextView>(Resource.Id.lblJobName);
            lblJobLocation = FindViewById<TextView>(Resource.Id.lblJobLocation);

            txtEmail = FindViewById<EditText>(Resource.Id.jasEmailContactEmailText);
            txtName = FindViewById<EditText>(Resource.Id.txtName);
            txtPhone = FindViewById<EditText>(Resource.Id.txtPhone);
            spResumes = FindViewById<Spinner>(Resource.Id.spResumes);
            spCoverLetter = FindViewById<Spinner>(Resource.Id.spCoverLetter);
            txtAdditionalInfo = FindViewById<EditText>(Resource.Id.txtAdditionalInfo);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnSendEmail = FindViewById<Button>(Resource.Id.btnSendEmail);
                        
            btnCancel.Click += btnCancel_Click;
            btnSendEmail.Click += btnSendEmail_Click;
            
            lblCoverLetter = FindViewById<TextView>(Resource.Id.lblCoverLetter);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        private async void btnSendEmail_Click(object sender, EventArgs e)
        {
            if (Validate())
            {
                // When the controller returns false, the screen stays open with the entered
                // values.
                var result = await _controller.SendEmail();

                if (result)
                {
                    this.Finish();
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Every menu item, including the up arrow, acts as back and is reported as handled.
            this.OnBackPressed();
            return true;
        }

        private bool Validate()
        {
            bool valid = false;

            // Errors from a previous attempt are cleared first. Only the first failing field,
            // checked in the order email, name, phone, comments, gets a message, so at most one
            // field shows an error at a time.
            txtEmail.Error = txtName.Error = txtPhone.Error = txtAdditionalInfo.Error = null;
            if (EmailAddress.Length == 0)
            {
                txtEmail.Error = "Email is mandatory";
            }
            else if (!HtmlHelper.IsValidEmailAddress(EmailAddress))
            {
                txtEmail.Error = "Please enter a valid email address";
            }
            else if (txtName.Length() == 0)
            {
                txtName.Error = "Name is mandatory";
            }
            else if (txtPhone.Length() == 0)
            {
                txtPhone.Error = "Phone is mandatory";
            }
            else if (txtAdditionalInfo.Length() == 0)
            {
                txtAdditionalInfo.Error = "Please enter your comments";
            }
            else
            {
                valid = true;
            }

            return valid;
        }
        
        public async void LoadMenuData(string data)
        {
            if (!string.IsNullOrEmpty(data) && data.IsJson())
            {
                var jobDetails = JsonConvert.DeserializeObject<JobDetails>(data);
                if (jobDetails != null)
                {
                    // This is an async void method, so the await lets OnCreate return before the
                    // controller finishes loading.
                    await _controller.LoadData(jobDetails);
                }
            }
        }
    }
}
