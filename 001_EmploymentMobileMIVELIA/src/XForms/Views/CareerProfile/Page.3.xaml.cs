using Android.App;
using Android.Content;
using Employment.Mobile.MIVELIA.Core.Helper;
using Employment.Mobile.MIVELIA.XForms.Extensions;
using Employment.Mobile.MIVELIA.XForms.Global.ControlTemplate;
using Employment.Mobile.MIVELIA.XForms.Global.ViewModel;
using Employment.Mobile.MIVELIA.XForms.Views.ApplicationCenter;
using Employment.Mobile.MIVELIA.XForms.Views.CareerProfile.ViewModel;
using Employment.Mobile.MIVELIA.XForms.Views.Common.CustomModal.Page;
using Employment.Mobile.MIVELIA.XForms.Views.Common.ViewModel;
using Employment.Mobile.MIVELIA.XForms.Views.Friend;
using Employment.Mobile.MIVELIA.XForms.Views.Group;
using Employment.Mobile.MIVELIA.XForms.Views.Group.ViewModel;
using Employment.Mobile.MIVELIA.XForms.Views.JobPosting.Component;
using Employment.Mobile.MIVELIA.XForms.Views.JobSeeker;
using Employment.Mobile.MIVELIA.XForms.Views.JobSeeker.ViewModel;
using Employment.Mobile.MIVELIA.XForms.Views.SettingsView;
using Employment.Mobile.MIVELIA.XForms.Views.SkillAssessment;
using Employment.Mobile.Base.XForms.Extensions;
using Employment.Mobile.Shared.Portable.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.Core.Enums;
using Employment.Mobile.MIVELIA.Core.Models.Domain;
using Employment.Mobile.MIVELIA.XForms.Global.Controls;
using Employment.Mobile.MIVELIA.Portable.Global;
using Employment.Mobile.MIVELIA.Portable.Global.View;
using Employment.Mobile.MIVELIA.XForms.Views.JobSeeker.Components;
using Employment.Mobile.Base.Android.UI.Global.Views;
using Employment.Mobile.Shared.Portable.Constants;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    public partial class Page : Common.BaseContentPage
    {
    }
}
