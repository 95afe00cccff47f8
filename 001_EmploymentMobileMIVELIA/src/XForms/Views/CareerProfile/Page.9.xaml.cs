using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    public partial class Page : BaseContentPage
    {
    }
}
