using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.CMS;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Models;
using Xamarin.Essentials;

namespace Employment.Mobile.Base.Portable
{
	public static class HtmlHelper
	{
		/// <summary>
		/// The list is rebuilt on every read, so it picks up the current AppMetaData values and
		/// platform. The mobile.css targets resolve to an absolute URL by replacing "/api" in the
		/// service URI with the file path.
		/// </summary>
		private static List<HrefReplacement> _hrefReplacements => new List<HrefReplacement>()
		{
			new HrefReplacement() { Replace = new List<string>() { "{{AppMetaData.Current.JobActiveUrl}}", "{{AppMetaData.Current.JobSearchUrl}}" }, With = AppMetaData.Current.JobActiveUrl },
			new HrefReplacement() { Replace = new List<string>() { "target=\"_blank\"", "target='_blank'" }, With = string.Empty, ShouldEvaluate = () => DeviceInfo.Platform == DevicePlatform.Android },
			new HrefReplacement() { Replace = new List<string>() { "href=\"styles/mobile.css\"", "href='styles/mobile.css'" }, With = $"href=\"{AppMetaData.Current.BaseServiceUri.Replace("/api", AppMetaData.Current.BaseFilePath)}styles/mobile.css\"", ShouldEvaluate = () => DeviceInfo.Platform == DevicePlatform.iOS },
			new HrefReplacement() { Replace = new List<string>() { "href=\"styles/mobile2.css\"", "href='styles/mobile2.css'" }, With = $"href=\"{AppMetaData.Current.BaseServiceUri.Replace("/api", AppMetaData.Current.BaseFilePath)}styles/mobile2.css\"", ShouldEvaluate = () => DeviceInfo.Platform == DevicePlatform.iOS },
		};

		/// <summary>
		/// Applies the replacements in list order. Null or empty input is returned unchanged.
		/// </summary>
		public static string PerformKnownUrlReplacements(string htmlContent)
		{
			if (!string.IsNullOrEmpty(htmlContent))
			{
				//Just some replacements to make it app specific...
				foreach (var replacement in _hrefReplacements)
				{
					if (replacement.ShouldReplace(htmlContent))
					{
						htmlContent = replacement.ReplaceContent(htmlContent);
					}
				}
			}
			return htmlContent;
		}

