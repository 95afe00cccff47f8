/*
 * Activity that shows a local file in a WebView through the bundled pdf.js viewer. The file path
 * comes from the launch intent's data. Menu items email the file, save a copy through a save
 * dialog whose result returns in OnActivityResult, or pass it to CloudPrintActivity. Send and
 * print share the file through a FileProvider URI with read permission. Home either goes back or,
 * when the "backToHome" extra is set, opens the Home view.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using System;
using System.IO;
using System.Linq;
using Android.Support.V4.Content;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.AndroidUI.Services;
using Serilog;
using Environment = System.Environment;
using Uri = Android.Net.Uri;
using Console = System.Console;
using File = Java.IO.File;
using System.Runtime.CompilerServices;


namespace Employment.Mobile.Base.AndroidUI
{
    [Activity(Label = "View", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class UIBasePdfDisplayActivity : BaseActivity
    {
        public const int PRINT_REQUEST = 1;
        public const int EMAIL_REQUEST = 2;

        private bool backToHome = false;

        private String[] mFileList;
        /// <summary>
        /// The file's URI is appended after "file=", so the viewer page loads that document.
        /// </summary>
        private readonly string pdfViewer = "file:///android_asset/pdfjs/web/viewer.html?file=";

        /// <summary>
        /// Substring used by loadFileList to pick text files.
        /// </summary>
        private const String FTYPE = ".txt";
        private const int DIALOG_LOAD_FILE = 1000;

        Android.Webkit.WebView webView;

        public IFileStorageService FileStorageService => IoC.ServiceFactory.Resolve<IFileStorageService>();

        private Portable.Services.FileService _fileService => Portable.IoC.ServiceFactory.Resolve<Portable.Services.FileService>();

        protected string FileName { get; set; }

        protected string FilePath { get; set; }

        protected Button ApproveButton { get; private set; }

        protected RelativeLayout ButtonLayout { get; private set; }

        protected override int ContentLayout => Resource.Layout.shared_pdf_layout;

        Activity Context => this;

        /// <summary>
        /// Builds a new File for the public Downloads directory on each access.
        /// </summary>
        Java.IO.File mPath => new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path);

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);

            // Any failure during setup, such as missing intent data, is logged and leaves the
            // activity partly set up instead of closing it.
            try
            {
                webView = FindViewById<Android.Webkit.WebView>(Resource.Id.LocalWebView);
                ButtonLayout = FindViewById<RelativeLayout>(Resource.Id.rltApprovePDF);
                ApproveButton = FindViewById<Button>(Resource.Id.btnApprovePDF);


                var settings = webView.Settings;
                // pdf.js needs JavaScript. File access from file URLs lets the asset viewer page
                // read the document at a file URI. Universal access stays off, so file pages
                // cannot load other origins.
                settings.JavaScriptEnabled = true;
                settings.AllowFileAccessFromFileURLs = true;
                settings.AllowUniversalAccessFromFileURLs = false;
                settings.BuiltInZoomControls = true;

                webView.SetWebViewClient(new Employment.Mobile.Base.AndroidUI.Shared.JSWebViewClient());

                ActionBar.SetDisplayHomeAsUpEnabled(true);

                // For a path ending in "/docs/a.pdf", FilePath is the whole path and FileName is
                // "a.pdf".
                FilePath = Intent.Data.Path;
                FileName = Intent.Data.LastPathSegment;
                string displayFileName = Intent.GetStringExtra("file_display_name");

                // Decides whether Home goes back or opens the Home view in OnOptionsItemSelected.
                backToHome = Intent.GetBooleanExtra("backToHome", false);

                if (backToHome)
                {
                    ActionBar.SetDisplayHomeAsUpEnabled(true);
                    ActionBar.SetDisplayShowTitleEnabled(false);
                    ActionBar.SetDisplayUseLogoEnabled(true);
                    ActionBar.SetDisplayShowHomeEnabled(true);
                }

                // Uses the display-name extra when it is present, otherwise the file name from the
                // URI.
                Title = !String.IsNullOrEmpty(displayFileName) ? displayFileName : FileName;

                Uri asPdfSrc = this.GetAbsoluteUriForFile(FilePath);
                // The URI is appended as it stands, with no encoding.
                webView.LoadUrl(string.Format("{0}{1}", pdfViewer, asPdfSrc));

                Serilog.Log.Verbose($"UIBasePdfDisplayActivity.OnCreate: Loading Pdf {asPdfSrc}");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "UIBasePdfDisplayActivity.OnCreate");
            }

        }

        public void SetButtonVisibility(bool showButton)
        {
            // Gone removes the approve bar from the layout instead of only hiding it.
            ButtonLayout.Visibility = showButton ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Paired with the cache clear in OnPause, this forces the viewer to read the document
            // again when the activity returns.
            webView?.LoadUrl("javascript:window.location.reload( true )");

            Serilog.Log.Verbose("UIBasePdfDisplayActivity.OnResume: ReLoading Pdf");
        }

        protected override void OnPause()
        {
            base.OnPause();

            // True also deletes the disk cache, so no copy of the document is kept there while
            // paused.
            webView?.ClearCache(true);

            Serilog.Log.Verbose("UIBasePdfDisplayActivity.OnPause: OnPause Pdf");
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.shared_pdfview_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Returns true without calling base, so the menu is always shown as inflated.
            return true;
        }

        /// <summary>
        /// Called when an option menu item has been selected by the user.
        /// </summary>
        /// <param name="item">The selected item.</param>
        /// <returns>True if this event was handled.</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.itemSend)
            {
                SendEmail();
            }
            else if (item.ItemId == Resource.Id.itemSave)
            {
                SaveFileToDownloadFolder();
            }
            else if (item.ItemId == Resource.Id.itemPrint)
            {
                PrintDoc();
            }
            else if (item.ItemId == Android.Resource.Id.Home)
            {

                // Without the backToHome extra, Home acts as Back. With it, Home opens the Home
                // view.
                if (!backToHome)
                {
                    OnBackPressed();
                }
                else
                {
                    this.StartView(new LinkItem("Home", "Home"));
                }

            }

            // Every item is reported as handled, including ones that matched no branch.
            return true;
        }


        protected virtual void SendEmail()
        {
            var email = new Intent(Intent.ActionSend);
            // The message/rfc822 type limits the chooser to email apps.
            email.SetType("message/rfc822");

            // Recipients, subject and body are copied from this activity's own launch intent.
            // Absent extras are passed on as null.
            email.PutExtra(Intent.ExtraEmail, Intent.GetStringArrayExtra(Intent.ExtraEmail));
            email.PutExtra(Intent.ExtraSubject, Intent.GetStringExtra(Intent.ExtraSubject));
            email.PutExtra(Intent.ExtraText, Intent.GetStringExtra(Intent.ExtraText));
            email.AddFlags(ActivityFlags.GrantReadUriPermission);

            var file = new Java.IO.File(FilePath);

            if (file != null)
            {
                // The authority must match a FileProvider declared in the manifest. GetUriForFile
                // throws if the file is outside that provider's configured paths.
                Uri attachmentFileUri = FileProvider.GetUriForFile(this, this.ApplicationContext.PackageName + ".fileprovider", file);
                email.PutExtra(Intent.ExtraStream, attachmentFileUri);
                this.StartActivityWithChooser(email, "Send email using");
            }
        }

        protected virtual void SaveFileToDownloadFolder()
        {
            // The chosen location comes back in OnActivityResult with
            // ExternalSaveDocumentResultCode.
            this.ExtensionDisplayFileSaveAsDialog(FilePath);
        }

        protected virtual void PrintDoc()
        {
            var printIntent = new Intent(this, typeof(CloudPrintActivity));
            printIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

            // For "report.pdf" the extension is "pdf" and the MIME type is "application/pdf". An
            // unknown extension gives a null type.
            string extension = Path.GetExtension(FileName)?.TrimStart('.');
            string mime = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);

            var file = new Java.IO.File(FilePath);

            if (file != null)
            {
                Uri uri = FileProvider.GetUriForFile(this, this.ApplicationContext.PackageName + ".fileprovider", file);

                printIntent.SetDataAndType(uri, mime);
                printIntent.PutExtra("title", FileName);
                StartActivity(printIntent);
            }
        }

        /// <summary>
        /// Writes the document to the location chosen in the save dialog.
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A cancelled save dialog returns no data, so nothing is written. Other request codes
            // fall through to base.
            if (data != null && requestCode == ActivityExtension.ExternalSaveDocumentResultCode)
            {
                var uri = data.Data;
                // Opens the chosen destination in write mode and disposes the stream after the
                // copy.
                using (var stream = ContentResolver.OpenOutputStream(uri, "w"))
                {
                    // A failed copy is only logged, through a newly created exception, and is not
                    // thrown.
                    if (_fileService.WriteFileToStream(FilePath, stream))
                    {
                        Serilog.Log.Verbose($"UIBasePdfDisplayActivity.OnActivityResult: copied document {FilePath} into a file stream in Downloads on the device");
                    }
                    else
                    {
                        var ex = new System.Exception($"UIBasePdfDisplayActivity.OnActivityResult: failed to copy document {FilePath} into stream");
                        Serilog.Log.Error(ex, ex.Message);
                    }
                }
                
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Fills mFileList with the names in Downloads that contain ".txt" anywhere, so "a.txt.bak"
        /// also matches, or that are directories. The folder is created first if it is missing.
        /// </summary>
        private void loadFileList()
        {

            try
            {
                mPath.Mkdirs();
            }
            catch (Exception e)
            {
                Log.Debug("UIBasePdfDisplayActivity.loadFileList: Exception thrown - " + e.Message);
            }

            if (mPath.Exists())
            {
                var filter = mPath.List().Where(file =>
                {
                    var sel = new Java.IO.File(mPath.Path, file);
                    return (file.Contains(FTYPE) || sel.IsDirectory);
                });

                mFileList = filter.ToArray();
            }
            else
            {
                // An empty list when the folder could not be created.
                mFileList = new string[] { };
            }


        }

    }
}
