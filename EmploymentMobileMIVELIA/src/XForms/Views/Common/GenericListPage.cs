/*
 * Page whose VM property exposes its binding context as a GenericListVM; warning 1591 is
 * suppressed up to the matching restore.
 */
#pragma warning disable 1591

namespace Employment.Mobile.MIVELIA.XForms.Views.Common {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class GenericListPage : BaseContentPage {
        /// <summary>
        /// Returns null when BindingContext is unset or holds another type.
        /// </summary>
        public Employment.Mobile.MIVELIA.XForms.VMs.Common.GenericListVM VM { get {
                return  BindingContext as Employment.Mobile.MIVELIA.XForms.VMs.Common.GenericListVM;
            } }
        
        public GenericListPage() {
            InitializeComponent();
        }
    }
}
#pragma warning restore 1591
