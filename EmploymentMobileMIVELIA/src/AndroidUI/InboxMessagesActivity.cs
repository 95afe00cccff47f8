/*
 * Hosts the inbox as a generic list page. The page is created before base creation. Then the inbox
 * service's list model is loaded into the page view model, inbox messaging is attached to it, and
 * the view model's appearing logic runs.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable.Helpers;

namespace Employment.Mobile.MIVELIA.AndroidUI {
    [Activity(Label = "Inbox", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InboxMessagesActivity : GenericListActivity {
        private IInboxService _inboxService => ServiceFactory.Resolve<IInboxService>();
        private InboxListController _inboxListController => ServiceFactory.Resolve<InboxListController>();

        protected override async void OnCreate(Bundle savedInstanceState) {
            Page = new GenericListPage();
            base.OnCreate(savedInstanceState);

            var pageVM = (Page as GenericListPage)?.VM;
            // This is awaited after base.OnCreate returns, so the screen is shown before the list
            // data arrives.
            pageVM.Model = await _inboxService.GetGenericList(false);
            _inboxListController.AssignInboxListMessaging(pageVM.Model);
            await pageVM.OnAppearing();
        }
    }
}
