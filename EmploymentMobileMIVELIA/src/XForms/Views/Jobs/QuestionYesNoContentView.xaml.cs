/*
 * Code-behind for a content view whose XAML is compiled at build time; it only loads that markup.
 */
namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionYesNoContentView : ContentView
    {
        public QuestionYesNoContentView()
        {
            // Creates the elements declared in the paired XAML; without this call the view shows
            // nothing.
            InitializeComponent();
        }
    }
}
