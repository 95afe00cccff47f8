/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML.
 */
namespace Employment.Mobile.MIVELIA.XForms.Views.ParticipationHistory {
    
    
    public partial class ParticipationHistoryItemView : global::Xamarin.Forms.ContentView {
        public ParticipationHistoryItemView() {
            // Builds the XAML-declared children; without it the view renders empty.
            this.InitializeComponent();
        }
    }
}
