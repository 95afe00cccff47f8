/*
 * Xamarin.Forms page that shows an occupation by binding its compiled XAML layout to an occupation
 * view model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OccupationPage
    {
        internal OccupationPage()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Chaining to this() builds the XAML controls before BindingContext is assigned, so their
        /// bindings attach to the given view model.
        /// </summary>
        public OccupationPage(OccupationVM occupation) : this()
        {
            BindingContext = occupation;
        }
    }
}
