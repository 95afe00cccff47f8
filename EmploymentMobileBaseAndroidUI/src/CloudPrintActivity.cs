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
    /// <summary>
    /// Landscape activity that only sets up the action bar's up arrow and treats Home as Back. Its
    /// content and behaviour otherwise come from BaseActivity.
    /// </summary>
    [Activity(Label = "Google Cloud Print", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class CloudPrintActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Shows the up arrow, so Home taps reach OnOptionsItemSelected below.
            ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
            }
            // Returns true for every item, so other menu items are reported as handled without any
            // action being taken.
            return true;
        }
    }
}
