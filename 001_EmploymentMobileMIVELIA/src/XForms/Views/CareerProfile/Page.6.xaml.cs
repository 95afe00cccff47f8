using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Enums;
using Employment.Mobile.MIVELIA.Portable.Messaging;
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.Portable.Models.Messaging;
using Employment.Mobile.MIVELIA.Portable.Models.ResponseModels;
using Employment.Mobile.MIVELIA.Portable.Models.StateModels;
using Employment.Mobile.MIVELIA.XForms.Extensions;
using Employment.Mobile.MIVELIA.XForms.ViewModels.Careers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : Common.BaseContentPage
    {
    }
}
