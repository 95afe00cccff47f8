/*
 * Measures images and recompresses them. Both height overloads decode only the bounds of an
 * embedded resource or a byte array. A shared helper then turns the reported width and height into
 * the height that keeps the aspect ratio at a given width. CompressImage decodes a full bitmap and
 * re-encodes it as JPEG.
 */
using Android.Graphics;
using Android.Runtime;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using System.Linq;

namespace Employment.Mobile.MIVELIA.AndroidUI.Services.Implementation
{
    public class ImageHelper : IImageHelper
    {
        public double GetImageHeightRatioMaintainingAspectRatio(string imageLocation, double width)
        {
            // With InJustDecodeBounds, the decoder fills OutWidth and OutHeight and normally
            // returns no bitmap. The options object, not the return value, carries the size.
            BitmapFactory.Options imageOptions = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            // A null result is expected here, because the decoded bounds are read afterwards from
            // imageOptions.
            var image = PCLImageHelper.LoadImageFromEmbeddedResource(imageLocation, false, imageOptions);
            if (image != null)
            {
                image.Dispose();
            }

            return CalculateHeightAspectRatio(imageOptions, width);
        }

        public double GetImageHeightRatioMaintainingAspectRatio(byte[] imageBytes, double width)
        {
            BitmapFactory.Options imageOptions = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            var image = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length, imageOptions);
            if (image != null)
            {
                image.Dispose();
            }

            return CalculateHeightAspectRatio(imageOptions, width);
        }

        private double CalculateHeightAspectRatio(BitmapFactory.Options imageOptions, double width)
        {
            if (imageOptions == null)
            {
                return 0;
            }

            // For example, a 400×200 image has an aspect ratio of 2, so a width of 300 gives a
            // height of 150.
            var aspectRatio = (double)imageOptions.OutWidth / imageOptions.OutHeight;
            return width / aspectRatio;
        }

        public byte[] CompressImage(byte[] imageBytes, float quality)
        {
            Bitmap bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                // Quality is taken as a fraction and converted to Android's percentage scale, so
                // 0.75 becomes 75, and the cast drops any remainder.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, (int)(quality * 100), stream);
                return stream.ToArray();
            }
        }
    }
}
