/*
 * Shows work history by loading the page's compiled XAML and binding it to a supplied view model.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkHistoryPage : BaseContentPage
    {
        /// <summary>
        /// Chaining to the parameterless constructor builds the XAML controls before the binding
        /// context is assigned.
        /// </summary>
        public WorkHistoryPage(WorkHistoryVM workHistory) : this()
        {
            BindingContext = workHistory;
        }
        
        /// <summary>
        /// Builds the controls without a binding context.
        /// </summary>
        internal WorkHistoryPage()
        {
            InitializeComponent();
        }
    }
}
