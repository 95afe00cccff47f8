/*
 * Xamarin.Forms view whose whole layout is defined in paired XAML.
 */
namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort {
    public partial class EvidenceUploadView : Xamarin.Forms.ContentView {
        
        public EvidenceUploadView() {
            // Builds the controls declared in that XAML.
            this.InitializeComponent();
        }
    }
}
