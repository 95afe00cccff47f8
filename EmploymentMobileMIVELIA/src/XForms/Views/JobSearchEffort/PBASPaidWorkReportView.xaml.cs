/*
 * Builds a paid-work report screen in code. An information panel shows when
 * AssignedPaidWorkThisPeriod is true; otherwise a form shows with a report list, an add-employer
 * button, a declaration switch and Cancel/Save buttons. Stylesheet, dictionaries, converters and
 * styles are registered before any layout is built, so FindResource can resolve their keys. Every
 * binding reads from a PBASPaidWorkReportVM context.
 */
using Employment.Mobile.MIVELIA.XForms.Behaviors;
using Employment.Mobile.MIVELIA.XForms.Converters;
using Employment.Mobile.MIVELIA.XForms.Effects;
using Employment.Mobile.MIVELIA.XForms.Extensions;
using Employment.Mobile.MIVELIA.XForms.Validators.Implementations;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Microsoft.AppCenter.Analytics;
using System;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PBASPaidWorkReportView : ContentView
    {
        /// <summary>
        /// Binding source for the list header, which reads BindingContext.HasReports from this view
        /// rather than from its own context.
        /// </summary>
        private PBASPaidWorkReportView paidWorkReportView;
        /// <summary>
        /// Validation group attached to the form layout; the declaration switch's validation
        /// behavior joins it.
        /// </summary>
        private ValidationGroupBehavior form;
        private Switch declaration;
        /// <summary>
        /// Hidden at first; it is the ValidationTarget for the declaration switch's
        /// BooleanValidator.
        /// </summary>
        private StackLayout declarationValidationMessage;

        public PBASPaidWorkReportView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so this view model replaces the one set there and is
            // the one bindings use.
            BindingContext = new PBASPaidWorkReportVM();
        }

        /// <summary>
        /// The icon, font and style dictionaries must be added before any FindResource call below,
        /// or those lookups miss their keys.
        /// </summary>
        private void InitializeComponent()
        {
            paidWorkReportView = this;
            if (StyleId == null)
            {
                StyleId = "paidWorkReportView";
            }

            BindingContext = new PBASPaidWorkReportVM();

            var assembly = typeof(PBASPaidWorkReportView).GetTypeInfo().Assembly;
            Resources.Add(StyleSheet.FromResource("Assets/styles.css", assembly));
            Resources.Add(LoadDictionary("../../Assets/icons.xaml", "Assets/icons.xaml", assembly));
            Resources.Add(LoadDictionary("../../Assets/fonts.xaml", "Assets/fonts.xaml", assembly));
            Resources.Add(LoadDictionary("../../Assets/styles.xaml", "Assets/styles.xaml", assembly));

            var negateBooleanConverter = new NegateBooleanConverter();
            var stringNullOrEmptyBoolConverter = new StringNullOrEmptyBoolConverter();
            var isVisibleToGridLengthConverter = new IsVisibleToGridLengthConverter();
            Resources.Add("NegateBooleanConverter", negateBooleanConverter);
            Resources.Add("ColorTypeConverter", new StringToColorConverter());
            Resources.Add("HtmlLabelConverter", new HtmlLabelConverter());
            Resources.Add("StringNullOrEmptyBoolConverter", stringNullOrEmptyBoolConverter);
            Resources.Add("IsVisibleToGridLengthConverter", isVisibleToGridLengthConverter);

            var externalJobLabel = new Style(typeof(Label));
            externalJobLabel.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 140d });
            externalJobLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            externalJobLabel.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            externalJobLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            externalJobLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            Resources.Add("ExternalJobLabel", externalJobLabel);

            var externalJobEntry = new Style(typeof(Entry));
            externalJobEntry.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)) });
            externalJobEntry.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 140d });
            externalJobEntry.Setters.Add(new Setter { Property = InputView.IsSpellCheckEnabledProperty, Value = true });
            externalJobEntry.Setters.Add(new Setter { Property = Entry.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            externalJobEntry.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            externalJobEntry.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Resources.Add("ExternalJobEntry", externalJobEntry);

            var rootLayout = new StackLayout();

            // Notice shown when paid work was already assigned for this period
            var informationPanel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Padding = new Thickness(10d)
            };
            informationPanel.SetBinding(VisualElement.IsVisibleProperty, "AssignedPaidWorkThisPeriod");

            var informationHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var informationIcon = new Label
            {
                Text = (string)FindResource("fa-info-circle"),
                TextColor = (Color)FindResource("BahamaBlue"),
                FontFamily = (OnPlatform<string>)FindResource("FontAwesome"),
                FontSize = 22d,
                HeightRequest = 40d,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            AutomationProperties.SetIsInAccessibleTree(informationIcon, false);
            informationHeader.Children.Add(informationIcon);

            var informationTitle = new Label
            {
                Text = "Information",
                TextColor = (Color)FindResource("BahamaBlue"),
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center
            };
            informationHeader.Children.Add(informationTitle);
            informationPanel.Children.Add(informationHeader);

            var alreadyReportedMessage = new Label
            {
                TextType = TextType.Html,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            alreadyReportedMessage.SetBinding(Label.TextProperty, "AlreadyHavePaidWorkReportMessage");
            informationPanel.Children.Add(alreadyReportedMessage);
            rootLayout.Children.Add(informationPanel);

            // Report form
            form = new ValidationGroupBehavior();

            var formLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            formLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("AssignedPaidWorkThisPeriod", converter: negateBooleanConverter));
            formLayout.Behaviors.Add(form);

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Margin = new Thickness(10d, 0d, 0d, 0d)
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            formLayout.Children.Add(titleLabel);

            var createdByUserLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.MediumPurple,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            createdByUserLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CreatedByUser", converter: stringNullOrEmptyBoolConverter));
            createdByUserLabel.SetBinding(Label.TextProperty, "CreatedByUser");
            formLayout.Children.Add(createdByUserLabel);

            var zeroPointExplanationLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.MediumPurple,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            zeroPointExplanationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NLRZeroPointExplanation", converter: stringNullOrEmptyBoolConverter));
            zeroPointExplanationLabel.SetBinding(Label.TextProperty, "NLRZeroPointExplanation");
            formLayout.Children.Add(zeroPointExplanationLabel);

            var reEngagementLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.MediumPurple,
                Text = "Added to re-engagement"
            };
            reEngagementLabel.SetBinding(VisualElement.IsVisibleProperty, "AssignedToReEngagement");
            formLayout.Children.Add(reEngagementLabel);

            var introductionLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextType = TextType.Html,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            introductionLabel.SetBinding(Label.TextProperty, "Introduction");
            formLayout.Children.Add(introductionLabel);

            var paidWorkReports = new CollectionView
            {
                BackgroundColor = (Color)FindResource("AthensGray"),
                VerticalScrollBarVisibility = ScrollBarVisibility.Always
            };
            paidWorkReports.SetBinding(ItemsView.ItemsSourceProperty, "PaidWorkReports");
            paidWorkReports.SetBinding(VisualElement.HeightRequestProperty, "CollectionViewHeight");
            if (Device.RuntimePlatform == Device.Android)
            {
                paidWorkReports.SetValue(RoundCornersEffect.CornerRadiusProperty, 12);
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                paidWorkReports.SetValue(RoundCornersEffect.CornerRadiusProperty, 5);
            }

            var emptyView = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            emptyView.Children.Add(new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = "You have not completed any paid work tasks in this period.",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start
            });
            paidWorkReports.EmptyView = emptyView;

            var headerView = new ContentView
            {
                Padding = new Thickness(5d, 0d, 5d, 0d)
            };
            headerView.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.HasReports", source: paidWorkReportView));

            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50d, GridUnitType.Star) });
            var editColumn = new ColumnDefinition();
            editColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("IsEditable", converter: isVisibleToGridLengthConverter, converterParameter: "22"));
            headerGrid.ColumnDefinitions.Add(editColumn);
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20d, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12d, GridUnitType.Star) });
            var deleteColumn = new ColumnDefinition();
            deleteColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("IsEditable", converter: isVisibleToGridLengthConverter, converterParameter: "22"));
            headerGrid.ColumnDefinitions.Add(deleteColumn);

            var employerHeader = new Label
            {
                Text = "Employer/Business name*",
                HorizontalOptions = LayoutOptions.Fill,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(employerHeader, 0);
            headerGrid.Children.Add(employerHeader);

            var abnHeader = new Label
            {
                Text = "ABN",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(abnHeader, 2);
            headerGrid.Children.Add(abnHeader);

            var hoursHeader = new Label
            {
                Text = "Hours worked*",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(hoursHeader, 3);
            headerGrid.Children.Add(hoursHeader);

            headerView.Content = headerGrid;
            paidWorkReports.Header = headerView;
            paidWorkReports.ItemTemplate = CreatePaidWorkItemTemplate();
            formLayout.Children.Add(paidWorkReports);

            var addEmployerButton = new Button
            {
                Style = (Style)FindResource("standardBlueButton"),
                FontFamily = (OnPlatform<string>)FindResource("FontAwesome"),
                HeightRequest = 35d,
                WidthRequest = 150d
            };
            addEmployerButton.SetBinding(Button.TextProperty, "AddNewEmployerButtonText");
            addEmployerButton.SetBinding(Button.CommandProperty, "TouchAddPaidWorkRowCommand");
            addEmployerButton.SetBinding(VisualElement.IsVisibleProperty, "IsEditable");
            formLayout.Children.Add(addEmployerButton);

            declarationValidationMessage = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 30d,
                IsVisible = false
            };
            if (declarationValidationMessage.StyleId == null)
            {
                declarationValidationMessage.StyleId = "declarationValidationMessage";
            }

            var declarationLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            declarationLayout.SetBinding(VisualElement.IsVisibleProperty, "IsEditable");

            declaration = new Switch
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            if (declaration.StyleId == null)
            {
                declaration.StyleId = "declaration";
            }
            declaration.SetBinding(Switch.IsToggledProperty, "AcceptedDeclaration");

            var declarationValidation = new ValidationBehavior
            {
                Group = form,
                PropertyName = "IsToggled",
                ValidationTarget = declarationValidationMessage
            };
            declarationValidation.Validators.Add(new BooleanValidator
            {
                Message = "Please read and accept the declaration"
            });
            declaration.Behaviors.Add(declarationValidation);
            declarationLayout.Children.Add(declaration);

            var agreeLabel = new Label
            {
                Text = "I agree",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var agreeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            agreeTap.SetBinding(TapGestureRecognizer.CommandProperty, "AcceptedDeclarationDisclaimerLabelTouchCommand");
            agreeLabel.GestureRecognizers.Add(agreeTap);
            declarationLayout.Children.Add(agreeLabel);

            formLayout.Children.Add(declarationLayout);
            formLayout.Children.Add(declarationValidationMessage);

            var declarationTextLabel = new Label
            {
                TextType = TextType.Html,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            declarationTextLabel.SetBinding(VisualElement.IsVisibleProperty, "IsEditable");
            declarationTextLabel.SetBinding(Label.TextProperty, "DeclarationText");
            formLayout.Children.Add(declarationTextLabel);

            var buttonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var cancelButton = new Button
            {
                Text = "Cancel",
                Style = (Style)FindResource("standardBlueButton"),
                HeightRequest = 35d,
                WidthRequest = 150d
            };
            cancelButton.SetBinding(Button.CommandProperty, "TouchCancelPaidWorkCommand");
            buttonsLayout.Children.Add(cancelButton);

            var saveButton = new Button
            {
                Text = "Save",
                Style = (Style)FindResource("standardBlueButton"),
                HeightRequest = 35d,
                WidthRequest = 150d
            };
            saveButton.SetBinding(VisualElement.IsVisibleProperty, "IsEditable");
            saveButton.SetBinding(Button.CommandProperty, "TouchSavePaidWorkCommand");
            saveButton.SetBinding(VisualElement.IsEnabledProperty, "IsValid");
            buttonsLayout.Children.Add(saveButton);

            formLayout.Children.Add(buttonsLayout);
            rootLayout.Children.Add(formLayout);

            Content = rootLayout;
        }

        private static ResourceDictionary LoadDictionary(string source, string resourcePath, Assembly assembly)
        {
            var dictionary = new ResourceDictionary();
            // The relative source must match the embedded resourcePath for the load to resolve.
            dictionary.SetAndLoadSource(new Uri(source, UriKind.RelativeOrAbsolute), resourcePath, assembly, null);
            return dictionary;
        }

        /// <summary>
        /// Checks this view's resources first, then the application's; returns null when neither
        /// has the key, so callers' casts to Color fail on a missing key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Falls back to application-wide resources, checking Application.Current for null
            // before reading them.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
