/*
 * XAML-compiled page whose public constructor loads its markup and binds it to a given education
 * history view model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class EducationHistoryPage : Common.BaseContentPage
    {
        /// <summary>
        /// Builds the page without setting a binding context.
        /// </summary>
        internal EducationHistoryPage()
        {
            InitializeComponent();
        }

        public EducationHistoryPage(EducationHistoryVM educationHistory)
        {
            InitializeComponent();
            BindingContext = educationHistory;
        }

    }
}
