/*
 * Xamarin.Forms content view whose layout comes entirely from its XAML partial.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    public partial class QuestionSelectChoiceContentView : ContentView
    {
        public QuestionSelectChoiceContentView()
        {
            // Builds the XAML-declared child controls.
            InitializeComponent();
        }
    }
}
