/*
 * Static helpers used by the list, text and colour code in the Android views. They keep no state
 * beyond the public MaterialDesign flag, which UsingMaterialDesign may set to false.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using Java.IO;
using Serilog;
using System;
using System.Reflection;

namespace Employment.Mobile.Base.AndroidUI
{
    public static class Extension
    {
        public static bool MaterialDesign = false;

        /// <summary>
        /// Reads a public property named Instance by reflection; returns null when the runtime type
        /// has no such property or its value is not a T.
        /// </summary>
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            var propInfo = obj.GetType().GetProperty("Instance");
            return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
        }

        public static void SetMaxLength(this TextView textView, int maxLength)
        {
            var lengthFilter = new InputFilterLengthFilter(maxLength);
            IInputFilter[] filterArray = { lengthFilter };

            // SetFilters replaces any filters already on the view, so only this length limit
            // remains.
            textView.SetFilters(filterArray);
        }

        public static void SetBackgroundAlternative(this View view, int position)
        {
            // Even positions get grey and odd ones white; a negative odd position gives a
            // remainder of -1 and so also gets white.
            if (position % 2 == 0)
            {
                view.SetBackgroundResource(Resource.Drawable.list_item_grey);
            }
            else
            {
                view.SetBackgroundResource(Resource.Drawable.list_item_white);
            }
        }

        public static Android.Net.Uri GetImageUri(this Activity context, string imageName)
        {
            // Builds a resource URI from the app's package name and a drawable name; no check is
            // made that the drawable exists.
            return Android.Net.Uri.Parse("android.resource://" + context.PackageName + "/drawable/" + imageName);
        }

        /// <summary>
        /// Returns true only if MaterialDesign was set to true elsewhere and the device runs
        /// Lollipop or later; on older devices the flag is set to false.
        /// </summary>
        public static bool UsingMaterialDesign()
        {
            //check app is utilizing Material Design or only Google Play Services
            if (MaterialDesign)
            {
                //check API version for Material Design requirement
                MaterialDesign = Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop;
            }

            return MaterialDesign;
        }

        public static string GetHexFromColor(Color color)
        {
            // Alpha is dropped: opaque red (255, 0, 0) gives "#FF0000".
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
