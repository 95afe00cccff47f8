/*
 * Builds the visual tree for one education history row: a column of three labels bound to the row
 * item's Type, Title and Year, a delete button to its right, and a thin separator underneath. Each
 * call creates new controls, so rows never share instances. The delete button reaches a command on
 * the enclosing Page's binding context and sends its own row's item as the parameter.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using Employment.Mobile.MIVELIA.XForms.Views.Common;
using Employment.Mobile.MIVELIA.XForms.VMs.CareerProfile;

namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
	public partial class Page : BaseContentPage
	{
		private sealed partial class EducationHistoryItemTemplate
		{
			internal object LoadDataTemplate()
			{
				var itemLayout = new StackLayout
				{
					Orientation = StackOrientation.Vertical
				};

				var rowLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(5d)
				};

				// FillAndExpand makes the label column take the leftover row width, which pushes
				// the delete button to the right edge.
				var detailsLayout = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				var typeLabel = new Label();
				typeLabel.SetBinding(Label.TextProperty, new Binding("Type"));
				typeLabel.SetDynamicResource(VisualElement.StyleProperty, "listViewCellTitle");
				detailsLayout.Children.Add(typeLabel);

				var titleLabel = new Label();
				titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
				titleLabel.SetDynamicResource(VisualElement.StyleProperty, "listViewCellSubTitle");
				detailsLayout.Children.Add(titleLabel);

				var yearLabel = new Label();
				yearLabel.SetBinding(Label.TextProperty, new Binding("Year"));
				// Unlike the two labels above, this one is styled by style class rather than by a
				// dynamic resource key.
				yearLabel.StyleClass = new List<string> { "listViewCellDescription" };
				detailsLayout.Children.Add(yearLabel);

				rowLayout.Children.Add(detailsLayout);

				var deleteButton = new Button();
				// The button's text and its font both come from resources, so the icon it shows
				// depends on both keys resolving.
				deleteButton.SetDynamicResource(Button.TextProperty, "fa-trash-o");
				deleteButton.SetDynamicResource(Button.FontFamilyProperty, "FontAwesome");
				deleteButton.SetDynamicResource(VisualElement.StyleProperty, "standardBlueButton");
				deleteButton.VerticalOptions = LayoutOptions.Center;
				deleteButton.WidthRequest = 30d;
				deleteButton.HeightRequest = 30d;
				deleteButton.HorizontalOptions = LayoutOptions.End;
				// The command is looked up on the enclosing Page's view model, not on the row's
				// item, because the item's binding context holds only entry data; the trash button
				// therefore needs an ancestor binding to reach DeleteCareerProfileItem.
				deleteButton.SetBinding(Button.CommandProperty, new Binding("DeleteCareerProfileItem", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(Page))));
				// The "." path binds to the row's whole binding context, so the command receives
				// the item object itself.
				deleteButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
				AutomationProperties.SetIsInAccessibleTree(deleteButton, true);
				// The button shows only an icon, so this name is what assistive technology
				// announces.
				AutomationProperties.SetName(deleteButton, "Delete Education History Item");
				rowLayout.Children.Add(deleteButton);

				itemLayout.Children.Add(rowLayout);

				// A one-unit-high dark gray line that spans the row and separates it from the
				// next.
				var separator = new BoxView
				{
					HeightRequest = 1d,
					BackgroundColor = Color.DarkGray,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				itemLayout.Children.Add(separator);

				return itemLayout;
			}
		}
	}
}
