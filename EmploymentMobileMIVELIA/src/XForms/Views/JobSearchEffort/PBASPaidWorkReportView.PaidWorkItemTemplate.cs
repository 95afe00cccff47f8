/*
 * Builds the data template for paid-work entries: each item is a PBASPaidWorkView whose style is
 * found by key, first in the resources of this view and its ancestors, then in the application's
 * resources. A missing key throws.
 */
using System.Collections.Generic;
using Xamarin.Forms;


namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class PBASPaidWorkReportView : global::Xamarin.Forms.ContentView
    {
        private DataTemplate CreatePaidWorkItemTemplate()
        {
            // The style lookup runs inside the factory, so it happens each time an item is created
            // and uses the parent chain as it is then.
            return new DataTemplate(() => new PBASPaidWorkView
            {
                Style = FindStyle("stackLayoutCollectionView")
            });
        }

        private Style FindStyle(string key)
        {
            Element element = this;
            while (element != null)
            {
                if (element is VisualElement visualElement
                    && visualElement.Resources != null
                    && visualElement.Resources.TryGetValue(key, out var value))
                {
                    // The nearest match wins, and the cast throws if that resource is not a Style.
                    return (Style)value;
                }
                element = element.Parent;
            }

            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var applicationValue))
            {
                return (Style)applicationValue;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
