/*
 * Holds the widgets of one upload row and exposes them as set-only IDocumentUploadItemView
 * properties, so DocumentUpload.BindView can push its photo path, status icon, message and button
 * visibility without Android types. The adapter creates one holder per inflated row view and sets
 * ItemPosition on every bind. Delete and try-again taps report that position through the
 * DeleteClicked and TryAgainClicked callbacks. A thumbnail tap opens the stored path full screen.
 */
using System;
using Android.Views;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.AndroidUI.Shared;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class DocumentUploadItemViewHolder : Java.Lang.Object, IDocumentUploadItemView
    {
        private readonly Android.Widget.ImageView imagePhoto;
        private readonly Android.Widget.ImageView imageStatus;
        private readonly Android.Widget.TextView lblStatusMessage;
        private readonly Android.Widget.Button btnTryAgain;
        private readonly Android.Widget.ImageButton ibDeleteButton;

        private View view;
        private ImageService imageService;

        /// <summary>
        /// Last path set through FilePath; read when the thumbnail is tapped.
        /// </summary>
        private string filePath;

        public Action<int> DeleteClicked { get; set; }

        public Action<int> TryAgainClicked { get; set; }

        /// <summary>
        /// Set by the adapter on each bind, so a recycled row reports its current position rather
        /// than the one it was created for.
        /// </summary>
        public int ItemPosition { get; set; }

        public string FilePath
        {
            set
            {
                // Null or empty paths clear the thumbnail and the path opened full screen.
                this.filePath = value;
                // Clearing first matters for recycled rows: a row whose new path yields no
                // thumbnail would otherwise keep showing the previous photo.
                imagePhoto.SetImageBitmap(null);

                if (!string.IsNullOrEmpty(value))
                {
                    Android.Graphics.Bitmap thumbnail = imageService.GetThumbnail(value);

                    if (thumbnail != null)
                    {
                        imagePhoto.SetImageBitmap(thumbnail);
                        thumbnail = null;
                    }

                    GC.Collect();
                }
            }
        }

        public DocumentUploadStatus Status
        {
            set
            {
                // 0 means no icon; any status other than Sent, Failed or Sending leaves it at 0
                // and hides the icon below.
                var resourceId = 0;

                if (value == DocumentUploadStatus.Sent)
                {
                    resourceId = Resource.Drawable.ic_tick_circle;
                }
                else if (value == DocumentUploadStatus.Failed)
                {
                    resourceId = Resource.Drawable.ic_error_circle;
                }
                else if (value == DocumentUploadStatus.Sending)
                {
                    resourceId = Resource.Drawable.ic_more_circle;
                }

                if (resourceId > 0)
                {
                    this.imageStatus.Visibility = ViewStates.Visible;
                    this.imageStatus.SetImageResource(resourceId);
                }
                else
                {
                    // Invisible rather than Gone keeps the icon's space, so the row layout does
                    // not shift when a status appears.
                    this.imageStatus.Visibility = ViewStates.Invisible;
                }
            }
        }

        public string StatusMessage
        {
            set
            {
                this.lblStatusMessage.Text = value;
            }
        }

        public bool TryAgainVisible
        {
            set
            {
                // Gone removes the button from the layout entirely, unlike the delete button
                // below, which only turns Invisible and keeps its space.
                this.btnTryAgain.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public bool DeleteButtonVisible
        {
            set
            {
                this.ibDeleteButton.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        /// <summary>
        /// The constructor is private, so holders are only made through this factory.
        /// </summary>
        public static DocumentUploadItemViewHolder Create(View view)
        {
            return new DocumentUploadItemViewHolder(view);
        }

        private DocumentUploadItemViewHolder(View view)
        {
            this.view = view;
            // ImageService takes an Activity, so the row's context is cast to one here.
            this.imageService = new ImageService(view.Context as Android.App.Activity);
            this.imagePhoto = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageView);

            this.imageStatus = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageStatus);
            this.lblStatusMessage = view.FindViewById<Android.Widget.TextView>(Resource.Id.lblStatusMessage);
            this.btnTryAgain = view.FindViewById<Android.Widget.Button>(Resource.Id.btnTryAgain);

            // Tapping the thumbnail opens the path last set for this row, if any.
            this.imagePhoto.Click += this.btnImage_Click;
            this.btnTryAgain.Click += this.btnTryAgain_Click;

            this.ibDeleteButton = view.FindViewById<Android.Widget.ImageButton>(Resource.Id.ibDeleteButton);
            this.ibDeleteButton.Click += this.ibDeleteButton_Click;
        }

        private void btnImage_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.filePath))
            {
                this.imageService.ViewImageInFullScreen(this.filePath);
            }
        }

        private void btnTryAgain_Click(object sender, EventArgs e)
        {
            // A null callback makes the tap do nothing; the adapter assigns both callbacks when it
            // creates the holder.
            if (this.TryAgainClicked != null)
            {
                this.TryAgainClicked(this.ItemPosition);
            }
        }

        private void ibDeleteButton_Click(object sender, EventArgs e)
        {
            if (this.DeleteClicked != null)
            {
                this.DeleteClicked(this.ItemPosition);
            }
        }
    }
}
