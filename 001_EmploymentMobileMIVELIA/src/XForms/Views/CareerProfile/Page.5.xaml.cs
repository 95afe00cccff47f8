using App = Employment.Mobile.MIVELIA.XForms.XFormsApp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.Portable.ViewModels;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile {
    public partial class Page : BaseContentPage {
    }
}
