using System;
using dotMorten.Xamarin.Forms;
using Employment.Mobile.MIVELIA.XForms.Converters;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.Jobs;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSeekerDashboard;
using Xamarin.Forms;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;

namespace Employment.Mobile.MIVELIA.XForms.Views.Jobs
{
	public partial class JobSearchAdvancedPage : BaseContentPage
	{
		private AutoSuggestBox asbJobKeywords;
		private Button btnJobSearch;

		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			Title = "Advanced search";
			BindingContext = new JobSearchAdvancedVM();

			Resources.Add(StyleSheet.FromResource("Assets/styles.css", typeof(JobSearchAdvancedPage).Assembly));
			Resources.Add(LoadAssetDictionary("colors.xaml"));
			Resources.Add(LoadAssetDictionary("styles.xaml"));
			Resources.Add(LoadAssetDictionary("fonts.xaml"));
			Resources.Add(LoadAssetDictionary("icons.xaml"));
			Resources.Add("ItemTappedConverter", new ItemTappedEventArgsConverter());
			Resources.Add("NegateBooleanConverter", new NegateBooleanConverter());
			Resources.Add("HtmlLabelConverter", new HtmlLabelConverter());

			var switchJobLabel = new Style(typeof(Label));
			switchJobLabel.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 200d });
			switchJobLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
			switchJobLabel.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			switchJobLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			Resources.Add("SwitchJobLabel", switchJobLabel);

			var fieldLabel = new Style(typeof(Label));
			fieldLabel.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 120d });
			fieldLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
			fieldLabel.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			fieldLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			fieldLabel.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
			Resources.Add("FieldLabel", fieldLabel);

			var sectionLabel = new Style(typeof(Label));
			sectionLabel.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
			sectionLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
			sectionLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
			sectionLabel.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			sectionLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			sectionLabel.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
			Resources.Add("SectionLabel", sectionLabel);

			var fieldPicker = new Style(typeof(Picker));
			fieldPicker.Setters.Add(new Setter { Property = Picker.TitleColorProperty, Value = Color.SlateGray });
			fieldPicker.Setters.Add(new Setter { Property = Picker.TextColorProperty, Value = Color.SlateGray });
			fieldPicker.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5, 0, 0, 0) });
			Resources.Add("FieldPicker", fieldPicker);

			var pageLayout = new StackLayout
			{
				BackgroundColor = (Color)GetStaticResource("LightSilverColor"),
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10)
			};

			var formLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			formLayout.Children.Add(CreateSectionLabel("Search details"));
			formLayout.Children.Add(CreateSeparator());

			var keywordsLayout = new StackLayout
			{
				Margin = new Thickness(5, 0, 0, 0),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill,
				Spacing = 0,
				HeightRequest = 40
			};

			asbJobKeywords = new AutoSuggestBox
			{
				StyleId = "asbJobKeywords",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				PlaceholderText = "Enter job title or keyword",
				TextColor = Color.Black,
				PlaceholderTextColor = Color.Gray
			};
			asbJobKeywords.SetBinding(AutoSuggestBox.TextProperty, "JobTitleOrKeywords");
			asbJobKeywords.TextChanged += JobKeyword_TextChanged;
			asbJobKeywords.QuerySubmitted += JobKeyword_QuerySubmitted;
			asbJobKeywords.SuggestionChosen += JobKeyword_SuggestionChosen;
			keywordsLayout.Children.Add(asbJobKeywords);

			var clearKeywordsLabel = CreateClearIcon("Tap to clear Job Title or Keywords field");
			clearKeywordsLabel.Margin = new Thickness(0, 0, 5, 0);
			var clearKeywordsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			clearKeywordsTap.Tapped += OnClearKeywordsTap;
			clearKeywordsLabel.GestureRecognizers.Add(clearKeywordsTap);
			keywordsLayout.Children.Add(clearKeywordsLabel);

			keywordsLayout.Children.Add(new Label
			{
				Style = (Style)GetStaticResource("SwitchJobLabel"),
				HorizontalOptions = LayoutOptions.End,
				Text = "Exact match",
				WidthRequest = 80
			});

			var exactMatchSwitch = new Switch
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			exactMatchSwitch.SetBinding(Switch.IsToggledProperty, "ExactWords");
			keywordsLayout.Children.Add(exactMatchSwitch);
			formLayout.Children.Add(keywordsLayout);

			var locationLayout = new StackLayout
			{
				Margin = new Thickness(5, 0, 0, 0),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill,
				Spacing = 0,
				HeightRequest = 40
			};

			var locationFieldLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Margin = Device.RuntimePlatform == Device.Android ? new Thickness(2, 0) : new Thickness(0)
			};

			var locationLabel = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
			};
			locationLabel.SetBinding(Label.TextProperty, "LocationText");
			locationLabel.SetBinding(Label.TextColorProperty, "LocationTextColor");
			var locationTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			locationTap.SetBinding(TapGestureRecognizer.CommandProperty, "GetLocationsCommand");
			locationLabel.GestureRecognizers.Add(locationTap);
			locationFieldLayout.Children.Add(locationLabel);

			locationFieldLayout.Children.Add(new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = Color.FromRgb(0xA6, 0xA6, 0xA6)
			});
			locationLayout.Children.Add(locationFieldLayout);

			var clearLocationLabel = CreateClearIcon("Tap to clear Location field");
			var clearLocationTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			clearLocationTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClearLocations");
			clearLocationLabel.GestureRecognizers.Add(clearLocationTap);
			locationLayout.Children.Add(clearLocationLabel);
			formLayout.Children.Add(locationLayout);

			var jobIdLayout = new StackLayout
			{
				Margin = new Thickness(5, 0, 0, 0),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			jobIdLayout.Children.Add(new Label
			{
				Style = (Style)GetStaticResource("FieldLabel"),
				Text = "Job id:"
			});
			var jobIdEntry = new Entry
			{
				Placeholder = "Enter a specific job id",
				Keyboard = Keyboard.Numeric,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center
			};
			jobIdEntry.SetBinding(Entry.TextProperty, "JobId");
			jobIdLayout.Children.Add(jobIdEntry);
			formLayout.Children.Add(jobIdLayout);

			formLayout.Children.Add(CreateSectionLabel("Exclusions"));
			formLayout.Children.Add(CreateSeparator());

			var exclusionsLayout = CreateSwitchRow();
			AddSwitch(exclusionsLayout, "Exclude commission jobs", "ExcludeCommission");
			AddSwitch(exclusionsLayout, "Exclude business opportunities or self employment jobs", "ExcludeBusiness");
			formLayout.Children.Add(exclusionsLayout);

			var resultExclusionsLayout = CreateSwitchRow();
			AddSwitch(resultExclusionsLayout, "Exclude similar results", "ExcludeSimilar");
			AddSwitch(resultExclusionsLayout, "Exclude other job boards", "ExcludeExternal");
			formLayout.Children.Add(resultExclusionsLayout);

			formLayout.Children.Add(CreateSectionLabel("Industry and Occupation"));
			formLayout.Children.Add(CreateSeparator());

			var occupationSelector = new OccupationSelector();
			occupationSelector.SetBinding(BindableObject.BindingContextProperty, "OccupationSelector");
			formLayout.Children.Add(occupationSelector);

			formLayout.Children.Add(CreateSectionLabel("Job types and conditions"));
			formLayout.Children.Add(CreateSeparator());
			formLayout.Children.Add(CreatePicker("SpecialVacancyTypes", "SelectedSpecialVacancyType", "Select Special Vacancy type"));
			formLayout.Children.Add(CreatePicker("SalaryTypes", "SelectedSalaryType", "Select Pay conditions"));
			formLayout.Children.Add(CreatePicker("WorkTypes", "SelectedWorkType", null));
			formLayout.Children.Add(CreatePicker("TenureTypes", "SelectedTenureType", null));

			formLayout.Children.Add(CreateSectionLabel("Jobs open for"));
			formLayout.Children.Add(CreateSeparator());
			formLayout.Children.Add(CreatePicker("JobAges", "SelectedJobAge", null));

			pageLayout.Children.Add(new ScrollView { Content = formLayout });

			btnJobSearch = new Button
			{
				StyleId = "btnJobSearch",
				Text = "Search",
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = 200,
				HeightRequest = 35,
				VerticalOptions = LayoutOptions.End,
				Style = (Style)GetStaticResource("standardBlueButton")
			};
			if (Device.RuntimePlatform == Device.Android)
			{
				btnJobSearch.FontSize = 15;
			}
			else if (Device.RuntimePlatform == Device.iOS)
			{
				btnJobSearch.FontSize = 14;
			}
			btnJobSearch.SetBinding(Button.CommandProperty, "JobSearchCommand");
			pageLayout.Children.Add(btnJobSearch);

			Content = new ContentView { Content = pageLayout };
		}

		private static ResourceDictionary LoadAssetDictionary(string fileName)
		{
			var dictionary = new ResourceDictionary();
			dictionary.SetAndLoadSource(new Uri("../../Assets/" + fileName, UriKind.RelativeOrAbsolute), "Assets/" + fileName, typeof(JobSearchAdvancedPage).Assembly, null);
			return dictionary;
		}

		private object GetStaticResource(string key)
		{
			if (Resources.TryGetValue(key, out var value))
			{
				return value;
			}
			return Application.Current.Resources[key];
		}

		private Label CreateSectionLabel(string text)
		{
			return new Label
			{
				Text = text,
				Style = (Style)GetStaticResource("SectionLabel")
			};
		}

		private static BoxView CreateSeparator()
		{
			return new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = Color.Black,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
		}

		private Label CreateClearIcon(string automationName)
		{
			var label = new Label
			{
				Text = (string)GetStaticResource("fa-times-circle"),
				FontFamily = (OnPlatform<string>)GetStaticResource("FontAwesome"),
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = Color.Transparent,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HeightRequest = 16,
				WidthRequest = 20,
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.Gray
			};
			AutomationProperties.SetName(label, automationName);
			return label;
		}

		private static StackLayout CreateSwitchRow()
		{
			return new StackLayout
			{
				Margin = new Thickness(5, 0, 0, 0),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
		}

		private void AddSwitch(StackLayout row, string text, string togglePath)
		{
			row.Children.Add(new Label
			{
				Style = (Style)GetStaticResource("SwitchJobLabel"),
				Text = text
			});
			var toggle = new Switch
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			toggle.SetBinding(Switch.IsToggledProperty, togglePath);
			row.Children.Add(toggle);
		}

		private Picker CreatePicker(string itemsPath, string selectedPath, string title)
		{
			var picker = new Picker
			{
				Style = (Style)GetStaticResource("FieldPicker"),
				ItemDisplayBinding = new Binding("Description")
			};
			picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
			picker.SetBinding(Picker.SelectedItemProperty, selectedPath);
			if (title != null)
			{
				picker.Title = title;
			}
			return picker;
		}
	}
}
