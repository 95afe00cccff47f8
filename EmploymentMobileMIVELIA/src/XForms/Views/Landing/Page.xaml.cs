/*
 * Code-behind for a XAML-compiled page that, whenever its binding context becomes a LandingVM,
 * hands that view model a reference to the page's news-article carousel control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.VMs.Landing;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

namespace Employment.Mobile.MIVELIA.XForms.Views.Landing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : BaseContentPage
    {
        public LandingVM VM => BindingContext as LandingVM;
        public Page ()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // VM is null when the context is unset or not a LandingVM; the hand-off is then
            // skipped.
            if (VM != null)
            {
                VM.CarouselViewNewsArticles = this.cvwNewsArticle;
            }
        }
    }
}
