/*
 * XAML page compiled at build time, whose constructor only builds its markup-defined layout.
 */
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.DiversificationSurvey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : Common.BaseContentPage
    {
        public Page()
        {
            // Loads the compiled XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
