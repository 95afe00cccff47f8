/*
 * Builds the row template for the career profile list. Each row binds two labels to the item's
 * industry and occupation descriptions, and adds a trash-icon button whose command comes from the
 * page, with the row's item as its parameter. A one-unit-high gray separator ends each row.
 * Styles, icon text and font come from GetStaticResource, which checks the page's resources before
 * the application's and throws if neither has the key.
 */
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
	public partial class Page : BaseContentPage
	{
		private DataTemplate CreateCareerProfileItemTemplate()
		{
			// The factory runs each time the list creates a row's content, so every row gets its
			// own controls and repeats the resource lookups.
			return new DataTemplate(() =>
			{
				var industryLabel = new Label
				{
					Style = (Style)GetStaticResource("listViewCellTitle")
				};
				industryLabel.SetBinding(Label.TextProperty, "IndustryDescription");

				var occupationLabel = new Label
				{
					Style = (Style)GetStaticResource("listViewCellSubTitle")
				};
				occupationLabel.SetBinding(Label.TextProperty, "OccupationDescription");

				var descriptionLayout = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Padding = new Thickness(10d, 5d)
				};
				descriptionLayout.Children.Add(industryLabel);
				descriptionLayout.Children.Add(occupationLabel);

				var deleteButton = new Button
				{
					Text = (string)GetStaticResource("fa-trash-o"),
					FontFamily = (OnPlatform<string>)GetStaticResource("FontAwesome"),
					Style = (Style)GetStaticResource("standardBlueButton"),
					WidthRequest = 30d,
					HeightRequest = 30d,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center
				};
				// Binds to the page's view model (thisPage) rather than the row, because each row's
				// BindingContext is the list item; the command lives on the page's view model.
				deleteButton.SetBinding(Button.CommandProperty, new Binding("DeleteCareerProfileItem", source: thisPage));
				// Path "." binds to the row's BindingContext itself, so the command receives the
				// whole list item.
				deleteButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
				AutomationProperties.SetIsInAccessibleTree(deleteButton, true);
				AutomationProperties.SetName(deleteButton, "Delete Occupation");

				var rowLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(5d)
				};
				// The description stack expands to take the free width, which pushes the fixed 30
				// by 30 button to the right end.
				rowLayout.Children.Add(descriptionLayout);
				rowLayout.Children.Add(deleteButton);

				var separator = new BoxView
				{
					HeightRequest = 1d,
					BackgroundColor = Color.DarkGray,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				var itemLayout = new StackLayout
				{
					Orientation = StackOrientation.Vertical
				};
				itemLayout.Children.Add(rowLayout);
				itemLayout.Children.Add(separator);

				return itemLayout;
			});
		}

		private object GetStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return value;
			}
			// Falls back to application-wide resources when the page lacks the key; a key present
			// in both resolves to the page's value.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
