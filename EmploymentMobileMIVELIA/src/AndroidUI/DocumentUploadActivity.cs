/*
 * Lets a signed-in user take or pick photos, checks each one, and sends them through the upload
 * controller. OnCreate wires the buttons, image service and controller, and passes the intent's
 * MessageId to InitializeView; OnStart then loads data once. The controller drives the screen back
 * through the IDocumentUploadView members: Message, DocumentUploadList, UpdateStatus and
 * GetFileBytes. OnActivityResult validates each image returned by the camera or picker before
 * AddPhoto adds it to both the controller and the adapter. Row buttons call DeletePhoto and
 * ReSendPhoto by position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Shared;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(
        Label = "Document Upload",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DocumentUploadActivity : AuthenticatedBaseActivity, IDocumentUploadView
    {
        /// <summary>
        /// Set only after InitializeData completes, so later OnStart calls, such as returning from
        /// the camera, do not reload the list.
        /// </summary>
        private bool isDataLoaded = false;
        private DocumentUploadController controller;
        private ImageService imageService;

        private TextView lblMessage;
        private ListView lvList;

        private DocumentUploadListAdapter adapter;

        protected override int ContentLayout => Resource.Layout.DocumentUploadActivity;
        private string cameraPhotoFolder;

        /// <summary>
        /// True while a send is in flight; SendPhotos checks it so repeated taps on Send start only
        /// one upload at a time.
        /// </summary>
        private bool sending = false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            this.lvList = this.FindViewById<ListView>(Resource.Id.list);
            this.lblMessage = this.FindViewById<TextView>(Resource.Id.lblMessage);

            var btnTakePhoto = this.FindViewById<Button>(Resource.Id.btnTakePhoto);
            btnTakePhoto.Click += TakePhoto;

            var btnChoosePhoto = this.FindViewById<Button>(Resource.Id.btnChoosePhoto);
            btnChoosePhoto.Click += ChoosePhoto;

            // Camera photos are written under this folder, and TakePhoto names each file from a
            // new Guid so shots never overwrite each other.
            this.cameraPhotoFolder = ImageService.CreateDirectoryForPictures("JobSeekerJobSearch");
            this.imageService = new ImageService(this);

            this.controller = new DocumentUploadController(this);

            var messageId = this.Intent.GetStringExtra("MessageId");
            // InitializeView runs synchronously here, before OnStart's asynchronous data load.
            this.controller.InitializeView(messageId);
        }

        protected override async void OnStart()
        {
            base.OnStart();

            // OnStart runs each time the activity becomes visible, so the flag limits loading to
            // the first authenticated start. An unauthenticated start loads nothing and leaves the
            // flag false, so the next start tries again.
            if (AuthenticationController.IsAuthenticated && !this.isDataLoaded)
            {
                await this.controller.InitializeData();

                this.isDataLoaded = true;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.document_upload, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            switch (id)
            {
                case Android.Resource.Id.Home:
                    this.OnBackPressed();
                    break;

                case Resource.Id.DocumentUploadActivity_Send:
                    this.SendPhotos();
                    break;

                default:
                    break;
            }

            // Both handled items still fall through to the base handler, which receives every
            // selection.
            return base.OnOptionsItemSelected(item);
        }

        private void TakePhoto(object sender, EventArgs eventArgs)
        {
            var filePath = Path.Combine(this.cameraPhotoFolder, string.Format("Jobseeker_{0}.jpg", Guid.NewGuid()));
            this.imageService.TakePhoto(filePath);
        }

        private void ChoosePhoto(object sender, EventArgs eventArgs)
        {
            this.imageService.ChoosePhoto();
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                var uri = this.imageService.GetImageFromActivityResult(requestCode, resultCode, data);

                if (uri != null)
                {
                    long fileSize = FileUtilities.GetFileSize(uri, this);

                    // 10485760 bytes is 10 × 1024 × 1024, the 10.0 MB named in the message; a file
                    // of exactly that size is accepted.
                    if (fileSize > 10485760)
                    {
                        await this._messageService.DisplayAlertMessageDialogForResult("File size exceeded", "The image is larger than 10.0 MB. Please select another file.", string.Empty, "OK", false);
                        return;
                    }

                    string fileType;

                    // Camera results are looked up by the URI's string, picker results by the URI
                    // itself.
                    if (requestCode == ImageService.TakePhotoRequestCode)
                    {
                        fileType = this.imageService.GetFileType(uri.ToString());
                    }
                    else
                    {
                        fileType = this.imageService.GetFileType(uri);
                    }

                    // Keeps the part after the first slash and lowercases it, so "image/JPEG"
                    // becomes "jpeg". With no slash, IndexOf gives -1 and the whole value is kept.
                    // "image/" becomes empty and is rejected below.
                    fileType = fileType.Substring(fileType.IndexOf("/", StringComparison.OrdinalIgnoreCase) + 1).ToLower();

                    if (string.IsNullOrWhiteSpace(fileType))
                    {
                        this._messageService.DisplayAlertMessageDialog("Error", "You can only upload image file.", false);
                        return;
                    }

                    // Only these three lowercase subtypes are accepted; anything else, such as
                    // "gif", shows the same error as an empty type.
                    var allowedFileTypes = new[] { "jpg", "png", "jpeg" }.ToList();

                    if (allowedFileTypes.Contains(fileType))
                    {
                        this.AddPhoto(uri, fileType);
                    }
                    else
                    {
                        this._messageService.DisplayAlertMessageDialog("Error", "You can only upload image file.", false);
                    }
                }
            }
        }

        private async void SendPhotos()
        {
            if (!this.sending)
            {
                // The finally resets the flag even if tracking or the send throws, so Send is
                // never left blocked.
                try
                {
                    this.sending = true;

                    this._trackService.TrackEvent("Send Document");

                    await this.controller.SendPhotos();
                }
                finally
                {
                    this.sending = false;
                }
            }
        }

        private void AddPhoto(Android.Net.Uri uri, string fileType)
        {
            var photo = this.controller.AddPhoto(uri.ToString(), fileType);

            // Relies on DocumentUploadList having been set by the controller first, since that is
            // where the adapter is created; the selection then scrolls to the new last row.
            this.adapter.Add(photo);
            this.lvList.SetSelection(this.lvList.Count - 1);
        }

        private void DeletePhoto(int position)
        {
            // The controller removes the entry at the position and returns it, and the adapter
            // removes that same object from the rows it shows.
            var photo = this.controller.DeletePhoto(position);
            this.adapter.Remove(photo);
        }

        private async void ReSendPhoto(int position)
        {
            this._trackService.TrackEvent("Resend Document");

            await this.controller.ReSendPhoto(position);

            // Redraws every row after the resend completes, so the row's new status is shown.
            this.adapter.NotifyDataSetChanged();
        }

        public string Message
        {
            set
            {
                this.lblMessage.Text = value;
            }
        }

        public List<DocumentUpload> DocumentUploadList
        {
            set
            {
                // Each assignment replaces the adapter and wires DeletePhoto and ReSendPhoto as
                // the per-row callbacks.
                this.adapter = new DocumentUploadListAdapter(this, value, this.DeletePhoto, this.ReSendPhoto);
                this.lvList.Adapter = this.adapter;
            }
        }

        public void UpdateStatus(int position)
        {
            // Redraws rows from the items' current state, then scrolls to the row whose status
            // changed.
            this.adapter.NotifyDataSetChanged();

            this.lvList.SetSelection(position);
        }

        public async Task<byte[]> GetFileBytes(string filePath)
        {
            byte[] imageBytes = null;

            // Compression runs on a pool thread to keep the UI thread free; the closure writes the
            // bytes into the local that is returned after the await.
            await Task.Run(() =>
            {
                imageBytes = this.imageService.GetCompressedImage(filePath);
            });

            return imageBytes;
        }
    }
}
