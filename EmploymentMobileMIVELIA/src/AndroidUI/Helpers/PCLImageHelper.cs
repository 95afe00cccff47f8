using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Employment.Mobile.MIVELIA.AndroidUI.Helpers
{
    public static class PCLImageHelper
    {
        // loads an image from embedded resource. Can also scale to DP.
        public static Bitmap LoadImageFromEmbeddedResource(string resource, bool scaleToDp = false, BitmapFactory.Options options = null)
        {
            Bitmap result = null;
            Assembly assembly = (typeof(ActivityService)).GetTypeInfo().Assembly;

            byte[] imageData = null;

            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                if (stream != null)
                {
                    long size = stream.Length;
                    imageData = new byte[size];
                    stream.Read(imageData, 0, (int)size);
                }
                else
                {
                    Serilog.Log.Debug("UIExtension.LoadImageFromResource - Failed to find Resource: " + resource + " in the manifest");
                }
            }

            if (imageData != null)
            {
                if (scaleToDp)
                {
                    result = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
                    DisplayMetrics dm = Resources.System.DisplayMetrics;
                    // scale to dp
                    result = Bitmap.CreateScaledBitmap(result, (int)(result.Width * dm.Density), (int)(result.Height * dm.Density), true);
                }
                else
                {
                    result = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
                }
            }

            return result;
        }

        /// <summary>
        /// Scales to dp.
        /// </summary>
        /// <returns>The scaled bitmap.</returns>
        /// <param name="widthInDp">Width in dp</param>
        /// <param name="heightInDp">Height in dp</param>
        /// <param name="bitmap">Bitmap to scale</param>
        /// <remarks>If widthInDp or heightInDp are specified, those values will be used for setting the width and height in dp respectively.</remarks>
        public static Bitmap ScaleToDp(Bitmap bitmap, float widthInDp = 1, float heightInDp = 1)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;

            float widthScaleFactor = CalculateRatio(width, Math.Round(widthInDp).AlmostEquals(1) ? 1 : DpToPixels(widthInDp));
            float heightScaleFactor = CalculateRatio(height, Math.Round(heightInDp).AlmostEquals(1) ? 1 : DpToPixels(heightInDp));

            // create a matrix for the manipulation
            Matrix matrix = new Matrix();

            // resize the bitmap
            matrix.PostScale(widthScaleFactor, heightScaleFactor);

            // recreate the new Bitmap and set it back.
            return Bitmap.CreateBitmap(bitmap, 0, 0, width, height, matrix, true);
        }

        /// <summary>
        /// Calculates the ratio for scaling an Image view to a specified width or height.
        /// </summary>
        /// <remarks>
        /// 'a' is the current size and 'b' the wanted size: the ratio is b / a, so a 'b' larger than 'a'
        /// enlarges and a smaller one shrinks. If the size passed in 'a' should be left in its current
        /// size, then 'b' should either be 1, or the same size as 'a'.
        /// </remarks>
        /// <returns>Ratio</returns>
        /// <param name="a">A.</param>
        /// <param name="b">B.</param>
        public static float CalculateRatio(float a, float b)
        {
            if (Math.Round(a).AlmostEquals(Math.Round(b))) { return 1; }
            if (Math.Round(b).AlmostEquals(1)) { return 1; }
            return b / a;
        }

        // converts dp to pixels
        public static float DpToPixels(float dp)
        {
            DisplayMetrics dm = Resources.System.DisplayMetrics;
            return (float)Math.Round(dp * ((int)dm.DensityDpi / 160f));
        }

        // converts pixels to dp
        public static float PixelsToDp(float pixels)
        {
            DisplayMetrics dm = Resources.System.DisplayMetrics;
            return (float)Math.Round(pixels / ((int)dm.DensityDpi / 160f));
        }
    }
}
