using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlFilePath("XForms/Views/JobSearchEffort/Page.xaml")]
    public partial class Page : Employment.Mobile.MIVELIA.XForms.Views.Common.BaseContentPage
    {

        /// <summary>
        /// Loads the tree from Page.xaml at runtime, then takes thisPage from the element named
        /// "thisPage" in that XAML. FindByName gives null when no element has that name.
        /// </summary>
        private void __InitComponentRuntime ()
        {
             Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort.Page));
             thisPage = this.FindByName<Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort.PageVM>("thisPage");
        }
    }
}
