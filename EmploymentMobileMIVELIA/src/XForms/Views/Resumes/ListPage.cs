/*
 * Page code-behind whose only logic is loading its layout from the partial class's XAML.
 */
using Employment.Mobile.MIVELIA.XForms.VMs.Resumes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Resumes 
{
    public partial class ListPage : Common.BaseContentPage {
        public ListPage () {
            // Builds the XAML-declared controls; the page stays empty without this call.
            InitializeComponent ();
        }
    }
}
