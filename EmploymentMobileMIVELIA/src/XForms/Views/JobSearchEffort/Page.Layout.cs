/*
 * Builds the job search effort page's view tree in code and makes a new PageVM its binding
 * context, so every unqualified binding path resolves against that view model. Stylesheet and
 * resource dictionaries are added before any view is built, because the chevron helper and the
 * main background look their values up through GetStaticResource. Points-based and standard
 * sections are shown or hidden as opposites, using PbasView and its negation. The whole tree is
 * visible only once HasLoaded is true, and it sits inside a pull-to-refresh scroll view.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.XForms.Converters;
using Employment.Mobile.MIVELIA.XForms.Effects;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.Views.JobSeekerDashboard;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.JobSearchEffort
{
    public partial class Page : Employment.Mobile.MIVELIA.XForms.Views.Common.BaseContentPage
    {
        /// <summary>
        /// Also used as the explicit binding source for the banner and HistoricView bindings, whose
        /// targets have their own contexts.
        /// </summary>
        private PageVM thisPage;

        private void InitializeComponent()
        {
            thisPage = new PageVM();

            var itemTappedConverter = new ItemTappedEventArgsConverter();
            var negateBooleanConverter = new NegateBooleanConverter();
            var htmlLabelConverter = new HtmlLabelConverter();

            Resources.Add(StyleSheet.FromResource("Assets/styles.css", typeof(Page).Assembly, new XmlLineInfo(20, 10)));
            Resources.Add(LoadDictionary("../../Assets/colors.xaml", "Assets/colors.xaml"));
            Resources.Add(LoadDictionary("../../Assets/styles.xaml", "Assets/styles.xaml"));
            Resources.Add(LoadDictionary("../../Assets/fonts.xaml", "Assets/fonts.xaml"));
            Resources.Add(LoadDictionary("../../Assets/icons.xaml", "Assets/icons.xaml"));
            Resources.Add("ItemTappedConverter", itemTappedConverter);
            Resources.Add("NegateBooleanConverter", negateBooleanConverter);
            Resources.Add("HtmlLabelConverter", htmlLabelConverter);

            Title = "";
            BindingContext = thisPage;

            var mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            // Banner
            var banner = new GenericBannerView();
            banner.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowInformationBanner", source: thisPage));
            banner.SetBinding(BindableObject.BindingContextProperty, "InformationBanner");

            var contentLayout = new StackLayout();

            // Diversification survey
            var diversificationLabel = new Label { FontSize = mediumSize };
            diversificationLabel.SetBinding(Label.FormattedTextProperty, new Binding("DiversificationSurveyText", converter: htmlLabelConverter, converterParameter: "Medium"));
            diversificationLabel.SetBinding(VisualElement.IsVisibleProperty, "HasDiversificationSurvey");
            contentLayout.Children.Add(diversificationLabel);

            var reportingPeriodsLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                Text = "Reporting Periods",
                FontSize = mediumSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.Transparent
            };
            contentLayout.Children.Add(reportingPeriodsLabel);

            // Points based reporting period
            var pbasPeriodLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pbasPeriodLayout.SetBinding(VisualElement.IsVisibleProperty, "PbasView");

            var pbasPeriodSelector = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var pbasPeriodLabel = new Label
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                FontSize = mediumSize,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            pbasPeriodLabel.SetBinding(Label.TextProperty, "SelectedJobSeekerEffort.EffortDates");
            pbasPeriodLabel.SetValue(RoundCornersEffect.CornerRadiusProperty, PlatformCornerRadius());
            pbasPeriodLabel.GestureRecognizers.Add(CreateShowEffortsTap());
            pbasPeriodSelector.Children.Add(pbasPeriodLabel);
            pbasPeriodSelector.Children.Add(CreateChevronLabel());
            pbasPeriodLayout.Children.Add(pbasPeriodSelector);

            var pbasJobSearchEffort = new PBASJobSearchEffort
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pbasJobSearchEffort.SetBinding(BindableObject.BindingContextProperty, "PBASJobSearchEffort");
            pbasPeriodLayout.Children.Add(pbasJobSearchEffort);
            contentLayout.Children.Add(pbasPeriodLayout);

            // Standard reporting period
            var effortLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            effortLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("PbasView", converter: negateBooleanConverter));
            effortLayout.SetValue(RoundCornersEffect.CornerRadiusProperty, PlatformCornerRadius());

            var jobSearchEffortView = new JobSearchEffortView { VerticalOptions = LayoutOptions.FillAndExpand };
            jobSearchEffortView.SetBinding(BindableObject.BindingContextProperty, "JobSearchEffort");
            effortLayout.Children.Add(jobSearchEffortView);

            var effortDetailsLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var periodSelector = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2
            };

            var periodLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            periodLabel.SetBinding(Label.TextProperty, "SelectedJobSeekerEffort.EffortDates");
            periodLabel.GestureRecognizers.Add(CreateShowEffortsTap());
            periodSelector.Children.Add(periodLabel);
            periodSelector.Children.Add(CreateChevronLabel());
            effortDetailsLayout.Children.Add(periodSelector);

            var jobEffortOptionsView = new JobEffortOptionsView { VerticalOptions = LayoutOptions.FillAndExpand };
            jobEffortOptionsView.SetBinding(BindableObject.BindingContextProperty, "JobEffortOptions");
            jobEffortOptionsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("HistoricView", converter: negateBooleanConverter, source: thisPage));
            effortDetailsLayout.Children.Add(jobEffortOptionsView);

            effortLayout.Children.Add(effortDetailsLayout);
            contentLayout.Children.Add(effortLayout);

            // Notices
            var noTargetLabel = new Label { FontSize = mediumSize };
            noTargetLabel.SetBinding(Label.FormattedTextProperty, new Binding("NoTargetText", converter: htmlLabelConverter, converterParameter: "Medium"));
            noTargetLabel.SetBinding(VisualElement.IsVisibleProperty, "HasNoTargetText");
            contentLayout.Children.Add(noTargetLabel);

            var reEngagementLabel = new Label { FontSize = mediumSize };
            reEngagementLabel.SetBinding(Label.FormattedTextProperty, new Binding("ReEngagementText", converter: htmlLabelConverter, converterParameter: "Medium"));
            reEngagementLabel.SetBinding(VisualElement.IsVisibleProperty, "HasReengagementText");
            contentLayout.Children.Add(reEngagementLabel);

            contentLayout.Children.Add(CreateSection(new Binding("ShowSummary"), new SummaryInformationView(), "Summary"));

            // Points
            var pointsLayout = new StackLayout();
            pointsLayout.SetBinding(VisualElement.IsVisibleProperty, "PbasView");

            var reportPointsView = new PBASReportPointsView();
            var reportPointsLayout = CreateSection(new Binding("IsCurrentPeriodSelected"), reportPointsView, "PBASReportPoints");
            reportPointsView.SetBinding(VisualElement.IsVisibleProperty, new Binding("HistoricView", converter: negateBooleanConverter, source: thisPage));
            pointsLayout.Children.Add(reportPointsLayout);
            pointsLayout.Children.Add(CreateSection(new Binding("PBASPointsValue.HasPointsValue"), new PBASPointsValueView(), "PBASPointsValue"));
            contentLayout.Children.Add(pointsLayout);

            contentLayout.Children.Add(CreateSection(new Binding("ShowExternalJob"), new ExternalJobPage(), "ExternalJob"));
            contentLayout.Children.Add(CreateSection(new Binding("ShowEvidenceUpload"), new EvidenceUploadView(), "EvidenceUpload"));
            contentLayout.Children.Add(CreateSection(new Binding("ShowEvidenceDisplay"), new EvidenceDisplayView(), "EvidenceDisplay"));
            contentLayout.Children.Add(CreateSection(new Binding("PbasView", converter: negateBooleanConverter), new JobApplicationsView(), "JobApplications"));

            // Points based activities
            var activitiesLayout = new StackLayout();
            activitiesLayout.SetBinding(VisualElement.IsVisibleProperty, "PbasView");
            activitiesLayout.Children.Add(CreateSection(new Binding("ShowPBASCareerProfile"), new PBASCareerProfileView(), "PBASCareerProfile"));
            activitiesLayout.Children.Add(CreateSection(new Binding("ShowPBASJobInterview"), new PBASInterviewView(), "PBASJobInterview"));
            activitiesLayout.Children.Add(CreateSection(new Binding("ShowPBASCommencedJob"), new PBASCommencedJobView(), "PBASCommencedJob"));
            activitiesLayout.Children.Add(CreateSection(new Binding("ShowPBASPaidWorkReport"), new PBASPaidWorkReportView(), "PBASPaidWorkReport"));
            activitiesLayout.Children.Add(CreateSection(new Binding("ShowPBASVolunteerWork"), new PBASVolunteerWorkView(), "PBASVolunteerWork"));
            activitiesLayout.Children.Add(CreateSection(new Binding("ShowPBASAdHoc"), new PBASAdHocView(), "PBASAdHoc"));

            var activationTasksView = new PBASActivationTasksView { VerticalOptions = LayoutOptions.FillAndExpand };
            activationTasksView.SetBinding(BindableObject.BindingContextProperty, "PBASActivationTasks");
            activitiesLayout.Children.Add(activationTasksView);
            contentLayout.Children.Add(activitiesLayout);

            contentLayout.Children.Add(new StackLayout { HeightRequest = 50 });

            var mainLayout = new StackLayout
            {
                BackgroundColor = (Color)GetStaticResource("LightSilverColor"),
                Padding = new Thickness(10)
            };
            mainLayout.SetBinding(VisualElement.IsVisibleProperty, "HasLoaded");
            mainLayout.Children.Add(banner);
            mainLayout.Children.Add(contentLayout);

            var contentView = new ContentView { Content = mainLayout };
            var scrollView = new ScrollView { Content = contentView };

            var refreshView = new RefreshView { Content = scrollView };
            refreshView.SetBinding(VisualElement.IsEnabledProperty, "IsPullToRefreshEnabled");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsBusyRefreshing");
            refreshView.SetBinding(RefreshView.CommandProperty, "PullToRefreshCommand");

            Content = refreshView;
        }

        private static ResourceDictionary LoadDictionary(string relativeUri, string resourcePath)
        {
            var dictionary = new ResourceDictionary();
            dictionary.SetAndLoadSource(new Uri(relativeUri, UriKind.RelativeOrAbsolute), resourcePath, typeof(Page).Assembly, new XmlLineInfo());
            return dictionary;
        }

        /// <summary>
        /// Looks in the page's resources first, then the application's; throws KeyNotFoundException
        /// when neither has the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException(key);
        }

        /// <summary>
        /// Value for RoundCornersEffect: 12 on Android, 5 on iOS, 0 elsewhere.
        /// </summary>
        private static int PlatformCornerRadius()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return 12;
                case Device.iOS:
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns a new recognizer on each call, bound to ShowEffortsCommand on the context of the
        /// view it is added to.
        /// </summary>
        private static TapGestureRecognizer CreateShowEffortsTap()
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowEffortsCommand");
            return tap;
        }

        private Label CreateChevronLabel()
        {
            var chevron = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Text = (string)GetStaticResource("fa-chevron-down"),
                TextColor = (Color)GetStaticResource("DarkBlack"),
                FontFamily = (OnPlatform<string>)GetStaticResource("FontAwesome"),
                FontSize = 22,
                HeightRequest = 40,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The chevron is kept out of the accessibility tree, yet tapping it runs the same
            // command as the period label.
            AutomationProperties.SetIsInAccessibleTree(chevron, false);
            chevron.GestureRecognizers.Add(CreateShowEffortsTap());
            return chevron;
        }

        /// <summary>
        /// Sets content's context to contextPath, e.g. "Summary", while the wrapper's visibility
        /// binding resolves against the page's view model.
        /// </summary>
        private static StackLayout CreateSection(Binding isVisibleBinding, View content, string contextPath)
        {
            content.SetBinding(BindableObject.BindingContextProperty, contextPath);
            content.VerticalOptions = LayoutOptions.FillAndExpand;

            var section = new StackLayout();
            section.SetBinding(VisualElement.IsVisibleProperty, isVisibleBinding);
            section.Children.Add(content);
            return section;
        }
    }
}
