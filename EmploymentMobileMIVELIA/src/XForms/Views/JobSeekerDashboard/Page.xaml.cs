using Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    /// <summary>
    /// The dashboard page is where jobseekers see a collection of frequently used activities within the application.
    /// Specifically, features like: recommended jobs of interest; timeline of 'to do' items; recently applied to jobs;
    /// JSE feed; tips and advice bubbles; messages and notices from Services Australia; quick links to various features, and;
    /// a progress indicator pertaining to the current welfare compliance period.
    /// </summary>
    public partial class Page : BaseContentPage
    {
        ///<summary>
        /// Instantiates the dashboard page for job seekers.
        /// </summary>
        public Page()
        {
            // Builds the XAML layout, which also creates the PageVM binding context declared in
            // markup, so the view model exists only after this call and every section binds to it.
            InitializeComponent();
        }
    }
}
