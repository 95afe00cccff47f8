/*
 * Builds in code the visual tree for one skill entry in a list: a vertical stack holding a
 * horizontal row and a thin dark-gray separator. The row holds the bound description label, a gold
 * star shown only for top skills, and a delete button. Styles, glyphs and colors come from
 * FindResource, which checks the elements in parentValues before the application's resources. The
 * delete command comes from FindReference, which finds the element named "thisPage". Both helpers
 * loop over parentValues, so it must be assigned before LoadDataTemplate is called.
 */
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.XForms.Views.Common;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    public partial class Page : BaseContentPage
    {
        private sealed partial class SkillItemTemplate
        {
            /// <summary>
            /// Scanned in array order by both lookup helpers, so the first element that matches
            /// wins; a null array makes either foreach throw.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var rootStack = new StackLayout { Orientation = StackOrientation.Vertical };
                // Each generated item gets its own name scope for the controls built inside it.
                NameScope.SetNameScope(rootStack, new NameScope());

                var rowStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5d)
                };

                var descriptionLabel = new Label();
                // Binding paths resolve against the list item's BindingContext, so items are
                // expected to expose Description and IsTopSkill.
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.Style = (Style)FindResource("listViewCellTitle");
                descriptionLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                descriptionLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                rowStack.Children.Add(descriptionLabel);

                var topSkillLabel = new Label();
                topSkillLabel.FontFamily = (OnPlatform<string>)FindResource("FontAwesome");
                topSkillLabel.Text = (string)FindResource("fa-star");
                topSkillLabel.TextColor = (Color)FindResource("Gold");
                topSkillLabel.FontSize = 25d;
                // The star is hidden whenever IsTopSkill is false; its right-aligned space
                // collapses with it.
                topSkillLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTopSkill");
                topSkillLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                topSkillLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                rowStack.Children.Add(topSkillLabel);

                var deleteButton = new Button();
                deleteButton.Text = (string)FindResource("fa-trash-o");
                deleteButton.FontFamily = (OnPlatform<string>)FindResource("FontAwesome");
                deleteButton.Style = (Style)FindResource("standardBlueButton");
                deleteButton.WidthRequest = 30d;
                deleteButton.HeightRequest = 30d;
                deleteButton.HorizontalOptions = LayoutOptions.End;
                deleteButton.VerticalOptions = LayoutOptions.Center;
                // The command is taken from the page element, not the item, while the "." path
                // below passes the item itself as the parameter, so the command learns which skill
                // to delete.
                deleteButton.SetBinding(Button.CommandProperty, new Binding("DeleteCareerProfileItem", source: FindReference("thisPage")));
                deleteButton.SetBinding(Button.CommandParameterProperty, ".");
                AutomationProperties.SetIsInAccessibleTree(deleteButton, true);
                AutomationProperties.SetName(deleteButton, "Delete Skill");
                rowStack.Children.Add(deleteButton);

                rootStack.Children.Add(rowStack);

                var separator = new BoxView
                {
                    HeightRequest = 1d,
                    BackgroundColor = Color.DarkGray,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                rootStack.Children.Add(separator);

                return rootStack;
            }

            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    // Entries that are not VisualElements, or that have no resources, are skipped;
                    // a key found here shadows the same key at application level.
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }

                var application = Application.Current;
                if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationResource))
                    return applicationResource;

                // A missing key throws instead of returning null, so the casts in LoadDataTemplate
                // fail at lookup with the key named.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is Element element)
                    {
                        // FindByName searches the name scope tied to this element; the first
                        // non-null result is returned, and null if no element matches.
                        var found = element.FindByName<object>(name);
                        if (found != null)
                            return found;
                    }
                }

                return null;
            }
        }
    }
}
