/*
 * Hosts the advanced job search page as a pop-up modal screen and prefills it from incoming JSON.
 * LoadMenuData turns the data into a job search model. It copies that model's keywords and
 * location into the page's view model and leaves other search fields as they were.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Jobs;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Forms;
using PopupMenu = Android.Widget.PopupMenu;
using Android.Support.V4.View;
using Android.Support.V4.Content;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable.Helpers;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Advanced search", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class JobsAdvancedSearchActivity : XFBaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set ahead of the base OnCreate call, in the same order as the page assignment below.
            HasPopUpModal = true;
            Page = new Employment.Mobile.MIVELIA.XForms.Views.Jobs.JobSearchAdvancedPage();
            base.OnCreate(savedInstanceState);
        }
        public override void LoadMenuData(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                // Non-JSON text is ignored, so the form keeps whatever values it already has.
                if (Base.Portable.Helpers.Utilities.IsJson(data))
                {
                    var model = Newtonsoft.Json.JsonConvert.DeserializeObject<MIVELIA.Portable.Models.Job.JobSearchModel>(data);
                    if (model != null)
                    {
                        var VM = (Page as JobSearchAdvancedPage)?.VM;
                        // Only these two fields carry over; for example, JSON holding a keyword
                        // and a location fills just the title-or-keywords box and the selected
                        // location.
                        VM.JobTitleOrKeywords = model.Keywords;
                        VM.SelectedLocation = model.Location;

                    }
                }
            }
        }
    }
}
