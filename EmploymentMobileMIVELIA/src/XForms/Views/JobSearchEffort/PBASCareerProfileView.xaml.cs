/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in its paired XAML file.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Employment.Mobile.MIVELIA.XForms.Behaviors;
using SkiaSharp.Views.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class PBASCareerProfileView : ContentView
    {
        public PBASCareerProfileView()
        {
            // This call loads the XAML and creates its named elements; without it the view would
            // be empty.
            InitializeComponent();
        }
    }
}
