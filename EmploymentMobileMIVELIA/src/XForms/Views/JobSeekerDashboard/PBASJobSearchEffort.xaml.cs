using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard
{
    /// <summary>
    /// The points-based (PBAS) effort panel: reported, banked and re-engagement points with their
    /// bars. The parent sets a PBASJobSearchEffortVM as BindingContext.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PBASJobSearchEffort : ContentView
    {
        public PBASJobSearchEffortVM VM => BindingContext as PBASJobSearchEffortVM;

        public PBASJobSearchEffort()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (VM != null)
            {
                // The view model fills these bars when it is given the effort.
                VM.PointsEffortProgressBar = pointsEffortProgressBar;
                VM.BankedPointsProgressBar = bankedPointsProgressBar;
                VM.ReEngagementPointsProgressBar = reEngagementPointsProgressBar;
            }
        }
    }
}