		/// <summary>
		/// Indicates that the current html contains the known device viewport tag
		/// </summary>
		public static bool HasDeviceViewPortMetaTag(string html)
		{
			return !string.IsNullOrEmpty(html) && html.Contains(DeviceViewportMetaTag, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// This method adds / removes a viewport tag to any html if required
		/// </summary>
		public static string InjectDeviceViewPortSimple(string html, bool addViewport)
		{
			if (!string.IsNullOrEmpty(html))
			{
				var containsViewprt = HasDeviceViewPortMetaTag(html);
				if (addViewport)
				{
					if (!containsViewprt)
					{
						// Prepends the tag at the start of the document, not inside a head
						// element.
						html = $"{DeviceViewportMetaTag}{html}";
					}
				}
				else
				{
					if (containsViewprt)
					{
						// Removal matches only this exact tag text, ignoring case. Any other
						// viewport tag stays.
						html = html.Replace(DeviceViewportMetaTag, string.Empty, StringComparison.InvariantCultureIgnoreCase);
					}
				}
			}
			return html;
		}

		/// <summary>
		/// This method will first detect whether the string passed, is a valid html structure or not.
		/// 1. If the html does not contain any html tags, the content will be enclosed within a standard html,head,body
		/// structure
		/// 2. If the html contains the <html> then the meta tag will be injected within the head or a new head region
		/// will be created should one not be defined
		/// 3. If the html contains a <html></html> tag pair, the meta tag will be injected into the head or a new head created
		/// 4. If the html does not contain a viewport, it will be injected within
		/// </summary>
		public static string InjectDeviceViewPort(string html)
		{
			// if the html doesn't contain and html tags, just wrap it in an html, head, body and add a viewport meta tag. Nothing more to do...
			var containsHtml = ContainsHtmlTags(html, "html");
			var containsHead = ContainsHtmlTags(html, "head");
			var containsBody = ContainsHtmlTags(html, "body");
			// Without html or body tags, the content becomes the body of the standard template,
			// which already carries the viewport tag.
			if (!containsHtml &&
				!containsBody)
			{
				return PerformReplacements(new List<KeyValuePair<string, string>>() {
					new KeyValuePair<string,string>( "Head", string.Empty),
					new KeyValuePair<string,string>( "Body", html)
				});
			}

			// Here html is present but head is not, so a head holding the viewport tag is inserted
			// straight after the opening html tag.
			if (containsHtml &&
				!containsHead)
			{
				var htmlIndex = html.IndexOf("<html", StringComparison.OrdinalIgnoreCase);
				if (htmlIndex != -1)
				{
					var htmlEnd = html.IndexOf(">", htmlIndex + "<html".Length, StringComparison.OrdinalIgnoreCase);
					if (htmlEnd != -1)
					{
						//Inject a head tag in the html tag
						return html.Insert(htmlEnd + 1, $"<head>{DeviceViewportMetaTag}</head>");
					}
				}
			}
			else if (containsHtml && containsHead)
			{
				//Need to inject the device viewport within the head of the html
				var meta = GetHtmlTagSimple(html, "meta");

				// Only the first meta tag is returned by GetHtmlTagSimple, so a viewport tag
				// further down is not seen and a second one gets added.
				if (!meta.Any(a => a.Contains("viewport")))
				{
					//Need to inject the device viewport within the head of the tag
					var headIndex = html.IndexOf("<head", StringComparison.OrdinalIgnoreCase);
					if (headIndex != -1)
					{
						var endOfStartTag = html.IndexOf(">", headIndex + "<head".Length, StringComparison.OrdinalIgnoreCase);
						if (endOfStartTag != -1)
						{
							return html.Insert(endOfStartTag + 1, DeviceViewportMetaTag ?? "");
						}
					}
				}
			}
			// A body without an html tag, or a search that fails, returns the input unchanged.
			return html;
		}

		/// <summary>
		/// Given an html fragment and a tag to find, will search over the fragment for all tags of the given
		/// node type and return the entire set of html (opening -> closing tag)
		/// </summary>
		public static List<string> GetHtmlTagSimple(string html, string tag)
		{
			var meta = new List<string>();
			if (ContainsHtmlTags(html, tag))
			{
				var tagIndex = html.IndexOf($"<{tag}", StringComparison.OrdinalIgnoreCase);
				if (tagIndex != -1)
				{
					var end = html.IndexOf($"</{tag}>", tagIndex, StringComparison.OrdinalIgnoreCase);
					if (end != -1)
					{
						end += $"</{tag}>".Length;
					}
					var selfClosingTag = html.IndexOf("/>", tagIndex, StringComparison.OrdinalIgnoreCase);
					if (selfClosingTag != -1)
					{
						selfClosingTag += "/>".Length;
					}
					if (end == -1)
					{
						end = selfClosingTag;
					}

					// When both a closing tag and "/>" exist, the earlier one wins. This keeps a
					// self-closing meta tag from swallowing text up to a later closing tag.
					if (end != -1 || selfClosingTag != -1)
					{
						var tagEnd = selfClosingTag == -1 ? end : Math.Min(end, selfClosingTag);
						meta.Add(html.Substring(tagIndex, tagEnd - tagIndex));
					}
				}
			}
			return meta;
		}

		/// <summary>
		/// Some templates make use of a CMS images embedded into the image string. This method will build a string
		/// that can be understood by the Xamarin webview.
		/// </summary>
		/// <param name="htmlContent">htmlContent to be replaced with the correct image details</param>
		public static async Task<string> ParseAndDownloadHtmlForCMSImages(string htmlContent)
		{
			// Both services come from the IoC container and must be registered before this runs.
			var fileService = ServiceFactory.Resolve<FileService>();
			var cmsService = ServiceFactory.Resolve<ICMSService>();
			// Each result is the media path between "/content/images/" and the closing quote of
			// the src. For example, `<img src="/content/images/a.png">` yields
			// "/content/images/a.png".
			var imageTags = HtmlHelper.FindNodesInTemplate(htmlContent, "<img src=\"/content/images/", "\">", "/content/images/", "\"");
			foreach (var fullTag in imageTags)
			{
				var publishedMedia = await cmsService.GetPublishedMedia(fullTag);
				// Falls back to the embedded placeholder image when the media has no device file
				// name, or when it is neither a web URL nor a file that exists.
				var filename = "Employment.Mobile.MIVELIA.Portable.Files.images.no_image_available.png";
				if (!string.IsNullOrEmpty(publishedMedia?.UniqueFileNameOnDevice))
				{
					if (HtmlHelper.IsValidUrl(publishedMedia.UniqueFileNameOnDevice) ||
						fileService.ExistsExplicit(publishedMedia?.UniqueFileNameOnDevice))
					{
						filename = publishedMedia.UniqueFileNameOnDevice;
					}
				}
				// This replaces every occurrence of the path, not only the one in the tag found.
				htmlContent = htmlContent.Replace(fullTag, filename);
			}
			return htmlContent;
		}

		/// <summary>
		/// This functionality uses regex to replace html tags with specific values
		/// </summary>
		/// <param name="html">html content to replce</param>
		/// <param name="nodes">the given name value pairs ot replace in the html</param>
		public static string ReplaceHtmlTags(string html, List<KeyValuePair<string, string>> nodes)
		{
			foreach (var node in nodes)
			{
				html = ReplaceHtmlTag(html, node.Key, node.Value);
			}
			return html;
		}

		/// <summary>
		/// This functionality uses regex to replace an html tag (that can be obtained from GetHtmlTag) with a given string
		/// </summary>
		/// <param name="html">html to perform the update on</param>
		/// <param name="node">tag to replace</param>
		/// <param name="replacement">the replacement string.</param>
		public static string ReplaceHtmlTag(string html, string node, string replacement)
		{
			// The node is treated as a regular expression, so its special characters must be
			// escaped by the caller.
			return Regex.Replace(html, node, replacement, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Given a query string, extract the key-value pair and return it in a
		/// dictionary.
		/// </summary>
		public static Dictionary<string, string> ParseQueryString(string queryString)
		{
			var parameters = new Dictionary<string, string>();
			// Keys are case-sensitive. A repeated key makes Dictionary.Add throw, and a null input
			// throws.
			var pairs = queryString.Split('&');
			foreach (var pair in pairs)
			{
				// A value containing "=" keeps only the part before its second "=". For example,
				// "a=b=c" gives "b".
				var parts = pair.Split('=');
				var value = parts.Count() > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
				parameters.Add(parts[0], value);
			}
			return parameters;
		}

		/// <summary>
		/// Given a query string, extract the key-value pair and return it in a
		/// dictionary.
		/// </summary>
		public static Dictionary<string, string> ParseQueryStringCaseInsensitive(string queryString)
		{
			// Keys are compared ignoring case, so "Id" and "id" together throw. A pair with no "="
			// stores a null value.
			var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var pairs = queryString.Split('&');
			foreach (var pair in pairs)
			{
				var parts = pair.Split('=');
				parameters.Add(parts.ElementAtOrDefault(0), WebUtility.UrlDecode(parts.ElementAtOrDefault(1)));
			}
			return parameters;
		}

		/// <summary>
		/// Inspects an given content for a given starting node, and returns the
		/// entire node up until the searchEndValue. The returned dictionary will hold the
		/// opening tag as the key, and the entire node as the value.
		/// 
		/// ~NOTE~
		/// This will only work for nodes that are not self closing and will only take into account
		/// a one level HTML node.
		/// 
		/// for example if you wanted to get a div based element you need to pass in the argumetns as such:
		/// 
		/// content = "<div></div>";
		/// startNode = "<div>";
		/// endingNode = "</div>";
		/// selectStart ="";
		/// selectEnd ="";
		/// </summary>
		/// <param name="content">HTML content to search through</param>
		/// <param name="startNode">Starting node (e.g &lt;div class='mivelia-ads... ')</param>
		/// <param name="endingNode">Ending Node evaluation (e.g &lt;/div&gt;)</param>
		/// <param name="selectStart">node evaluation to perform to extract the opening node (e.g. '&lt;')</param>
		/// <param name="selectEnd">node evaluation to perform to extract the opening node (e.g. '&gt;')</param>
		public static List<string> FindNodesInTemplate(string content, string startNode, string endingNode, string selectStart = "", string selectEnd = "")
		{
			var nodes = new List<string>();
			// Initialize the dictionary with all start location as indexes
			var indexes = HtmlHelper.AllIndexesOf(content, startNode);

			foreach (var index in indexes)
			{
				// Finds the first end marker after the start. Nested nodes of the same kind are
				// not handled.
				var toIndex = content.IndexOf(endingNode, index + 1, StringComparison.Ordinal);
				if (toIndex != -1)
				{
					//Include the search phrase that was looked for in the results
					toIndex += endingNode.Length;
					var nodeDetail = content.Substring(index, toIndex - index);

					//We need to get only partial results,ao we need to now perform some
					//re-manipulation to pull out decent values
					var startIndex = 0;
					var endIndex = nodeDetail.Length;
					if (!string.IsNullOrEmpty(selectStart))
					{
						// If selectStart or selectEnd is not found, IndexOf returns -1 and the
						// Substring call below throws.
						startIndex = nodeDetail.IndexOf(selectStart, StringComparison.Ordinal);
					}
					if (!string.IsNullOrEmpty(selectEnd))
					{
						endIndex = nodeDetail.IndexOf(selectEnd, startIndex + 1, StringComparison.Ordinal);
					}
					nodes.Add(nodeDetail.Substring(startIndex, endIndex - startIndex));
				}
			}
			return nodes;
		}

		/// <summary>
		/// Performs search over the given input string and returns all indexes for the value searched
		/// </summary>
		/// <param name="input">input to search against</param>
		/// <param name="value">value to search</param>
		public static List<int> AllIndexesOf(string input, string value)
		{
			var indexes = new List<int>();
			if (!string.IsNullOrEmpty(input))
			{
				var index = 0;
				while (true)
				{
					// An empty value would loop forever, because the index never advances.
					index = input.IndexOf(value, index, StringComparison.Ordinal);
					if (index == -1)
						break;

					indexes.Add(index);
					// Skips past each match, so overlapping occurrences are not counted. Searching
					// "aa" in "aaa" gives only 0.
					index += value.Length;
				}
			}
			return indexes;
		}

		/// <summary>
		/// This method will take in an html structure, a tagname and the value to replace
		/// 
		/// e.g.
		/// 
		///     <a href="#" id="quetionnaireRef">{AssetText}</a>
		/// 
		/// To find the string you would pass in {AssestText}, but you need to specify the tag in the interest of replacing the entire tag structure.
		/// 
		/// For example:     ReplaceHtml("<a href="#" id="quetionnaireRef">{AssetText}</a>", "AssetText", "Studies", false) will result in :
		/// 
		///     <a href="#" id="quetionnaireRef">Studies</a>
		/// </summary>
		/// <param name="content">content with the value to find / replace</param>
		/// <param name="nodeName">the value to find in the content</param>
		/// <param name="nodeValue">the value to replace the found value with</param>
		/// <param name="ignoreNodeValue">Flag that determines whether to ignore / use the nodeValue parameter</param>
		public static string ReplaceTemplateWithValue(string content, string nodeName, string nodeValue, bool ignoreNodeValue = false)
		{
			// The interpolation produces "{nodeName}", for example "{Body}".
			var searchFor = $"{{{nodeName}}}";
			var searchAttribute = $" id=\"{nodeName}\"";
			// The double-quoted id attribute is tried first. The single-quoted form is used only
			// when the double-quoted one is absent.
			if (!content.Contains(searchAttribute))
			{
				searchAttribute = $" id='{nodeName}'";
			}

			// A whitespace-only value counts as empty, which hides the element.
			if (nodeValue != null && nodeValue.Trim() == string.Empty)
			{
				nodeValue = string.Empty;
			}


			// The non-short-circuit "|" is used here, but both sides are plain booleans, so the
			// result is the same as "||".
			if (!string.IsNullOrEmpty(nodeValue) | ignoreNodeValue)
			{
				if (!ignoreNodeValue)
				{
					// A value may hold placeholders of its own, filled by later replacements.
					content = content.Replace(searchFor, nodeValue);
				}
				//Need to make it visible
				content = content.Replace($"{searchAttribute} style='display:none'", searchAttribute);
			}
			else
			{
				// A null value removes the placeholder, because string.Replace treats a null
				// replacement as empty.
				content = content.Replace(searchFor, nodeValue);
				//Need to hide it
				content = content.Replace(searchAttribute, $"{searchAttribute} style='display:none'");
			}
			return content;
		}

		public static string RemoveHtmlCharacters(string inputString, string replaceCharacter)
		{
			if (string.IsNullOrEmpty(inputString))
				return inputString;

			if (inputString.IndexOf('<') < 0 && inputString.IndexOf('>') < 0)
				return inputString;

			// An unclosed "<" at the end cuts off everything from it onward. For example,
			// "a<b>c<d" becomes "a<b>c", which then gives "acc" when the replacement is "c".
			if (inputString.LastIndexOf('<') > inputString.LastIndexOf('>'))
				inputString = inputString.Substring(0, inputString.LastIndexOf('<'));

			return _htmlReplaceRegex.Replace(inputString, replaceCharacter);
		}

		private static readonly Regex _htmlReplaceRegex = new Regex("<[^>]*>");

		public static string FormatIntoParagraphs(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			// Need to standardise on new lines
			text = text.Replace("\r", "\n");

			// A single Replace pass reduces "\n\n" to "\n", but a run of three or more breaks can
			// still leave a blank paragraph. Since "\r\n" first becomes "\n\n", it collapses to
			// one break.
			if (text.Contains("\n\n"))
				text = text.Replace("\n\n", "\n");

			// Encoding happens before the p tags are added, so only user text is escaped.
			text = WebUtility.HtmlEncode(text);

			return "<p>" + text.Replace("\n", "</p><p>") + "</p>";
		}

		public static string FormatPhoneUrl(this string phoneNumber)
		{
			if (string.IsNullOrEmpty(phoneNumber))
				return string.Empty;

			// UrlEncode turns spaces into "+" and "+" into "%2B" in the tel link.
			return "<a href='tel:" + WebUtility.UrlEncode(phoneNumber) + "'>" + WebUtility.HtmlEncode(phoneNumber) + "</a>";
		}

		public static string FormatWebsiteToUrl(this string weburl, string urlText)
		{
			if (string.IsNullOrEmpty(weburl))
				return string.Empty;

			if (!weburl.Contains(":") || !HasWebScheme(weburl))
				weburl = "http://" + weburl;

			return "<a href=\"" + WebUtility.HtmlEncode(weburl) + "\" target=\"_blank\">" + WebUtility.HtmlEncode(urlText) + "</a>";
		}

		private static bool HasWebScheme(string url)
		{
			return Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
				(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		public static string FormatWebsiteToUrl(this string weburl)
		{
			return FormatWebsiteToUrl(weburl, weburl);
		}

		public static string FormatEmailUrl(this string email)
		{
			if (string.IsNullOrEmpty(email))
				return string.Empty;

			return "<a href=\"mailto:" + WebUtility.HtmlEncode(email) + "\">" + WebUtility.HtmlEncode(email) + "</a>";
		}

		public static bool IsValidEmailAddress(string sEmailAddress)
		{
			// The top-level domain must be 2 to 4 letters, so longer ones such as ".travel" fail.
			// A null address throws.
			var Expression = new Regex(@"^([a-zA-Z0-9_\+\-\.\']+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");

			var Match = Expression.Match(sEmailAddress);
			return Match.Success;
		}

		public static bool IsValidUrl(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out var uriResult))
			{
				if (uriResult.Scheme == "http" || uriResult.Scheme == "https")
				{
					return !uriResult.Host.EndsWith(".", StringComparison.Ordinal);
				}
			}
			return false;
		}

		/// <summary>
		/// Given a Key-Value pair dictionary, will transform the pairs into a querystring that
		/// includes queryStringKey=value parameter structures. It will also
		/// 
		/// This function is primarily for generating a query string that can be passed to a native
		/// app scheme Uri (.e.g. "careerquiz://careerquiz/careerquiz?querystring"
		/// </summary>
		public static string ConvertDictionaryToQueryString(Dictionary<string, string> dictionary)
		{
			// Both keys and values are URL-encoded. Order follows dictionary enumeration.
			var items = dictionary.Select(item => $"{WebUtility.UrlEncode(item.Key)}={WebUtility.UrlEncode(item.Value)}").ToList();
			return String.Join("&", items);
		}

		/// <summary>
		/// This method will take replace all nodes in the template with the data provided.
		/// For example ("Body","Hello World") will result in {Body} being replaced with "Hello World"
		/// </summary>
		/// <param name="toReplace">Key original value Valud = Content to replace it with</param>
		public static string PerformReplacements(List<KeyValuePair<string, string>> toReplace)
		{
			var template = GetHtmlTemplate();

			foreach (var replace in toReplace)
			{
				template = ReplaceTemplateWithValue(template, replace.Key, replace.Value);
			}
			return template;
		}

		/// <summary>
		/// Generic template containing
		/// </summary>
		public static string GetHtmlTemplate()
		{
			return $@"<html>
    <head>
        {DeviceViewportMetaTag}
        {{Head}}
    </head>
    <body>
        {{Body}}
    </body>
</html>";
		}

		public static readonly string DeviceViewportMetaTag = "<meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/>";

		public static bool IsQueryString(string queryString)
		{
			const string validQuerystringSplitter = "&";
			const string singleQuerystringParameterSplitter = "=";
			// Only the first parameter's name is checked for spaces. Any "=" makes the string
			// count as a query string unless that first name has a space.
			if (queryString.Contains('='))
			{
				var querystringParameters = queryString.TrimStart('?').Split(new[] { validQuerystringSplitter }, StringSplitOptions.RemoveEmptyEntries);
				for (var i = 0; i < querystringParameters.Length; i++)
				{
					var parameter = querystringParameters[i].Split(new[] { singleQuerystringParameterSplitter }, StringSplitOptions.RemoveEmptyEntries);
					var identifier = parameter[0];

					if (identifier.Contains(' '))
						return false;

					break;
				}
				return true;
			}
			return false;

		}

		/// <summary>
		/// This is a convenience method for determining whether a provided string
		/// is html
		/// </summary>
		public static bool ContainsHtmlTags(string text, string tags = "")
		{
			if (string.IsNullOrEmpty(tags))
			{
				// An empty tag list falls back to the app's full list of valid tags, separated by
				// "|".
				tags = Constants.ValidHTMLTags;
			}

			return containsHtmlTags(text, tags);
		}

		/// <summary>
		/// Determines whethjer the tag is found in the the text
		/// </summary>
		static bool containsHtmlTag(string text, string tag)
		{
			// Tags match with or without attributes. "<html>", "<br/>" and "<html lang='en'>"
			// all match.
			var pattern = $@"<\s*{tag}(\s[^>]*)?\/?>";
			return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Will evaluate whether the provided string contains an html tag defined in
		/// the provided list of tags
		/// </summary>
		static bool containsHtmlTags(string text, string tags)
		{
			return tags.Split('|').Select(x => new { tag = x, hastag = containsHtmlTag(text, x) }).Where(x => x.hastag).Any();
		}
	}
}
