using System;
using System.Collections.Generic;
using System.Linq;
using Employment.Mobile.MIVELIA.XForms.Effects;
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
	/// <summary>
	/// Marks an invalid field with a dark red border and adds a matching label to the nearest
	/// StackLayout.
	/// </summary>
	public class BasicErrorStyle : IErrorStyle
	{
		Color _textErrorColor = Color.DarkRed;

		public void ShowError(View view, View validationTarget, string message)
		{
			//We would effectively need to use SetBorderColor followed by SetHasBorderEffect
			BorderEffect.SetBorderColor(view, _textErrorColor);
			BorderEffect.SetHasBorderEffect(view, true);

			//Since View.Parent.Parent would not work when view is used within a frame, we must  use these conditions to know set the stacklayout
			StackLayout outerStackLayout = null;

			// An explicit validationTarget takes precedence over the view's parent. When neither
			// is a StackLayout, only the border is shown.
			if (validationTarget is StackLayout)
			{
				outerStackLayout = validationTarget as StackLayout;
			}
			else if (view.Parent is StackLayout)
			{
				outerStackLayout = view.Parent as StackLayout;            
			}

			// Skips adding the label when one with the same text already exists, so repeated
			// validation does not stack copies.
			if (!String.IsNullOrEmpty(message) && outerStackLayout != null && !outerStackLayout.Children.Any(a =>
			{
				Label label = a as Label;
				// A Label whose Text is null never matches the message.
				return label != null && String.Equals(label.Text, message);
			}))
			{
				outerStackLayout.IsVisible = true;
				outerStackLayout.Children.Add(new Label { Text = message, TextColor = _textErrorColor, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.StartAndExpand });
			}

			Log.Verbose($"{nameof(BasicErrorStyle)}.{nameof(ShowError)}: Displaying validation error for field {view}");
		}

		public void RemoveError(View view, View validationTarget)
		{
			BorderEffect.SetHasBorderEffect(view, false);

			//Since View.Parent.Parent would not work when view is used within a frame, we must  use these conditions to know set the stacklayout
			StackLayout outerStackLayout = null;

			if (validationTarget is StackLayout)
			{
				outerStackLayout = validationTarget as StackLayout;
			}
			else if (view.Parent is StackLayout)
			{
				outerStackLayout = view.Parent as StackLayout;
			}

			// Removes only the last red label, so one call clears one message. The layout is
			// hidden only if it is left with no children at all.
			if (outerStackLayout != null && RemoveErrorLabel(outerStackLayout))
			{
				var children = outerStackLayout.Children;

				if (children == null || !children.Any())
					outerStackLayout.IsVisible = false;
			}

			Log.Verbose($"{nameof(BasicErrorStyle)}.{nameof(RemoveError)}: Removing validation error for field {view}");
		}

		bool RemoveErrorLabel(StackLayout stackLayout)
		{
			bool errorLabelRemoved = false;
			// The red text color is the marker that tells error labels apart from ordinary labels.
			var lastLabel = stackLayout.Children.OfType<Label>().LastOrDefault();

			if (lastLabel != null && lastLabel.TextColor == _textErrorColor)
			{
				stackLayout.Children.Remove(lastLabel);
				errorLabelRemoved = true;
			}

			return errorLabelRemoved;
		}
	}
}
