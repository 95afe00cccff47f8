/*
 * Xamarin.Forms page whose public constructor chains to the XAML-loading one, then binds the given
 * LocationVM, which VM reads back.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    public partial class LocationPage : BaseContentPage
    {
        internal LocationPage()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Yields null when the binding context is unset or is not a LocationVM.
        /// </summary>
        public LocationVM VM => BindingContext as LocationVM;

        public LocationPage(LocationVM location) : this()
        {
            this.BindingContext = location;
        }
    }
}
