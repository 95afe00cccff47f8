/*
 * Builds, in code, the visual tree for one work-history list row: a vertical stack holding a
 * horizontal row of three bound labels (Title, EmployerName, Period) and a delete button, followed
 * by a one-unit dark divider. Styles, the icon glyph and its font come from FindResource, which
 * searches the VisualElements in parentValues in order and then the application's resources.
 * parentValues must be assigned before LoadDataTemplate runs, because both resource lookup and the
 * delete command's source depend on it.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    public partial class Page : Common.BaseContentPage
    {
        private sealed partial class WorkHistoryItemTemplate
        {
            /// <summary>
            /// Ancestors searched front to back, so the first match wins both for resources and for
            /// the element named "thisPage"; a null array makes OfType throw.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var rootLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5)
                };

                var textLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.Style = (Style) FindResource("listViewCellTitle");
                textLayout.Children.Add(titleLabel);

                var employerLabel = new Label();
                employerLabel.SetBinding(Label.TextProperty, new Binding("EmployerName"));
                employerLabel.Style = (Style) FindResource("listViewCellSubTitle");
                textLayout.Children.Add(employerLabel);

                var periodLabel = new Label();
                periodLabel.SetBinding(Label.TextProperty, new Binding("Period"));
                // Unlike the other labels this uses a style class, not a keyed lookup, so a
                // missing class leaves the label unstyled instead of throwing.
                periodLabel.StyleClass = new List<string> { "listViewCellDescription" };
                textLayout.Children.Add(periodLabel);

                itemLayout.Children.Add(textLayout);

                var deleteButton = new Button
                {
                    Text = (string) FindResource("fa-trash-o"),
                    FontFamily = (OnPlatform<string>) FindResource("FontAwesome"),
                    Style = (Style) FindResource("standardBlueButton"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 30.0d,
                    HeightRequest = 30.0d,
                    HorizontalOptions = LayoutOptions.End
                };

                // Asks each parent Element in turn for a name-scoped "thisPage" and keeps the
                // first non-null result; if none finds it, thisPage is null.
                var thisPage = parentValues
                    .OfType<Element>()
                    .Select(element => element.FindByName<object>("thisPage"))
                    .FirstOrDefault(found => found != null);

                // The command comes from the page, while the parameter below is the row's own
                // bound item, so the command receives the entry to delete.
                deleteButton.SetBinding(Button.CommandProperty, new Binding("DeleteCareerProfileItem", source: thisPage));
                deleteButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                AutomationProperties.SetIsInAccessibleTree(deleteButton, true);
                AutomationProperties.SetName(deleteButton, "Delete Work History Item");
                itemLayout.Children.Add(deleteButton);

                rootLayout.Children.Add(itemLayout);

                var divider = new BoxView
                {
                    HeightRequest = 1.0d,
                    BackgroundColor = Color.DarkGray,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                rootLayout.Children.Add(divider);

                return rootLayout;
            }

            private object FindResource(string key)
            {
                // For example, if the first and second parents both define "standardBlueButton",
                // the first parent's value is returned.
                foreach (var element in parentValues.OfType<VisualElement>())
                {
                    if (element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }

                var applicationResources = Application.Current?.Resources;
                if (applicationResources != null && applicationResources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // Any missing key aborts building the whole row.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
