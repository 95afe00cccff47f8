/*
 * Code-behind for a reusable content view whose layout is compiled from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Employment.Mobile.MIVELIA.XForms.VMs.Internships;
using Employment.Mobile.MIVELIA.XForms.VMs;

namespace Employment.Mobile.MIVELIA.XForms.Views.Internships
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InternshipItemView : ContentView
    {
        public InternshipItemView()
        {
            // Without this call the XAML-declared controls are never built.
            InitializeComponent();
        }
    }
}
