/*
 * Builds, in code, the view for one career profile list entry: a vertical stack holding a row with
 * a bound title and a delete button, then a thin divider. Styles, the icon glyph and its font are
 * looked up by key through FindResource, which searches the page's resources before the
 * application's.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page : BaseContentPage
    {
        public Page()
        {
            // XAML initialisation runs first so resources it declares exist before later lookups.
            InitializeComponent ();
            InitializeLayout ();
        }

        /// <summary>
        /// Bindings use relative paths, so each row resolves Title and the command parameter
        /// against whatever item is set as its binding context.
        /// </summary>
        private View CreateCareerProfileItemView()
        {
            var itemLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness (5d)
            };

            var titleLabel = new Label
            {
                Style = FindResource<Style> ("listViewCellTitle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleLabel.SetBinding (Label.TextProperty, new Binding ("Title"));
            rowLayout.Children.Add (titleLabel);

            var deleteButton = new Button
            {
                Text = FindResource<string> ("fa-trash-o"),
                FontFamily = FindResource<OnPlatform<string>> ("FontAwesome"),
                Style = FindResource<Style> ("standardBlueButton"),
                WidthRequest = 30d,
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // The command binds to the page's view model (thisPage), not the item, so every row
            // shares the page's command; the item itself is passed as the parameter below.
            deleteButton.SetBinding (Button.CommandProperty, new Binding ("DeleteCareerProfileItem", source: thisPage));
            // The "." path binds to the binding context itself, so the command receives the whole
            // item rather than one of its properties.
            deleteButton.SetBinding (Button.CommandParameterProperty, new Binding ("."));
            AutomationProperties.SetIsInAccessibleTree (deleteButton, true);
            // The button's text is a glyph in the FontAwesome font, so this fixed name is what
            // screen readers announce, the same for every row.
            AutomationProperties.SetName (deleteButton, "Delete Location");
            rowLayout.Children.Add (deleteButton);

            itemLayout.Children.Add (rowLayout);

            // A 1-unit-high bar spanning the width and placed after the row, so it separates
            // entries.
            var divider = new BoxView
            {
                HeightRequest = 1d,
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            itemLayout.Children.Add (divider);

            return itemLayout;
        }

        /// <summary>
        /// Page keys win over application keys with the same name. A value of the wrong type makes
        /// the cast throw, and a key in neither dictionary throws KeyNotFoundException.
        /// </summary>
        private T FindResource<T>(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue (key, out value))
                return (T)value;
            // The null-conditional skips this lookup when no current Application exists.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
                return (T)value;
            throw new KeyNotFoundException ($"StaticResource not found for key {key}");
        }
    }
}
