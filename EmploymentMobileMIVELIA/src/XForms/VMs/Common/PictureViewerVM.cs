/*
 * Shows an image in a popup and sizes it to the page. The page width, reduced by a fraction taken
 * from a constant, becomes ImageWidth. For local images, ImageChanged asks the image helper for
 * the height that keeps the aspect ratio. The back button pops the popup through a message handler
 * that removes itself, and a background click sends a close message.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Rg.Plugins.Popup.Services;
using Serilog;
using System;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class PictureViewerVM : BaseViewModel
    {
        /// <summary>
        /// -1 marks a size not yet known; ImageChanged does nothing until the width is positive.
        /// </summary>
        private double _imageWidth = -1;
        private double _imageHeight = -1;
        private object _imageSource;
        public object ImageSource
        {
            get => _imageSource;
            set
            {
                if (SetProperty(ref _imageSource, value))
                {
                    ImageChanged();
                }
            }
        }
        public double ImageWidth
        {
            get => _imageWidth;
            set => SetProperty(ref _imageWidth, value);
        }
        public double ImageHeight
        {
            get => _imageHeight;
            set => SetProperty(ref _imageHeight, value);
        }

        public PictureViewerVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                ImageSource = Utilities.RandomResourceImage();
            }
            // Subscribed in the constructor under the "GenericStringSource" key. The handler
            // unsubscribes itself after one run, so only the first back press after creation is
            // handled here.
            MessagingCenter.Subscribe<string>("GenericStringSource", "BackButtonPress", async (sender) =>
            {
                Log.Verbose("PictureViewerPage.PictureViewerPage: BackButtonPress event.");

                // Pop failures, such as an empty popup stack, are only logged, so the handler
                // still reaches its Unsubscribe.
                try
                {
                    await PopupNavigation.Instance.PopAsync();
                }
                catch(Exception ex)
                {
                    Log.Verbose($"PictureViewerVM.PictureViewerVM: Ignoring exception from poping Rg.Plugins.Popup modal {ex.Message}");
                }

                MessagingCenter.Unsubscribe<string>("GenericStringSource",
                    "BackButtonPress");
            });
        }

        public override void OnPageSizeAllocated(double width, double height)
        {
            if (width > 0)
            {
                // The width is reduced by width divided by the constant: if the constant were 4, a
                // 400-wide page would give 300. A zero or negative width keeps the previous
                // ImageWidth, but the height is still recomputed.
                ImageWidth = width - (width / MIVELIAConstants.ScreenWidthMultiplierForPartialWidthImages);
            }

            ImageChanged();
        }

        private void ImageChanged()
        {
            // Only raw bytes and local file paths are measured. A string starting with "http" in
            // any letter case, or any other source type, leaves ImageHeight unchanged.
            if(ImageSource != null && ImageWidth > 0)
            {
                if(ImageSource is byte[] imageData)
                {
                    ImageHeight = ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(imageData, ImageWidth);
                    return;
                }

                if(ImageSource is string imageFilePath && !imageFilePath.ToLowerInvariant().StartsWith("http", StringComparison.Ordinal))
                {
                    ImageHeight = ServiceFactory.Resolve<IImageHelper>().GetImageHeightRatioMaintainingAspectRatio(imageFilePath, ImageWidth);
                }
            }
        }

        public void OnBackgroundClicked()
        {
            // Sent with this VM as sender; closing the popup is up to the listener.
            MessagingCenter.Send(this, "PictureViewerModal.Closed");
        }
    }
}
