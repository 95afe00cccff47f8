/*
 * A XAML page whose constructor loads its markup and which exposes its binding context typed as an
 * AppointmentListVM.
 */
namespace Employment.Mobile.MIVELIA.XForms.Views.MyProfile
{
    using Employment.Mobile.MIVELIA.XForms.Views.Common;
    using Employment.Mobile.MIVELIA.XForms.VMs.MyProfile;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class AppointmentList : BaseContentPage
    {
        /// <summary>
        /// Yields null, not an exception, while BindingContext is unset or holds another type.
        /// </summary>
        public AppointmentListVM VM =>
            BindingContext as AppointmentListVM;

        public AppointmentList()
        {
            InitializeComponent();
        }
    }
}
