/*
 * Shows the website redirect Forms page and gives its view model the "LinkData" intent extra after
 * the page is hosted.
 */
using Android.App;
using Android.OS;
using Employment.Mobile.MIVELIA.XForms.Views.Settings;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "WebsiteRedirect")]
    public class WebsiteRedirectActivity : XFBaseActivity, IBaseView
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Created before base.OnCreate, which needs a page. The extra is injected on the next
            // line, after the base has run.
            Page = new XForms.Views.WebsiteRedirect.Page();
            base.OnCreate(savedInstanceState);
            (Page as XForms.Views.WebsiteRedirect.Page).VM.InjectModel(Intent.GetStringExtra("LinkData"));
        }
    }
}
