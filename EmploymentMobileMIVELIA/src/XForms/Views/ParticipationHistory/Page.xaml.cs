/*
 * Code-behind for a page whose XAML is compiled at build time; it inherits the shared base page
 * and adds nothing beyond loading its markup.
 */
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.ParticipationHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : BaseContentPage
    {
        public Page()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until this
            // call returns.
            this.InitializeComponent();
        }
    }
}
