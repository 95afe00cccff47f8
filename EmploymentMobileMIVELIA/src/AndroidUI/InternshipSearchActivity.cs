/*
 * Shows the InternshipSearch form by handing a new instance to the authenticated Forms base
 * activity during OnCreate.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Internships;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.IoC;


namespace Employment.Mobile.MIVELIA.AndroidUI
{
    /// <summary>
    /// Internship search screen for signed-in users; results open in a separate list.
    /// </summary>
    [Activity(Label = "Internship Search", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class InternshipSearchActivity : XFAuthenticatedBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // A fresh form is built on each OnCreate and set before the base call, so the base
            // sees it when it runs.
            Page = new InternshipSearch();
            base.OnCreate(savedInstanceState);
        }
    }
}
