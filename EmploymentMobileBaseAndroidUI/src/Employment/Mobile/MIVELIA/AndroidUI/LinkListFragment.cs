/*
 * List version of the link fragment. It inflates the given layout and finds the "lvList" list
 * view. It fills Links from MenuService unless a list was preset, binds a LinkListAdapter, and on
 * a click starts the chosen item through the resolved INavigationService. Unlike the grid version
 * it derives from the platform Fragment and has no tablet spacing logic.
 */
namespace Employment.Mobile.MIVELIA.AndroidUI
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using Employment.Mobile.Base.AndroidUI;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;

    public class LinkListFragment : Fragment
    {
        private int LayoutResourceId;

        public List<LinkItem> Links { get; set; }

        public ListView LinkView { get; set; }

        public MenuType LinkType { get; set; }

        /// <summary>
        /// Leaves LayoutResourceId at 0, so OnCreateView falls back to the base view. LinkView then
        /// stays null and no adapter or click handler is set.
        /// </summary>
        public LinkListFragment()
        {
        }

        public LinkListFragment(MenuType linkType, int layoutResourceId)
        {
            this.LinkType = linkType;

            this.LayoutResourceId = layoutResourceId;
        }

        protected LinkListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = null;

            // LayoutResourceId is set in the constructor
            if (LayoutResourceId > 0)
            {
                view = inflater.Inflate(this.LayoutResourceId, container, false);

                LinkView = view.FindViewById<ListView>(Base.AndroidUI.Resource.Id.lvList);
            }
            else
            {
                view = base.OnCreateView(inflater, container, savedInstanceState);
            }

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            if (Links == null)
            {
                // Only a null list is replaced; a preset empty list stays empty.
                Links = GetLinkItems();
            }

            if (LinkView != null)
            {
                this.LinkView.Adapter = new LinkListAdapter(this.Activity, this.Links);
                this.LinkView.ItemClick += this.LinkView_ItemClick;
            }
        }

        public virtual List<LinkItem> GetLinkItems()
        {
            return MenuService.GetMenuItems(LinkType);
        }

        protected virtual void LinkView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The click position indexes Links itself, not the adapter, so this relies on the rows
            // matching Links one to one and in order.
            var clickedMenuItem = Links[e.Position];

            ServiceFactory.Resolve<INavigationService>().StartView(clickedMenuItem);
        }
    }
}
