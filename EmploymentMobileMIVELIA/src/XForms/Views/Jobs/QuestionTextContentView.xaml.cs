/*
 * Code-behind whose constructor builds the view from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionTextContentView
    {
        public QuestionTextContentView()
        {
            // Markup-named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
