/*
 * Shows a XAML page bound to a licence view model that the caller supplies.
 */
using Employment.Mobile.MIVELIA.XForms.Converters;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LicencePage : BaseContentPage
    {
        internal LicencePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML components are built before the
        /// binding context is assigned.
        /// </summary>
        public LicencePage(LicenceVM licence)
            : this()
        {
            BindingContext = licence;
        }
    }
}
