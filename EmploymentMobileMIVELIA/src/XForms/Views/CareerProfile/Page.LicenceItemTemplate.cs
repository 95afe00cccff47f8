/*
 * Builds the view for one licence row: a vertical stack holding a horizontal row of two bound
 * labels and a delete button, followed by a one-unit-high dark grey divider. The labels bind to
 * StateAndType and Title on the row's binding context. The button's command comes from the element
 * named "thisPage", and the row item itself is passed as its parameter. Styles, icon text and font
 * are looked up by key, first through the objects in parentValues and then in the application
 * resources. parentValues must be set before LoadDataTemplate runs, because both lookups iterate
 * it.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace Employment.Mobile.MIVELIA.XForms.Views.CareerProfile
{
	public partial class Page : Employment.Mobile.MIVELIA.XForms.Views.Common.BaseContentPage
	{
		private sealed partial class LicenceItemTemplate {
			/// <summary>
			/// Searched in array order by both lookups, so an earlier entry's resource or name wins
			/// over a later one.
			/// </summary>
			internal object[] parentValues;
			internal object LoadDataTemplate ()
			{
				var layout = new StackLayout ();
				// Each call gives the new row root its own fresh name scope.
				NameScope.SetNameScope (layout, new NameScope ());
				layout.SetValue (StackLayout.OrientationProperty, StackOrientation.Vertical);

				var stackLayout = new StackLayout ();
				stackLayout.SetValue (StackLayout.OrientationProperty, StackOrientation.Horizontal);
				stackLayout.SetValue (Xamarin.Forms.Layout.PaddingProperty, new Thickness (5.0));

				var labelsStackLayout = new StackLayout ();
				labelsStackLayout.SetValue (StackLayout.OrientationProperty, StackOrientation.Vertical);
				labelsStackLayout.SetValue (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);

				var stateAndTypeLabel = new Label ();
				stateAndTypeLabel.SetBinding (Label.TextProperty, new Binding ("StateAndType"));
				stateAndTypeLabel.Style = (Style)FindResource ("listViewCellTitle");
				stateAndTypeLabel.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
				stateAndTypeLabel.SetValue (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
				labelsStackLayout.Children.Add (stateAndTypeLabel);

				var titleLabel = new Label ();
				titleLabel.SetBinding (Label.TextProperty, new Binding ("Title"));
				titleLabel.Style = (Style)FindResource ("listViewCellSubTitle");
				labelsStackLayout.Children.Add (titleLabel);
				stackLayout.Children.Add (labelsStackLayout);

				var deleteButton = new Button ();
				deleteButton.Text = (string)FindResource ("fa-trash-o");
				deleteButton.FontFamily = (OnPlatform<string>)FindResource ("FontAwesome");
				deleteButton.Style = (Style)FindResource ("standardBlueButton");
				deleteButton.SetValue (VisualElement.WidthRequestProperty, 30.0);
				deleteButton.SetValue (VisualElement.HeightRequestProperty, 30.0);
				deleteButton.SetValue (View.HorizontalOptionsProperty, LayoutOptions.End);
				deleteButton.SetValue (View.VerticalOptionsProperty, LayoutOptions.Center);
				// The command source is resolved by name through the parent scopes, not from the
				// row's binding context, so the delete command lives on the page while each row
				// supplies only its item.
				deleteButton.SetBinding (Button.CommandProperty, new Binding ("DeleteCareerProfileItem", source: FindReference ("thisPage")));
				// "." binds to the whole binding context, so the command receives the licence item
				// shown in this row.
				deleteButton.SetBinding (Button.CommandParameterProperty, new Binding ("."));
				deleteButton.SetValue (AutomationProperties.IsInAccessibleTreeProperty, (bool?)true);
				deleteButton.SetValue (AutomationProperties.NameProperty, "Delete License");
				stackLayout.Children.Add (deleteButton);
				layout.Children.Add (stackLayout);

				var boxView = new BoxView ();
				boxView.SetValue (VisualElement.HeightRequestProperty, 1.0);
				boxView.SetValue (VisualElement.BackgroundColorProperty, Color.DarkGray);
				boxView.SetValue (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
				layout.Children.Add (boxView);
				return layout;
			}

			/// <summary>
			/// Skips entries that are not VisualElements or have no Resources. A key found nowhere
			/// throws, so a missing style fails while the row is being built.
			/// </summary>
			object FindResource (string key)
			{
				foreach (var parent in parentValues) {
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out var value))
						return value;
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out var appValue))
					return appValue;
				throw new KeyNotFoundException ($"StaticResource not found for key {key}");
			}

			object FindReference (string name)
			{
				foreach (var parent in parentValues) {
					if (parent is BindableObject bindable) {
						// An element with no name scope yields null through ?. and is skipped
						// rather than throwing.
						var value = NameScope.GetNameScope (bindable)?.FindByName (name);
						if (value != null)
							return value;
					}
				}
				throw new KeyNotFoundException ($"Can not find the object referenced by {name}");
			}
		}
	}
}
