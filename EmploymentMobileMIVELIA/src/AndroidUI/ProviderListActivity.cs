/*
 * Shows provider search results in a generic list. LoadMenuData turns JSON search criteria into a
 * list model from the provider service and sets the activity title from it. It attaches the
 * provider list controller's messaging, and adds a sort bar when sorting is possible and sort
 * options exist. A progress indicator covers the search.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Employment.Mobile.Base.AndroidUI;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms.Platform.Android;
using System.Linq;
using System.Collections.Generic;
using System;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.XForms.Services;
using Xamarin.Forms;
using Employment.Mobile.Base.Portable.Helpers;
using Newtonsoft.Json;
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    [Activity(Label = "Provider List", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProviderListActivity : GenericListActivity
    {
        IProviderService _providerService => ServiceFactory.Resolve<IProviderService>();
        ProviderListController _providerListController => ServiceFactory.Resolve<ProviderListController>();

        /// <summary>
        /// Clears the controller's earlier provider list subscriptions whenever an instance is
        /// constructed, before any new messaging is assigned.
        /// </summary>
        public ProviderListActivity()
        {
            _providerListController.UnSubscribeProviderList();
        }

        public override async void LoadMenuData(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                if (Base.Portable.Helpers.Utilities.IsJson(data))
                {
                    _messageService.ShowProgress("Searching");
                    var searchCriteria = JsonConvert.DeserializeObject<ProviderSearchCriteria>(data);
                    if (searchCriteria != null)
                    {
                        var pageVM = (Page as GenericListPage).VM;
                        var model = await _providerService.GetProviderGenericListModel(searchCriteria);
                        this.Title = model.Title;
                        // Messaging is attached before the model reaches the view model, and it
                        // uses both the model and the criteria.
                        _providerListController.AssignProviderListMessaging(model, searchCriteria);
                        pageVM.Model = model;
                        if(pageVM.CanSort)
                        {
                            // A null or empty SortBy list adds no notification bar.
                            if (pageVM.Model.SortBy?.Any() == true)
                            {
                                CreateNotificationBar(pageVM.Model.SortBy);
                            }
                        }
                        await pageVM.OnAppearing();
                    }
                    // Outside the null check, so null criteria still hide the progress indicator.
                    _messageService.HideProgress();
                }
            }
        }
    }
}
