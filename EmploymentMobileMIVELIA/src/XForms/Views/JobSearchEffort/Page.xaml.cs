/*
 * Code-behind for a compiled XAML page that exposes its binding context as a typed view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : Employment.Mobile.MIVELIA.XForms.Views.Common.BaseContentPage
    {
	    /// <summary>
	    /// Returns null while the binding context is unset or holds any other type.
	    /// </summary>
	    public VMs.JobSearchEffort.PageVM VM => BindingContext as VMs.JobSearchEffort.PageVM;
        public Page ()
        {
            InitializeComponent ();
        }
    }
}
