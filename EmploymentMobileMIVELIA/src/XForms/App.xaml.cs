/*
 * Sets up the Xamarin.Forms application by loading its compiled XAML in the constructor. The
 * start, sleep and resume lifecycle hooks add no behaviour of their own.
 */
using Employment.Mobile.Base.Portable;
using Microsoft.AppCenter.Crashes;
using Serilog.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
