/*
 * Builds the online job application page in code: it binds the page to a new ApplyForJobVM, loads
 * the shared stylesheet and the colour, style, font and icon dictionaries, and registers
 * converters, a label style and the question templates. It then stacks headed sections into a
 * scrolling form. Every control binds to the view model by path name, so renaming a view-model
 * property stops that control updating without any error. Small helpers build the repeated
 * caption-and-value rows.
 */
using System;
using System.Reflection;
using Employment.Mobile.MIVELIA.XForms.Converters;
using Employment.Mobile.MIVELIA.XForms.Helpers;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.StyleSheets;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
    // ApplyForJobPage
    [Xamarin.Forms.Xaml.XamlFilePath("XForms/Views/Jobs/ApplyForJobPage.xaml")]
    public partial class ApplyForJobPage : BaseContentPage
    {
        /// <summary>
        /// Resources are registered before any control is built because the helpers and
        /// FindStaticResource look up styles, colours and converters by key while the controls are
        /// being constructed.
        /// </summary>
        private void InitializeComponent()
        {
            var assembly = typeof(ApplyForJobPage).GetTypeInfo().Assembly;

            Title = "Apply Online";
            BindingContext = new ApplyForJobVM();

            Resources.Add(StyleSheet.FromResource("Assets/styles.css", assembly));
            Resources.Add(LoadResourceDictionary("../../Assets/colors.xaml", "Assets/colors.xaml", assembly));
            Resources.Add(LoadResourceDictionary("../../Assets/styles.xaml", "Assets/styles.xaml", assembly));
            Resources.Add(LoadResourceDictionary("../../Assets/fonts.xaml", "Assets/fonts.xaml", assembly));
            Resources.Add(LoadResourceDictionary("../../Assets/icons.xaml", "Assets/icons.xaml", assembly));
            Resources.Add("ItemTappedConverter", new ItemTappedEventArgsConverter());
            Resources.Add("NegateBooleanConverter", new NegateBooleanConverter());
            Resources.Add("HtmlLabelConverter", new HtmlLabelConverter());

            var fieldLabelStyle = new Style(typeof(Label));
            fieldLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            fieldLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            fieldLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            fieldLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            fieldLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Resources.Add("FieldLabelStyle", fieldLabelStyle);

            var questionTextTemplate = CreateQuestionTextTemplate();
            Resources.Add("questionTextContentView", questionTextTemplate);

            var questionYesNoTemplate = CreateQuestionYesNoTemplate();
            Resources.Add("questionYesNoContentView", questionYesNoTemplate);

            var questionSelectChoiceTemplate = CreateQuestionSelectChoiceTemplate();
            Resources.Add("questionSelectChoiceContentView", questionSelectChoiceTemplate);

            var applyForJobDataTemplateSelector = new ApplyForJobDataTemplateSelector
            {
                QuestionYesNoTemplate = questionYesNoTemplate,
                QuestionTextTemplate = questionTextTemplate,
                QuestionSelectChoiceTemplate = questionSelectChoiceTemplate
            };
            Resources.Add("applyForJobDataTemplateSelector", applyForJobDataTemplateSelector);

            var form = new StackLayout
            {
                BackgroundColor = (Color)FindStaticResource("LightSilverColor"),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10)
            };
            form.SetBinding(VisualElement.IsVisibleProperty, "DisplayForm");

            form.Children.Add(CreateHeading("Job details"));
            form.Children.Add(CreateJobDetailRow("Title:", "VacancyTitle"));
            form.Children.Add(CreateJobDetailRow("Vacancy Id:", "VacancyId"));
            form.Children.Add(CreateJobDetailRow("Location:", "VacancyFullAddress"));

            form.Children.Add(CreateHeading("Personal Information"));
            form.Children.Add(new Label { Text = "Select the personal information you want displayed with your application." });
            form.Children.Add(CreatePersonalInfoRow("Name:", "Name", "SendName", null));
            form.Children.Add(CreatePersonalInfoRow("Home phone number:", "HomePhone", "SendHomePhone", "CanToggleSendHomePhone"));
            form.Children.Add(CreatePersonalInfoRow("Mobile phone number:", "MobilePhone", "SendMobilePhone", "CanToggleSendMobilePhone"));
            form.Children.Add(CreatePersonalInfoRow("Other phone number:", "OtherPhone", "SendOtherPhone", "CanToggleSendOtherPhone"));
            form.Children.Add(CreatePersonalInfoRow("Email:", "Email", "SendEmail", "CanToggleSendEmail"));

            form.Children.Add(CreateHeading("Attachments"));

            var careerProfileRow = CreateRow();
            careerProfileRow.Children.Add(CreateFieldLabel("Include your Career Profile:"));
            var careerProfileSwitch = new Switch { HorizontalOptions = LayoutOptions.Center };
            careerProfileSwitch.SetBinding(Switch.IsToggledProperty, "IncludeCareerProfile");
            careerProfileRow.Children.Add(careerProfileSwitch);
            form.Children.Add(careerProfileRow);

            var resumeRow = CreateRow();
            resumeRow.Children.Add(CreateFieldLabel("Include a resume:"));
            var resumePicker = new Picker
            {
                Title = "Select a resume",
                ItemDisplayBinding = new Binding("Title"),
                WidthRequest = 190,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            resumePicker.SetBinding(Picker.ItemsSourceProperty, "Resumes");
            resumePicker.SetBinding(Picker.SelectedItemProperty, "SelectedResume");
            resumePicker.SetBinding(VisualElement.IsVisibleProperty, "HasResumes");
            resumeRow.Children.Add(resumePicker);
            var addResumeLabel = new Label
            {
                FontSize = 12d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            addResumeLabel.SetBinding(Label.FormattedTextProperty, new Binding("AddAResumeText", converter: (IValueConverter)Resources["HtmlLabelConverter"], converterParameter: "12.0"));
            addResumeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasResumes", converter: (IValueConverter)Resources["NegateBooleanConverter"]));
            resumeRow.Children.Add(addResumeLabel);
            form.Children.Add(resumeRow);

            var coverLetterRow = CreateRow();
            coverLetterRow.SetBinding(VisualElement.IsVisibleProperty, "HasCoverLetters");
            coverLetterRow.Children.Add(CreateFieldLabel("Include a cover letter:"));
            var coverLetterPicker = new Picker
            {
                Title = "Select a cover letter",
                ItemDisplayBinding = new Binding("Title"),
                WidthRequest = 190,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            coverLetterPicker.SetBinding(Picker.ItemsSourceProperty, "CoverLetters");
            coverLetterPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCoverLetter");
            coverLetterRow.Children.Add(coverLetterPicker);
            form.Children.Add(coverLetterRow);

            var questionsSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            questionsSection.SetBinding(VisualElement.IsVisibleProperty, "HasQuestions");
            questionsSection.Children.Add(CreateHeading("Questions for applicants"));
            questionsSection.Children.Add(new Label { Text = "Please answer the questions. If successful, you may be required to produce evidence" });
            var questionsView = new CollectionView
            {
                ItemTemplate = applyForJobDataTemplateSelector,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                SelectionMode = SelectionMode.None,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always
            };
            questionsView.SetBinding(ItemsView.ItemsSourceProperty, "Questions");
            questionsView.SetBinding(VisualElement.HeightRequestProperty, "QuestionsHeight");
            questionsSection.Children.Add(questionsView);
            form.Children.Add(questionsSection);

            form.Children.Add(CreateHeading("Conditions of Use"));
            var conditionsWebView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 1000,
                HeightRequest = 80
            };
            conditionsWebView.SetBinding(WebView.SourceProperty, "HtmlWebViewSource");
            conditionsWebView.Navigating += webviewNavigating;
            form.Children.Add(conditionsWebView);

            form.Children.Add(CreateAgreementRow("Read and agree to the Conditions of Use", "AcceptedTermsAndConditions"));
            form.Children.Add(CreateAgreementRow("Read and agree to the Privacy Notice", "AcceptedPrivacyConditions"));

            var sendButton = new Button
            {
                Text = "Send application",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindStaticResource("standardBlueButton"),
                HeightRequest = 35,
                WidthRequest = 150
            };
            sendButton.SetBinding(Button.CommandProperty, "SubmitApplication_Touch");
            sendButton.SetBinding(VisualElement.IsEnabledProperty, "CanSubmitApplication");
            form.Children.Add(sendButton);

            Content = new ScrollView { Content = form };
        }

        private static ResourceDictionary LoadResourceDictionary(string source, string resourcePath, Assembly assembly)
        {
            var dictionary = new ResourceDictionary();
            // The relative URI and the resource path both name the same asset, and the dictionary
            // is loaded from that resource in the given assembly.
            dictionary.SetAndLoadSource(new Uri(source, UriKind.RelativeOrAbsolute), resourcePath, assembly, null);
            return dictionary;
        }

        private object FindStaticResource(string key)
        {
            // Page-level entries take priority over application-wide ones, and with no current
            // Application the lookup returns null.
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }

        private static Label CreateHeading(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
        }

        private static StackLayout CreateRow()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        private Label CreateFieldLabel(string text)
        {
            // Indexes Resources directly, so FieldLabelStyle must already be registered before any
            // row is built.
            return new Label { Text = text, Style = (Style)Resources["FieldLabelStyle"] };
        }

        private StackLayout CreateJobDetailRow(string caption, string valuePath)
        {
            var row = CreateRow();
            row.Children.Add(CreateFieldLabel(caption));
            var valueLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            row.Children.Add(valueLabel);
            return row;
        }

        private StackLayout CreatePersonalInfoRow(string caption, string valuePath, string sendPath, string canTogglePath)
        {
            var row = CreateRow();
            row.Children.Add(CreateFieldLabel(caption));

            var valueLabel = new Label
            {
                Style = (Style)Resources["FieldLabelStyle"],
                HorizontalOptions = LayoutOptions.Center
            };
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            row.Children.Add(valueLabel);

            var sendSwitch = new Switch { HorizontalOptions = LayoutOptions.Center };
            sendSwitch.SetBinding(Switch.IsToggledProperty, sendPath);
            // A null path leaves the switch permanently disabled while it still shows its bound
            // value; the Name row passes null, so SendName is displayed but cannot be changed
            // here.
            if (canTogglePath == null)
                sendSwitch.IsEnabled = false;
            else
                sendSwitch.SetBinding(VisualElement.IsEnabledProperty, canTogglePath);
            row.Children.Add(sendSwitch);
            return row;
        }

        private static StackLayout CreateAgreementRow(string text, string acceptedPath)
        {
            var row = CreateRow();
            row.Children.Add(new Label { Text = text, HorizontalOptions = LayoutOptions.StartAndExpand });
            var acceptedSwitch = new Switch { HorizontalOptions = LayoutOptions.Center };
            // Toggling writes back to the bound acceptance property, since Switch.IsToggled binds
            // two-way by default.
            acceptedSwitch.SetBinding(Switch.IsToggledProperty, acceptedPath);
            row.Children.Add(acceptedSwitch);
            return row;
        }
    }
}
