/*
 * Opens an appointment notification letter as a PDF and then steps out of the way. OnCreate reads
 * the print request id and the title from the launching intent. OnResume downloads the letter
 * through the controller. NavigateToFileContentTypeDisplay then hands the downloaded file to the
 * PDF viewer activity and finishes this one.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Shared;
using Employment.Mobile.Base.Portable;
using Environment = System.Environment;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class AppointmentNotificationLetterActivity : AuthenticatedBaseActivity
    {
        private long printRequestId;
        private string title;

        /// <summary>
        /// Each read builds a new controller, so no controller state is kept between calls.
        /// </summary>
        private AppointmentNotificationLetterController controller
        {
            get
            {
                return new AppointmentNotificationLetterController();
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var printRequestIdStr = this.Intent.GetStringExtra("printRequestId");
            // The id arrives as a string extra, and long.Parse throws if it is missing or is not a
            // whole number, so callers must always supply it.
            this.printRequestId = long.Parse(printRequestIdStr);

            this.title = this.Intent.GetStringExtra("title");
        }

        protected async override void OnResume()
        {
            base.OnResume();

            var downloadFile = await this.controller.GetNotificationLetterPDF(this.printRequestId);

            this.NavigateToFileContentTypeDisplay(downloadFile);
        }

        private void NavigateToFileContentTypeDisplay(DownloadFile file)
        {
            Intent pdfActivity = new Intent(this, typeof(AuthenticatedPDFBaseActivity));
            pdfActivity.SetAction(Intent.ActionView);
            Android.Net.Uri uriFileName = FileUtilities.GetUri(file.FullFileName);
            pdfActivity.SetData(uriFileName);
            pdfActivity.PutExtra("file_display_name", title);
            StartActivity(pdfActivity);
            // Finishing removes this activity from the back stack, so Back from the viewer skips
            // it rather than resuming it and downloading the letter again.
            this.Finish();
        }
    }
}
