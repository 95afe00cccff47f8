/*
 * Static Android UI helpers. They cover colour lookup across API levels and turning an HTML string
 * into a Spanned with unordered lists flattened into bullet lines. They also hide the soft
 * keyboard when a touch lands outside the focused EditText, configure an action bar with a custom
 * view, and highlight or make clickable every occurrence of a substring in a TextView. The helpers
 * share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Employment.Mobile.Base.AndroidUI.Utilities;
using Employment.Mobile.Base.Portable;
using Serilog;

namespace Employment.Mobile.Base.AndroidUI
{
	public static class UIExtension
	{
		public static Color GetColor(Android.Content.Context context, int resId)
		{
			// Lollipop and later go through ContextCompat, which returns an int wrapped in Color.
			// Older versions use Resources.GetColor directly.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				return new Color(Android.Support.V4.Content.ContextCompat.GetColor(context, resId));
			}
			else
			{
				return context.Resources.GetColor(resId);
			}
		}

		/// <summary>
		/// Returns an Android compatible Spanned with the contents of Html
		/// </summary>
		/// <param name="html">Html as a string</param>
		/// <returns>Spanned object compatible with Android Text</returns>
		public static ISpanned FromHtml(string html)
		{
			ISpanned spanned;
			// Null, empty or whitespace-only input returns null, so callers must handle a null
			// Spanned.
			if (string.IsNullOrWhiteSpace(html))
			{
				return null;
			}

			var shtml = html;
			List<KeyValuePair<string, string>> tagReplaces = new List<KeyValuePair<string, string>>();

			tagReplaces.Add(new KeyValuePair<string, string>("<b>", "<strong>"));
			tagReplaces.Add(new KeyValuePair<string, string>("</b>", "</strong>"));

			// Rewrites every <b> and </b> tag to <strong> and </strong> before any list handling.
			html = HtmlHelper.ReplaceHtmlTags(shtml, tagReplaces);

			if (HtmlHelper.ContainsHtmlTags(html, "ul"))
			{
				// Neither regex uses Singleline mode, so '.' does not match newlines and a list
				// whose markup spans lines is left unreplaced. The lazy match also ends a <ul> at
				// its first </ul>.
				Regex ulRegex = new Regex(@"<ul.*?>(.*?)</ul>");
				Regex liRegex = new Regex(@"<li.*?>(.*?)</li>");

				var ulMatches = ulRegex.Matches(html);
				if (ulMatches.Any())
				{
					foreach (Match ulMatch in ulMatches)
					{
						string listText = string.Empty;
						if (ulMatch.Groups.Count >= 2)
						{
							// Each list becomes two line breaks followed by one bullet line per
							// item. For example, <ul><li>A</li><li>B</li></ul> becomes <br/><br/>
							// &#149;   A<br/> &#149;   B<br/>.
							listText = "<br/><br/>";

							var UlContents = ulMatch.Groups[1].Value; // these are the matches all the <li> tags inside the <ul>

							var liMathces = liRegex.Matches(UlContents);

							if (liMathces.Any())
							{
								foreach (Match itemMatch in liMathces)
								{
									if (itemMatch.Groups.Count >= 2)
									{
										var itemText = itemMatch.Groups[1].Value; // this is the text inside the <li>
										listText = listText + " &#149;   " + itemText + "<br/>";
									}
								}
							}
						}

						Log.Verbose("UIExtension.FromHtml: Replacing list:" + ulMatch.Value + " with text based list:" + listText);
						// string.Replace swaps every identical copy of this list markup, not only
						// the matched one.
						html = html.Replace(ulMatch.Value, listText);
					}
				}
			}

			// API 24 and later pass the legacy mode flag; older versions call the obsolete
			// single-argument overload.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
			{
				spanned = Android.Text.Html.FromHtml(html, FromHtmlOptions.ModeLegacy);
			}
			else
			{
#pragma warning disable CS0618 // Type or member is obsolete

				spanned = Android.Text.Html.FromHtml(html);
#pragma warning restore CS0618 // Type or member is obsolete

			}

			return spanned;
		}

		public static void HideSoftkeyboardWhileTouch(this Activity activity, MotionEvent ev)
		{
			// Acts only on a touch-down while an EditText has focus. The raw screen coordinates
			// are compared with the focused view's global visible rectangle.
			if (ev.Action == MotionEventActions.Down && activity.CurrentFocus is EditText)
			{
				var view = activity.CurrentFocus;
				var touchCoordinates = new Rect();
				view.GetGlobalVisibleRect(touchCoordinates);

				if (!touchCoordinates.Contains((int)ev.RawX, (int)ev.RawY))
				{
					view.ClearFocus();
					activity.ExtensionHideSoftKeyboard(view);
				}
			}
		}

		/// <summary>
		/// Enables the up arrow and hides the title. The home icon is shown only below Lollipop.
		/// The given view is placed as a full-width custom view, vertically centred and aligned
		/// right.
		/// </summary>
		public static void SetUpCustomctionBar(this Activity activity, View view)
		{
			activity.ActionBar.SetDisplayHomeAsUpEnabled(true);

			if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
			{
				activity.ActionBar.SetDisplayShowHomeEnabled(true);
			}
			else
			{
				activity.ActionBar.SetDisplayShowHomeEnabled(false);
			}

			activity.ActionBar.SetDisplayShowTitleEnabled(false);
			activity.ActionBar.SetDisplayUseLogoEnabled(true);
			activity.ActionBar.SetCustomView(view, new ActionBar.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, GravityFlags.CenterVertical | GravityFlags.Right));
			activity.ActionBar.SetDisplayShowCustomEnabled(true);
		}

		public static void SetHighLightedText(TextView textView, string textToHighlight, Action<View> onTouchListener = null)
		{
			string strUpper = textView.Text;
			// This first search only decides whether the loop runs at all; -1 skips it.
			int startPos = strUpper.IndexOf(textToHighlight, StringComparison.Ordinal);

			Android.Text.SpannableString wordtoSpan = new Android.Text.SpannableString(textView.Text);

			// Each search restarts one character after the last match, so overlapping occurrences
			// are all marked. For example, "aa" in "aaa" is found at 0 and 1. Matching is ordinal
			// and case-sensitive.
			for (int startIndex = 0; startIndex < strUpper.Length && startPos != -1; startIndex = startPos + 1)
			{
				startPos = strUpper.IndexOf(textToHighlight, startIndex, StringComparison.Ordinal);

				if (startPos == -1)
				{
					break;
				}

				// Without a listener, each match gets a background colour. With a listener, it
				// gets a coloured, underlined clickable span, and LinkMovementMethod is set so the
				// TextView delivers the clicks.
				if (onTouchListener == null)
				{
					wordtoSpan.SetSpan(new BackgroundColorSpan(ColorResources.GetColorResource("#3796F3")), startPos, startPos + textToHighlight.Length, SpanTypes.ExclusiveExclusive);
					// The same SpannableString is reassigned after every match, so the TextView
					// ends up with all spans applied.
					textView.TextFormatted = wordtoSpan;
				}
				else
				{
					var clickable = new MyClickableSpan();
					clickable.Click += onTouchListener;
					clickable.Color = ColorResources.GetColorResource("#3796F3");
					wordtoSpan.SetSpan(clickable, startPos, startPos + textToHighlight.Length, SpanTypes.ExclusiveExclusive);
					textView.TextFormatted = wordtoSpan;
					textView.MovementMethod = new LinkMovementMethod();
				}
			}
		}

		/// <summary>
		/// Forwards clicks to the Click delegate with the clicked view. It also forces the chosen
		/// colour and an underline when drawn, over the base link styling.
		/// </summary>
		private class MyClickableSpan : ClickableSpan
		{
			public Action<View> Click;
			public Color Color;

			public override void OnClick(View widget)
			{
				Click?.Invoke(widget);
			}

			public override void UpdateDrawState(TextPaint ds)
			{
				base.UpdateDrawState(ds);
				ds.Color = Color;
				ds.UnderlineText = true;
			}
		}
	}
}
