/*
 * Shows a single occupation indicator: a numbered circle image, an image naming the indicator
 * type, and a description text. The setters only store values in fields, and OnCreateView applies
 * those fields to the inflated views. Callers must therefore set IndicatorData, Type and
 * IndicatorDescription before the fragment creates its view. A value set afterwards is not shown
 * until the view is created again.
 */
using Android.App;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Content;
using Employment.Mobile.MIVELIA.Portable;
using System;
using Android.Util;
using Rg.Plugins.Popup.Extensions;
using Employment.Mobile.MIVELIA.XForms;
using Employment.Mobile.MIVELIA.Portable.Models.JobOutlook;
using Employment.Mobile.MIVELIA.AndroidUI.Helpers;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.Base.Portable;
using Android.Support.V4.View;
using Employment.Mobile.SystemPortable.IoC;

namespace Employment.Mobile.MIVELIA.AndroidUI.Views.Jobs.JobProspects
{
    public class IndicatorItemFragment : Android.App.Fragment, IOccupationIndicatorsItemView
    {
        private TextView description;
        private ImageView indicatorIcon;
        private ImageView indicatorName;
        private string indicatorDescription;
        /// <summary>
        /// Drawable resource id for the circle. It stays 0 until IndicatorData is set.
        /// </summary>
        private int indicatorDataResource;
        /// <summary>
        /// Drawable resource id for the type image. It is 0 when unset or when the type is not
        /// recognised.
        /// </summary>
        private int indicatorNameResource;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated with a null root, so any layout parameters on the root
            // element of the layout are not applied here.
            View view = inflater.Inflate(Resource.Layout.indicator_item_number, null);

            description = view.FindViewById<TextView>(Resource.Id.IndicatorItemDesc);
            indicatorIcon = view.FindViewById<ImageView>(Resource.Id.IndicatorItem);
            indicatorName = view.FindViewById<ImageView>(Resource.Id.IndicatorTypeItem);

            // A resource id of 0 clears the view's background, so an unset or unknown value leaves
            // the image empty.
            indicatorIcon.SetBackgroundResource(indicatorDataResource);
            indicatorName.SetBackgroundResource(indicatorNameResource);
            description.Text = indicatorDescription;

            return view;
        }

        public string IndicatorDescription
        {
            set
            {
                this.indicatorDescription = value;
            }
        }

        public void setIcon(string iconName)
        {
        }

        public int IndicatorData
        {
            set
            {
                // Each value from 1 to 10 selects the matching circle drawable and returns. For
                // example, 7 picks data_7_circle.
                switch (value)
                {
                    case 1:
                        this.indicatorDataResource = Resource.Drawable.data_1_circle;
                        return;
                    case 2:
                        this.indicatorDataResource = Resource.Drawable.data_2_circle;
                        return;
                    case 3:
                        this.indicatorDataResource = Resource.Drawable.data_3_circle;
                        return;
                    case 4:
                        this.indicatorDataResource = Resource.Drawable.data_4_circle;
                        return;
                    case 5:
                        this.indicatorDataResource = Resource.Drawable.data_5_circle;
                        return;
                    case 6:
                        this.indicatorDataResource = Resource.Drawable.data_6_circle;
                        return;
                    case 7:
                        this.indicatorDataResource = Resource.Drawable.data_7_circle;
                        return;
                    case 8:
                        this.indicatorDataResource = Resource.Drawable.data_8_circle;
                        return;
                    case 9:
                        this.indicatorDataResource = Resource.Drawable.data_9_circle;
                        return;
                    case 10:
                        this.indicatorDataResource = Resource.Drawable.data_10_circle;
                        return;
                }
                // Any other value, such as 0, 11 or a negative number, falls back to the
                // data_1_circle drawable.
                this.indicatorDataResource = Resource.Drawable.data_1_circle;
            }
        }

        public OccupationIndicatorType Type
        {
            set
            {
                switch (value)
                {
                    case OccupationIndicatorType.Opportunities:
                        this.indicatorNameResource = Resource.Drawable.demand_level;
                        return;
                    case OccupationIndicatorType.Earnings:
                        this.indicatorNameResource = Resource.Drawable.pay_level;
                        return;
                    case OccupationIndicatorType.PayTrend:
                        this.indicatorNameResource = Resource.Drawable.pay_trend;
                        return;
                }

                // Indicator types other than Opportunities, Earnings and PayTrend store 0, which
                // leaves the type image without a background.
                this.indicatorNameResource = 0;
            }
        }
    }
}
