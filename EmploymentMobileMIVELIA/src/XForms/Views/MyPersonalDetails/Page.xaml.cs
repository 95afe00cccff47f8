/*
 * Code-behind for a XAML-defined page that exposes its binding context as a typed view model.
 */
namespace Employment.Mobile.MIVELIA.XForms.Views.MyPersonalDetails
{
    using Employment.Mobile.MIVELIA.XForms.Views.Common;
    using Employment.Mobile.MIVELIA.XForms.VMs.MyPersonalDetails;

    public partial class Page : BaseContentPage
    {
        /// <summary>
        /// Null when BindingContext is unset or isn't a PageVM, because of the as cast.
        /// </summary>
        public PageVM VM => BindingContext as PageVM;
        
        public Page() => InitializeComponent();
    }
}
