using Employment.Mobile.MIVELIA.XForms.Services.Navigation;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    /// <summary>
    /// This page allows users to perform a job search by keyword.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobSearchAdvancedPage : BaseContentPage
    {
        #region Constructors
        /// <summary>
        /// Loads the XAML-defined layout, compiled at build time via XamlCompilation; named
        /// elements are only usable after this call.
        /// </summary>
        public JobSearchAdvancedPage()
        {
            // Must run before any code touches controls declared in the XAML.
            InitializeComponent();
        }
        #endregion
    }
}
