/*
 * Shows a PDF as a modal screen with a menu for emailing, saving and printing the document. The
 * file path comes from the page's PdfVM model. Emailing and printing turn that path into a content
 * URI through the app's FileProvider so other apps can read it, while saving hands the path to a
 * save-as dialog. LoadMenuData lets the base class process incoming data first, then copies the
 * view model's title to the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using System;
using System.IO;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.AndroidUI;
using Java.IO;
using Android.Webkit;
using Android.Runtime;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PdfPageActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            HasPopUpModal = true;
            // Registers this activity with the current-activity plugin before the page is built,
            // so code using the plugin can reach it.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Page = new PdfPage();
            base.OnCreate(savedInstanceState);
        }

        public override void LoadMenuData(string data)
        {
            base.LoadMenuData(data);
            var VM = (Page as PdfPage)?.BindingContext as PdfVM;
            this.Title = VM.Title;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_pdf_docs, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Returning true keeps the inflated menu displayed with no per-display changes.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return true;
        }
        /// <summary>
        /// Every selection is reported as handled, including unknown ids, which simply do nothing.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mi_email)
            {
                this.SendEmail();
            }
            else if (item.ItemId == Resource.Id.mi_download)
            {
                SaveFileToDownloadFolder();
            }
            else if (item.ItemId == Resource.Id.mi_print)
            {
                PrintDoc();
            }
            else if (item.ItemId == Android.Resource.Id.Home)
            {
                base.OnBackPressed();
            }
            return true;
        }

        protected virtual void SendEmail()
        {
            // Recipients, subject and body are copied from the intent that started this activity.
            var emailIntent = new Intent(Android.Content.Intent.ActionSend);
            emailIntent.SetType("message/rfc822");
            emailIntent.PutExtra(Intent.ExtraEmail, Intent.GetStringArrayExtra(Intent.ExtraEmail));
            emailIntent.PutExtra(Intent.ExtraSubject, Intent.GetStringExtra(Intent.ExtraSubject));
            emailIntent.PutExtra(Intent.ExtraText, Intent.GetStringExtra(Intent.ExtraText));
            // Lets the receiving mail app read the attached content URI.
            emailIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

            var pdfPage = (Page as PdfPage)?.BindingContext as PdfVM;

            Java.IO.File fileWithinAppDir = new Java.IO.File(pdfPage.Model.PDFFile);
            if (fileWithinAppDir != null)
            {
                // The authority is the package name plus .fileprovider, which has to match a
                // FileProvider declared for the app.
                Android.Net.Uri fileProviderUri = FileProvider.GetUriForFile(
                 this,
                 this.ApplicationContext.PackageName + ".fileprovider",
                 fileWithinAppDir);

                emailIntent.PutExtra(Intent.ExtraStream, fileProviderUri);

               this.StartActivityWithChooser(emailIntent, "Send email using");
            }
        }

        protected virtual void SaveFileToDownloadFolder()
        {
            var model = (Page as PdfPage)?.BindingContext as PdfVM;
            ActivityExtension.ExtensionDisplayFileSaveAsDialog(this, model.Model.PDFFile);
        }

        protected virtual void PrintDoc()
        {
            var model = (Page as PdfPage)?.BindingContext as PdfVM;
            Intent intent = new Intent(this, typeof(CloudPrintActivity));
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);

            // Derives the MIME type from the extension; for example, report.pdf gives pdf, which
            // maps to application/pdf.
            string theMimereceived = Path.GetExtension(model.Model.PDFFile)?.TrimStart('.');
            string theMimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(theMimereceived);

            Java.IO.File fileWithinAppDir = new Java.IO.File(model.Model.PDFFile);
            if (fileWithinAppDir != null)
            {
                Android.Net.Uri fileProviderUri = FileProvider.GetUriForFile(
                    this,
                    this.ApplicationContext.PackageName + ".fileprovider",
                    fileWithinAppDir);

                intent.SetDataAndType(fileProviderUri, theMimeType);
                // The print screen receives the full file path as its title extra.
                intent.PutExtra("title", model.Model.PDFFile);
                StartActivity(intent);
            }
        }
    }
}
