/*
 * Code-behind for a XAML page derived from BaseContentPage, whose markup is compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.VMs.ToDo;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

namespace Employment.Mobile.MIVELIA.XForms.Views.ToDo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : BaseContentPage
    {
        public Page()
        {
            // Builds the page's controls from the XAML; named elements stay null until this runs.
            InitializeComponent();
        }

    }
}
