/*
 * Builds the declaration page and passes it to the authenticated Forms base activity, which takes
 * over once its OnCreate runs.
 */
using Android.App;
using Android.Views;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Forms;
using PopupMenu = Android.Widget.PopupMenu;
using Android.Support.V4.View;
using Android.Support.V4.Content;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.MIVELIA.Portable;
using Android.Runtime;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Services;
using Employment.Mobile.Base.Portable.Models.Forms;
using Android.Widget;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.XForms.Views.LightTouchDeclaration;
using Employment.Mobile.MIVELIA.XForms.VMs.LightTouchDeclaration;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    /// <summary>
    /// Light-touch declaration screen for signed-in users; the page type is fully qualified because
    /// several namespaces define Page.
    /// </summary>
    [Activity(Label = "Declaration", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LightTouchDeclarationActivity : XFAuthenticatedBaseActivity
    {
        /// <summary>
        /// Only OnCreate is overridden, so all other lifecycle and menu behaviour comes unchanged
        /// from the base class.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // A new instance is created on each OnCreate and set before the base call, so it is in
            // place when the base sets up the screen.
            Page = new Employment.Mobile.MIVELIA.XForms.Views.LightTouchDeclaration.Page();
            // Kept last; run earlier, the base would see whatever Page held before the assignment.
            base.OnCreate(savedInstanceState);
        }
    }
}
