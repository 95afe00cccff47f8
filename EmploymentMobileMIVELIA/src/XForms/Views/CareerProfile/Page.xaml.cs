/*
 * Builds the whole career profile screen in code: a horizontally scrolling row of seven tab
 * buttons, a header with a title and an info button, and a layered area where each tab's section
 * fills the same space and shows only when its visibility binding is true. A floating action
 * button and a provider-history popup are added above those layers. Every control binds by path to
 * the inherited BindingContext, and list rows come from factory methods that build a fresh item
 * view each time a list needs one. A row picked in either popup list goes to
 * thisPage.AddAvailableHistory. The popup selection is then cleared.
 */
namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Employment.Mobile.MIVELIA.XForms.Converters;
    using Employment.Mobile.MIVELIA.XForms.Views.Common;
    using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;

    using Xamarin.Forms;
    using Xamarin.Forms.StyleSheets;

    public partial class Page : BaseContentPage
    {
        /// <summary>
        /// Assigned by InitializeLayout to the header info button, the floating action button and
        /// the popup layer, and null until it has run.
        /// </summary>
        private Button Info;
        private Button Action;
        private StackLayout Popup;

        /// <summary>
        /// Builds the tab bar, header, overlapping tab sections, action button and popup in code,
        /// after InitializeComponent has loaded Page.xaml (the view model thisPage and the
        /// occupation group header template); StaticResource lookups need the dictionaries added
        /// first.
        /// </summary>
        private void InitializeLayout()
        {
            // Used both to load the CSS stylesheet resource and as the source assembly for each
            // resource dictionary below.
            var assembly = typeof(Page).GetTypeInfo().Assembly;

            // Builds one dictionary from a XAML file under Assets in this assembly, passing the
            // same file name as a relative Uri and as a resource path.
            ResourceDictionary LoadDictionary(string fileName)
            {
                var dictionary = new ResourceDictionary();
                dictionary.SetAndLoadSource(new Uri("../../Assets/" + fileName, UriKind.RelativeOrAbsolute), "Assets/" + fileName, assembly, null);
                return dictionary;
            }

            // Searches the page's Resources first, including the dictionaries added below, then
            // the application's resources; returns null when neither has the key.
            object StaticResource(string key)
            {
                if (Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                // With no current application, the value stays null as set by the failed lookup
                // above.
                if (Application.Current != null)
                {
                    Application.Current.Resources.TryGetValue(key, out value);
                }

                return value;
            }

            // Returns the Android value, the iOS value, or -1 on any other platform; for example,
            // on iOS the tab strip asks for 95 and popup rows are 75 high.
            int ByPlatform(int android, int ios)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    return android;
                }

                return Device.RuntimePlatform == Device.iOS ? ios : -1;
            }

            // Wraps a tab's content in a layer whose proportional bounds 0,0,1,1 fill the whole
            // AbsoluteLayout, so every section overlaps the others and the bound flag decides
            // which one shows.
            StackLayout CreateSection(string isVisiblePath, View content)
            {
                var section = new StackLayout { Orientation = StackOrientation.Vertical };
                AbsoluteLayout.SetLayoutFlags(section, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(section, new Rectangle(0, 0, 1, 1));
                section.SetBinding(IsVisibleProperty, isVisiblePath);
                // Each layer is one accessible element named by TabHeader, so a screen reader
                // announces the current tab for the whole section.
                AutomationProperties.SetIsInAccessibleTree(section, true);
                section.SetBinding(AutomationProperties.NameProperty, "TabHeader");
                section.Children.Add(content);
                return section;
            }

            // Used as a CollectionView EmptyView, which shows while the list's items source holds
            // no items.
            Label CreateEmptyLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    Style = (Style)StaticResource("lblEmptyListView"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
            }

            Title = "Career Profile";

            // The stylesheet and dictionaries must be added before any StaticResource call below,
            // or the font, icon, style and colour lookups return null; the StyleClass names used
            // later are resolved against them.
            Resources.Add(StyleSheet.FromResource("Assets/styles.css", assembly));
            Resources.Add(LoadDictionary("colors.xaml"));
            Resources.Add(LoadDictionary("fonts.xaml"));
            Resources.Add(LoadDictionary("icons.xaml"));
            Resources.Add(LoadDictionary("styles.xaml"));
            Resources.Add("ItemTappedConverter", new ItemTappedEventArgsConverter());
            Resources.Add("NegateBooleanConverter", new NegateBooleanConverter());

            var root = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill
            };

            // Tab bar
            var tabButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.Start
            };
            // The array order is the left-to-right tab order, and each tab button gets the view
            // model object at its path as its own binding context.
            foreach (var tabPath in new[] { "MyProfileTabButton", "EducationHistoryTabButton", "WorkHistoryTabButton", "LicencesTabButton", "SkillsTabButton", "LocationsTabButton", "OccupationsTabButton" })
            {
                var tabButton = new TabButtonView();
                tabButton.SetBinding(BindableObject.BindingContextProperty, tabPath);
                tabButtons.Children.Add(tabButton);
            }

            // The strip scrolls sideways when the seven buttons are wider than the screen.
            var tabScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                HeightRequest = ByPlatform(100, 95),
                Content = new ContentView { Content = tabButtons }
            };
            root.Children.Add(tabScroll);

            // Header
            var header = new StackLayout
            {
                StyleClass = new List<string> { "page" },
                Padding = new Thickness(10),
                Orientation = StackOrientation.Horizontal
            };
            // The header is read as one element named by TabHeader, and the title label is left
            // out of the tree so its text is not read a second time.
            AutomationProperties.SetIsInAccessibleTree(header, true);
            header.SetBinding(AutomationProperties.NameProperty, "TabHeader");

            var titleLabel = new Label
            {
                StyleClass = new List<string> { "pageHeader" },
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Binds to Title on the view model, not to the page Title set above.
            titleLabel.SetBinding(Label.TextProperty, "Title");
            AutomationProperties.SetIsInAccessibleTree(titleLabel, false);
            header.Children.Add(titleLabel);

            var infoButton = new Button
            {
                FontFamily = (OnPlatform<string>)StaticResource("FontAwesome"),
                Text = (string)StaticResource("fa-info-circle"),
                StyleClass = new List<string> { "bluePageTitleIcon" },
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 25,
                WidthRequest = 25
            };
            infoButton.StyleId = "Info"; // as x:Name does
            infoButton.SetBinding(Button.CommandProperty, "InformationCommand");
            header.Children.Add(infoButton);
            // Keeps the built button in the field so other page code can reach it, as it would a
            // named XAML element.
            Info = infoButton;

            root.Children.Add(new ContentView { Content = header });

            // Tab content
            var content = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            // Built by hand rather than with CreateSection because it is horizontal and padded;
            // the full-size bounds go on the ContentView wrapper while the visibility binding
            // stays on this inner layout.
            var myProfileSection = new StackLayout
            {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            myProfileSection.SetBinding(IsVisibleProperty, "IsMyProfileVisible");
            AutomationProperties.SetIsInAccessibleTree(myProfileSection, true);
            myProfileSection.SetBinding(AutomationProperties.NameProperty, "TabHeader");
            var myProfileView = new MyProfileView();
            // The profile view's context is the MyProfile object, not the page's view model.
            myProfileView.SetBinding(BindableObject.BindingContextProperty, "MyProfile");
            myProfileSection.Children.Add(new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = myProfileView
            });
            var myProfileContainer = new ContentView { Content = myProfileSection };
            AbsoluteLayout.SetLayoutFlags(myProfileContainer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(myProfileContainer, new Rectangle(0, 0, 1, 1));
            content.Children.Add(myProfileContainer);

            // Each list has two visibility levels: the section follows the tab flag
            // (IsEducationHistoryVisible), and the list itself follows HasEducationHistory.
            var educationList = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.Single,
                EmptyView = CreateEmptyLabel("You have not added any education history."),
                ItemTemplate = new DataTemplate(LoadEducationHistoryTemplate)
            };
            educationList.SetBinding(ItemsView.ItemsSourceProperty, "EducationHistory");
            educationList.SetBinding(IsVisibleProperty, "HasEducationHistory");
            // Any selection change runs ViewCareerProfileItem.
            educationList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "ViewCareerProfileItem");
            // SelectedItem binds two-way by default, so a tapped row is written to
            // SelectedEducationHistory.
            educationList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedEducationHistory");
            content.Children.Add(CreateSection("IsEducationHistoryVisible", educationList));

            var workList = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.Single,
                EmptyView = CreateEmptyLabel("You have not added any work history."),
                ItemTemplate = new DataTemplate(LoadWorkHistoryTemplate)
            };
            workList.SetBinding(ItemsView.ItemsSourceProperty, "WorkHistory");
            workList.SetBinding(IsVisibleProperty, "HasWorkHistory");
            workList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "ViewCareerProfileItem");
            workList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedWorkHistory");
            content.Children.Add(CreateSection("IsWorkHistoryVisible", workList));

            var licenceList = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.Single,
                EmptyView = CreateEmptyLabel("You have not added any licenses."),
                ItemTemplate = new DataTemplate(LoadLicenceTemplate)
            };
            licenceList.SetBinding(ItemsView.ItemsSourceProperty, "Licences");
            licenceList.SetBinding(IsVisibleProperty, "HasLicences");
            licenceList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "ViewCareerProfileItem");
            licenceList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedLicence");
            content.Children.Add(CreateSection("IsLicencesVisible", licenceList));

            var skillList = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.Single,
                EmptyView = CreateEmptyLabel("You have not added any skills."),
                ItemTemplate = new DataTemplate(LoadSkillTemplate)
            };
            skillList.SetBinding(ItemsView.ItemsSourceProperty, "Skills");
            skillList.SetBinding(IsVisibleProperty, "HasSkills");
            skillList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, "ViewCareerProfileItem");
            skillList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedSkill");
            content.Children.Add(CreateSection("IsSkillsVisible", skillList));

            // Locations cannot be selected and have no command, so their rows are display-only.
            var locationList = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.None,
                EmptyView = CreateEmptyLabel("You have not added any locations."),
                ItemTemplate = new DataTemplate(LoadLocationTemplate)
            };
            locationList.SetBinding(ItemsView.ItemsSourceProperty, "Locations");
            locationList.SetBinding(IsVisibleProperty, "HasLocations");
            content.Children.Add(CreateSection("IsLocationsVisible", locationList));

            // OccupationGroups must be a collection of groups because IsGrouped is set.
            var occupationList = new CollectionView
            {
                IsGrouped = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.None,
                EmptyView = CreateEmptyLabel("You have not added any occupations."),
                GroupHeaderTemplate = (DataTemplate)Resources["GroupHeaderTemplate"],
                ItemTemplate = CreateCareerProfileItemTemplate()
            };
            occupationList.SetBinding(ItemsView.ItemsSourceProperty, "OccupationGroups");
            occupationList.SetBinding(IsVisibleProperty, "HasOccupations");
            content.Children.Add(CreateSection("IsOccupationsVisible", occupationList));

            // Action button
            var actionButton = new Button
            {
                FontFamily = (OnPlatform<string>)StaticResource("FontAwesome"),
                FontSize = 25,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                StyleClass = new List<string> { "standardBlueButton" }
            };
            // Only the position is proportional while the size is a fixed 70 by 70. On a 400-wide
            // layer, x is (400 - 70) * 0.9 = 297.
            AbsoluteLayout.SetLayoutFlags(actionButton, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(actionButton, new Rectangle(0.9, 0.9, 70, 70));
            actionButton.StyleId = "Action"; // as x:Name does
            actionButton.SetBinding(Button.TextProperty, "ActionIcon");
            actionButton.SetBinding(Button.CommandProperty, "ActionCommand");
            // Added after the sections so it draws above them.
            content.Children.Add(actionButton);
            Action = actionButton;

            // Popup
            var popup = new StackLayout
            {
                BackgroundColor = Color.LightGray,
                Padding = new Thickness(2),
                Margin = new Thickness(5, 0)
            };
            // When IsPopupVisible is true, the popup covers the sections and the action button
            // because it is added after them.
            popup.SetBinding(IsVisibleProperty, "IsPopupVisible");
            // Size is proportional (1 by 1, the full layer) while the position 0,0 is absolute, so
            // the popup fills the layer from its top-left corner.
            AbsoluteLayout.SetLayoutFlags(popup, AbsoluteLayoutFlags.SizeProportional);
            AbsoluteLayout.SetLayoutBounds(popup, new Rectangle(0, 0, 1, 1));

            var popupBody = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var popupHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 0, 0, 0),
                BackgroundColor = (Color)StaticResource("StandardBlueXF")
            };
            popupHeader.Children.Add(new Label
            {
                Text = "Provider History",
                StyleClass = new List<string> { "pageHeader" },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            });
            var closeButton = new Button
            {
                FontFamily = (OnPlatform<string>)StaticResource("FontAwesome"),
                Text = (string)StaticResource("fa-close"),
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent
            };
            // Hiding the popup is left to ClosePopupCommand on the view model.
            closeButton.SetBinding(Button.CommandProperty, "ClosePopupCommand");
            popupHeader.Children.Add(closeButton);
            popupBody.Children.Add(new ContentView { Content = popupHeader });

            // Education and work histories share the popup; each list shows only while its own
            // visibility flag is true.
            var availableEducationList = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
            {
                SelectionMode = ListViewSelectionMode.Single,
                RowHeight = ByPlatform(85, 75),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = EducationTemplate
            };
            availableEducationList.SetBinding(ListView.ItemsSourceProperty, "AvailableEducationHistory");
            availableEducationList.SetBinding(IsVisibleProperty, "IsAvailableEducationHistoryVisible");
            // Both popup lists share the same handler, which passes the picked row to thisPage
            // without checking which list it came from.
            availableEducationList.ItemSelected += Handle_AvailableItemSelected;
            popupBody.Children.Add(availableEducationList);

            var availableWorkList = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
            {
                SelectionMode = ListViewSelectionMode.Single,
                RowHeight = ByPlatform(85, 75),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = ExperienceTemplate
            };
            availableWorkList.SetBinding(ListView.ItemsSourceProperty, "AvailableWorkHistory");
            availableWorkList.SetBinding(IsVisibleProperty, "IsAvailableWorkHistoryVisible");
            availableWorkList.ItemSelected += Handle_AvailableItemSelected;
            popupBody.Children.Add(availableWorkList);

            popup.Children.Add(popupBody);
            content.Children.Add(popup);
            Popup = popup;

            root.Children.Add(content);

            // Footer
            var footer = new StackLayout
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.End
            };
            // The footer keeps a fixed 50-high strip at the bottom, holding a label with no text.
            footer.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            root.Children.Add(footer);

            // The page content is replaced only once the whole tree is built.
            Content = root;
        }

        /// <summary>
        /// Each factory makes a new template object and returns the view it loads; the work,
        /// licence and skill templates also receive this page through parentValues.
        /// </summary>
        private object LoadEducationHistoryTemplate() => new EducationHistoryItemTemplate().LoadDataTemplate();

        private object LoadWorkHistoryTemplate() => new WorkHistoryItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private object LoadLicenceTemplate() => new LicenceItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private object LoadSkillTemplate() => new SkillItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        /// <summary>
        /// Location rows reuse the same career profile item view that the occupation ItemTemplate
        /// is built from.
        /// </summary>
        private object LoadLocationTemplate() => CreateCareerProfileItemView();

        /// <summary>
        /// A row picked in the provider-history popup opens for adding; the selection is cleared
        /// so the same row can be picked again.
        /// </summary>
        private void Handle_AvailableItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises ItemSelected again with a null item, and
            // this return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            // The row is handed over before the selection is cleared, so picking the same row
            // again still raises ItemSelected.
            thisPage.AddAvailableHistory(e.SelectedItem);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
