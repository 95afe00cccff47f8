/*
 * Shows a grid of menu links. The fragment inflates the layout resource given to its constructor,
 * finds the "lvList" grid, and on large or extra-large screens sets the vertical spacing from the
 * screen size. Once the view exists it fills Links from MenuService unless a list was preset,
 * binds a LinkGridAdapter, and on a click starts the chosen item's view. With no layout resource
 * the base fragment builds the view, LinkView stays null and no adapter or click handler is
 * attached.
 */
namespace Employment.Mobile.MIVELIA.AndroidUI
{
    using System;
    using System.Collections.Generic;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using Employment.Mobile.Base.AndroidUI;
    using Employment.Mobile.Base.Portable;
    using Employment.Mobile.Base.Portable.IoC;

    public class LinkGridFragment : Employment.Mobile.Base.AndroidUI.BaseFragment
    {
        private int LayoutResourceId;

        public List<LinkItem> Links { get; set; }

        public GridView LinkView { get; set; }

        public MenuType LinkType { get; set; }

        public LinkGridFragment(MenuType linkType, int layoutResourceId)
        {
            this.LinkType = linkType;

            this.LayoutResourceId = layoutResourceId;
        }

        protected LinkGridFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private static bool IsTablet(Android.Content.Context context)
        {
            // Masks out the screen-size bits; large and extra-large screens both compare at or
            // above SizeLarge.
            return (context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) >= Android.Content.Res.ScreenLayout.SizeLarge;
        }

        private int ConvertPixelsToDp(float pixelValue)
        {
            // The result is truncated to an integer, so 1921 px at density 2.0 gives 960 dp.
            var dp = (int)(pixelValue / Resources.DisplayMetrics.Density);
            return dp;
        }

        private int ConvertDpToPixels(int dp)
        {
            // Density is cast to int before the multiply, so 1.5 becomes 1. At density 2.0, 32 dp
            // gives 64 px.
            return (int)Resources.DisplayMetrics.Density * dp;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;

            // LayoutResourceId is set in the constructor
            if (LayoutResourceId > 0)
            {
                view = inflater.Inflate(this.LayoutResourceId, container, false);

                LinkView = view.FindViewById<GridView>(Base.AndroidUI.Resource.Id.lvList);

                // Allow for varying tile sizes based on Tablet Device Specs
                if (IsTablet(Activity))
                {
                    var metrics = Resources.DisplayMetrics;
                    var widthDp = ConvertPixelsToDp(metrics.WidthPixels);
                    var heightDp = ConvertPixelsToDp(metrics.HeightPixels);
                    // After this comparison smallestDp holds the larger of the two dimensions.
                    var smallestDp = heightDp;
                    if (widthDp > heightDp)
                    {
                        smallestDp = widthDp;
                    }

                    // Magical Fix - THESE SPECIFIC numbers did it for the sizing from our testing.  Looks Great!
                    int verticalSpacing = (smallestDp * 100 / 1280) - 30;
                    // Uses integer arithmetic. At 1280 dp the spacing is 100 - 30 = 70 dp. At 800
                    // dp, 80000 / 1280 truncates to 62, giving 32 dp. Values under 384 dp give a
                    // negative spacing.
                    LinkView.SetVerticalSpacing(ConvertDpToPixels(verticalSpacing));
                    int horizontalSpacing = 0;
                    // Horizontal spacing is fixed at zero.
                    LinkView.SetHorizontalSpacing(ConvertDpToPixels(horizontalSpacing));
                }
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

            // A list set before the view is created is kept; only a null list triggers the lookup.
            if (Links == null)
            {
                Links = GetLinkItems();
            }

            if (LinkView != null)
            {
                this.LinkView.Adapter = new LinkGridAdapter(this.Activity, this.Links);
                // The handler is attached to the grid found in this view creation, which is a new
                // instance each time the view is rebuilt.
                this.LinkView.ItemClick += this.LinkView_ItemClick;
            }
        }

        public virtual List<LinkItem> GetLinkItems()
        {
            // Derived fragments can override this to supply other items. The base returns
            // MenuService's items for LinkType.
            return MenuService.GetMenuItems(LinkType);
        }

        protected virtual void LinkView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The position indexes the adapter's items (Links without its section headers).
            var clickedMenuItem = ((LinkGridAdapter)LinkView.Adapter)[e.Position];

            Activity.StartView(clickedMenuItem);
        }
    }
}
