using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Services.Interface;
using Newtonsoft.Json.Linq;
using Serilog;

namespace Employment.Mobile.Base.Portable.Helpers
{
	/// <summary>
	/// Static helpers shared across the app. The stopwatch table and the random generators are
	/// static state, and nothing here locks them, so callers on several threads share the same
	/// instances.
	/// </summary>
	public static class Utilities
	{
		#region Static Services

		/// <summary>
		/// Gets the service that will be used to track events to
		/// </summary>
		/// <value>The track service.</value>
		private static ITrackService _trackService => ServiceFactory.Resolve<ITrackService>();

		/// <summary>
		/// Gets the service that will be used for navigation
		/// </summary>
		/// <value>The navigation service</value>
		private static INavigationService _navigationService => ServiceFactory.Resolve<INavigationService>();

		#endregion

		#region Dialer

		/// <summary>
		/// Opens the specified phone number in the dialer on the device and tracks an event with the reason.
		/// </summary>
		/// <param name="phoneNumber">Phone number.</param>
		/// <param name="screen">Which screen the number was called from.</param>
		/// <param name="reasonForCall">Reason for call.</param>
		/// <param name="additionalTrackingProperties">Additional tracking properties.</param>
		public static void OpenDialerOnDeviceForNumber(string phoneNumber, string screen, string reasonForCall, Dictionary<string, string> additionalTrackingProperties = null)
		{
			// An empty or null number is ignored, so no tracking event is sent and the dialer is
			// not opened.
			if (!string.IsNullOrEmpty(phoneNumber))
			{
				Log.Verbose($"Utilities.OpenDialerOnDeviceForNumber: Opening Dialer for phone number:{phoneNumber}, triggered from screen:{screen}, for {reasonForCall}");
				// Any key in additionalTrackingProperties that repeats "screen" or
				// "reason_for_call" makes CombineDictionaries throw before the dialer opens.
				_trackService.TrackEvent("Opening_Device_Dialer", Utilities.CombineDictionaries(new Dictionary<string, string>
				{
					{ "screen", screen },
					{ "reason_for_call", reasonForCall }
				}, additionalTrackingProperties));

				_navigationService.StartView(new LinkItem("Phone", $"tel:{phoneNumber}"));
			}
		}

		#endregion

		#region Url Opener

		/// <summary>
		/// Opens the specified url on the device and tracks an event with the reason.
		/// </summary>
		/// <param name="websiteUrl">Website URL.</param>
		/// <param name="screen">The screen the link was triggered from.</param>
		/// <param name="reasonForLink">Reason for link.</param>
		/// <param name="additionalTrackingProperties">Additional tracking properties.</param>
		public static void OpenUrlOnDevice(string websiteUrl, string screen, string reasonForLink, Dictionary<string, string> additionalTrackingProperties = null)
		{
			// An empty or null URL is ignored, so nothing is tracked or opened.
			if (!string.IsNullOrEmpty(websiteUrl))
			{
				Log.Verbose($"Utilities.OpenUrlOnDevice: Opening url :{websiteUrl}, triggered from screen:{screen}, for {reasonForLink}");
				// A key in additionalTrackingProperties that repeats "screen" or "reason_for_lnk"
				// makes CombineDictionaries throw before the link opens.
				_trackService.TrackEvent("Opening_Device_Dialer", Utilities.CombineDictionaries(new Dictionary<string, string>
				{
					{ "screen", screen },
					{ "reason_for_lnk", reasonForLink }
				}, additionalTrackingProperties));

				_navigationService.StartView(new LinkItem("Website", websiteUrl));
			}
		}

		#endregion

		#region Dictionary Helpers

		/// <summary>
		/// Combines two string dictionaries together into a third
		/// </summary>
		/// <returns>The dictionaries.</returns>
		/// <param name="itemsA">Items a.</param>
		/// <param name="itemsB">Items b.</param>
		public static Dictionary<string, string> CombineDictionaries(Dictionary<string, string> itemsA, Dictionary<string, string> itemsB)
		{
			// Null or empty inputs add nothing, so two nulls give an empty dictionary rather than
			// null.
			var returnDictionary = new Dictionary<string, string>();

			if (itemsA != null && itemsA.Any())
			{
				foreach (KeyValuePair<string, string> item in itemsA)
				{
					returnDictionary.Add(item.Key, item.Value);
				}
			}

			if (itemsB != null && itemsB.Any())
			{
				foreach (KeyValuePair<string, string> item in itemsB)
				{
					// Add throws ArgumentException when itemsB repeats a key already taken from
					// itemsA. Duplicates are not overwritten.
					returnDictionary.Add(item.Key, item.Value);
				}
			}

			return returnDictionary;
		}

		#endregion

		#region Paging

		/// <summary>
		/// Divides the specified number by the ceiling, rounding up to the next integer
		/// </summary>
		/// <returns>The ceiling.</returns>
		/// <param name="number">Number.</param>
		/// <param name="ceiling">Ceiling.</param>
		public static int Ceiling(this int number, int ceiling = 10)
		{
			// Integer ceiling division. For example, 25 items in pages of 10 gives (25 + 9) / 10 =
			// 3, and 0 gives 0. A ceiling of 0 throws DivideByZeroException, and a number near
			// int.MaxValue overflows.
			int result = ((number + (ceiling - 1)) / ceiling);
			return result;
		}

		#endregion

		#region Phone Link Helpers

		/// <summary>
		/// Matches numbers with a bracketed area code, such as "(02) 3333 4444". The lookbehind for
		/// "tel:" and the lookahead for "&lt;/a&gt;" keep it from re-wrapping numbers that are
		/// already inside links.
		/// </summary>
		private static readonly Regex phoneNumberWithAreaCode = new Regex(@"(?<!tel:)(?<!\d)\((\d){1,3}\)\s{0,1}(\d){2,4}\s{0,1}(\d){2,4}(\d){2,4}(?!\d)(?!<\/a>)");
		/// <summary>
		/// Matches runs of eight or more digits with no spaces.
		/// </summary>
		private static readonly Regex phoneNumberWithoutSpacesMatchRegex = new Regex(@"(?<!tel:)(?<!\d)(\d){8,}(?!\d)(?!<\/a>)");
		/// <summary>
		/// Matches two to four digit groups separated by optional single spaces. The lookbehind for
		/// "&gt;" skips a number that starts right after a tag, which is where a number inserted by
		/// an earlier pass sits inside its anchor text.
		/// </summary>
		private static readonly Regex phoneNumberWithSpacesMatchRegex = new Regex(@"(?<!tel:)(?<!\d)(?<!>)(\d){2,4}\s{0,1}(\d){2,4}\s{0,1}(\d){2,4}(?!\d)(?!<\/a>)");

		/// <summary>
		/// If the html contains phone numbers they will be converted to links that use the tel: link option
		/// </summary>
		/// <returns>The html to phone number links.</returns>
		/// <param name="html">Html.</param>
		public static string ConvertHtmlToPhoneNumberLinks(this string html)
		{
			if (!string.IsNullOrEmpty(html))
			{
				// Order matters. The area-code pattern runs first so that the later patterns find
				// its digits already wrapped and do not split them into separate links.
				html = phoneNumberWithAreaCode.Replace(html, match =>
				{
					string phoneNumberWithoutFormatting = match.Value
						.Replace(" ", string.Empty)
						.Replace("(", string.Empty)
						.Replace(")", string.Empty);
					return $"<a href='tel:{phoneNumberWithoutFormatting}'>{match.Value}</a>";
				});

				html = phoneNumberWithSpacesMatchRegex.Replace(html, match =>
				{
					return $"<a href='tel:{match.Value.Replace(" ", string.Empty)}'>{match.Value}</a>";
				});

				html = phoneNumberWithoutSpacesMatchRegex.Replace(html, match =>
				{
					return $"<a href='tel:{match.Value.Replace(" ", string.Empty)}'>{match.Value}</a>";
				});
			}

			return html;
		}

		#endregion

		#region Number Formatters

		public static int GetFractionalCount(double num)
		{
			int i = 0;
			// Counts how many decimal places are needed to reproduce num. For example, 1.25 gives
			// 2. A binary value that never rounds back to itself, such as NaN, stops the loop
			// at 15, the most digits Math.Round accepts.
			while (i < 15 && System.Math.Round(num, i) != num)
			{
				i++;
			}
			return i;
		}

		#endregion

		#region Stopwatch utilities

		/// <summary>
		/// Keyed by purpose. Timers are never removed, so each distinct purpose keeps one entry for
		/// the life of the process.
		/// </summary>
		private static readonly Dictionary<string, Stopwatch> _stopWatches = new Dictionary<string, Stopwatch>();

		/// <summary>
		/// Create a new stopwatch if needed with the unique identifier for the purpose.  It can be restarted to restart the timing.
		/// </summary>
		/// <param name="purpose">Purpose.</param>
		public static void StartStopwatch(string purpose = "Generic")
		{
			// Calling this again with the same purpose restarts the timer from zero, so concurrent
			// callers that share a purpose reset each other.
			if (_stopWatches.ContainsKey(purpose))
			{
				// We already have one and are simply restarting it.
				_stopWatches[purpose].Restart();
			}
			else
			{
				// New stopwatch
				_stopWatches[purpose] = new Stopwatch();
				_stopWatches[purpose].Start();
			}
		}

		/// <summary>
		/// Stop the specific stopwatch and return the measured time span
		/// </summary>
		/// <returns>The stopwatch.</returns>
		/// <param name="purpose">Purpose.</param>
		public static string StopStopwatch(string purpose = "Generic")
		{
			// Returns "0" when the purpose is unknown or its timer is already stopped.
			string result = "0";

			if (_stopWatches.ContainsKey(purpose) && _stopWatches[purpose].IsRunning)
			{
				_stopWatches[purpose].Stop();
				TimeSpan elapsed = _stopWatches[purpose].Elapsed;
				// Format is hh:mm:ss.cc, with hundredths taken from milliseconds / 10. Whole days
				// are dropped. For example, 1 minute 2.345 seconds gives "00:01:02.34".
				result = $"{elapsed.Hours:00}:{elapsed.Minutes:00}:{elapsed.Seconds:00}.{elapsed.Milliseconds / 10:00}";
			}
			return result;
		}

		#endregion

		#region Text Handling

		/// <summary>
		/// Converts the first character of a string to upper.
		/// </summary>
		/// <returns>The upper first char.</returns>
		/// <param name="toUpper">Where to upper.</param>
		public static string ToUpperFirstChar(this string toUpper)
		{
			// Null input becomes an empty string rather than null.
			if (string.IsNullOrEmpty(toUpper))
			{
				return string.Empty;
			}

			if (toUpper.Length > 1)
			{
				return toUpper.Substring(0, 1).ToUpperInvariant() + toUpper.Substring(1);
			}

			return toUpper.ToUpperInvariant();
		}

		#endregion

		#region Value Checking

		public static bool IsNumber(this string possibleNumber)
		{
			// Uses the current culture, so decimal and group separators depend on the device
			// locale. This also applies to IsDecimal, IsLong and IsInt.
			return double.TryParse(possibleNumber, out _);
		}

		public static bool IsDecimal(string possibleNumber)
		{
			return decimal.TryParse(possibleNumber, out _);
		}

		public static bool IsLong(this string possibleNumber)
		{
			return long.TryParse(possibleNumber, out _);
		}

		public static bool IsInt(this string possibleNumber)
		{
			return int.TryParse(possibleNumber, out _);
		}

		public static bool IsHex(this string possibleHex)
		{
			// Accepts at most eight hex digits without a "0x" prefix, because the value must fit
			// in an int.
			return int.TryParse(possibleHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _);
		}

		public static bool IsJson(this string input)
		{
			// Throws NullReferenceException on null input, because the extension is invoked on a
			// null receiver.
			input = input.Trim();
			Predicate<string> predicate = (string jsonInput) =>
			{
				try
				{
					// ReSharper disable once UnusedVariable
					JToken jtoken = JToken.Parse(jsonInput);
				}
				catch
				{
					return false;
				}

				return true;
			};

			// The cheap bracket check runs first, so the parse is attempted only for text that
			// looks like an object or array. Bare JSON values such as numbers or strings return
			// false.
			return ((input.StartsWith("{", StringComparison.Ordinal) && input.EndsWith("}", StringComparison.Ordinal))
				|| (input.StartsWith("[", StringComparison.Ordinal) && input.EndsWith("]", StringComparison.Ordinal)))
				&& predicate(input);
		}

		#endregion

		#region Dictionary Handling

		/// <summary>
		/// Given a dictionary and a key, return true if that item exists and has any data
		/// </summary>
		/// <returns><c>true</c>, if has dictionary key with data was thered, <c>false</c> otherwise.</returns>
		/// <param name="dictionary">Dictionary.</param>
		/// <param name="key">Key.</param>
		public static bool HasDictionaryKeyWithData(Dictionary<string, string> dictionary, string key)
		{
			// A key holding only whitespace counts as having no data.
			return dictionary != null && dictionary.ContainsKey(key) && !string.IsNullOrWhiteSpace(dictionary[key]);
		}

		/// <summary>
		/// Given a dictionary and a key, return the value or the supplied default value
		/// </summary>
		/// <returns>The value from dictionary.</returns>
		/// <param name="dictionary">Dictionary.</param>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public static string GetValueFromDictionary(Dictionary<string, string> dictionary, string key, string defaultValue = "")
		{
			if (HasDictionaryKeyWithData(dictionary, key))
			{
				return dictionary[key];
			}

			return defaultValue;
		}
		#endregion

		#region Input string tests / formatters
		/// <summary>
		/// Gets the substring by a method compatible with net standard.
		/// </summary>
		/// <returns>The substring by string.</returns>
		/// <param name="start">Start.</param>
		/// <param name="end">End.</param>
		/// <param name="haystack">Haystack.</param>
		public static string GetSubstringByString(string start, string end, string haystack)
		{
			string result = string.Empty;
			// Both searches start at index 0, so an end marker that occurs before the start marker
			// gives an empty result even if another end marker follows the start.
			int startInt = haystack.IndexOf(start, StringComparison.Ordinal);
			int endInt = haystack.IndexOf(end, StringComparison.Ordinal);

			if (startInt >= 0 && endInt >= 0 && endInt > startInt)
			{
				// Converts endInt to the length of the text between the markers. For example, with
				// start "[" and end "]" in "a[bc]d", startInt is 1 and endInt is 4, giving length
				// 2 and the result "bc".
				endInt = endInt - startInt - start.Length;
				startInt += start.Length;
				result = haystack.Substring(startInt, endInt);
			}

			return result;
		}

		/// <summary>
		/// Returns a substring of a string that handles when the start and length are out of the string bounds.
		/// </summary>
		/// <returns>The substring.</returns>
		/// <param name="data">Data.</param>
		/// <param name="start">Start.</param>
		/// <param name="length">Length.</param>
		public static string GetSubstring(string data, int start, int length)
		{
			// When start equals data.Length this falls through and returns an empty string. A
			// negative start or length still throws.
			if (string.IsNullOrEmpty(data) || data.Length < start)
			{
				return string.Empty;
			}

			// Asking for more than remains returns the tail. For example, ("abc", 1, 10) gives
			// "bc".
			if (data.Length < (start + length))
			{
				return data.Substring(start);
			}

			return data.Substring(start, length);
		}
		#endregion

		#region Percentage Methods

		public static int CalculatePercentage(int currentValue, int totalPossibleValue)
		{
			// A total of zero yields infinity or NaN, and the int cast then gives an undefined
			// value rather than throwing.
			double ratio = ((double)currentValue) / ((double)totalPossibleValue);
			// Math.Round uses banker's rounding, so 12.5 becomes 12 and 13.5 becomes 14.
			return (int)System.Math.Round(ratio * 100);
		}
		#endregion

		#region Stream Methods

		public static byte[] ReadFully(this Stream input)
		{
			// Copies from the current position of input to its end. The caller keeps ownership of
			// input and must dispose it.
			using (MemoryStream ms = new MemoryStream())
			{
				input.CopyTo(ms);
				return ms.ToArray();
			}
		}
		#endregion

		#region View Template Names

		/// <summary>
		/// Given a type will return a string of the same assembly of another class name with
		/// the word "Activity" or "ViewController" at the end
		/// </summary>
		/// <returns></returns>
		/// <param name="type">Type</param>
		public static string GetViewTemplateAssembly(Type type)
		{
			// Produces a format string with {0} in place of the type name. For example,
			// "App.LoginActivity" becomes "App.{0}Activity".
			string templateName = "{0}" + (type.Name.EndsWith("Activity", StringComparison.Ordinal) ? "Activity" : "ViewController");
			// Replace acts on every occurrence of the type name, including any namespace segment
			// that contains the same text.
			return type.AssemblyQualifiedName.Replace(type.FullName, type.FullName.Replace(type.Name, templateName));
		}

		#endregion

		#region UI UX Tasks
		/// <summary>
		/// Given a readyCheck action and an execute action will call the execute when readyCheck returns true.
		/// </summary>
		/// <returns>The when ready.</returns>
		/// <param name="readyCheck">Ready check.</param>
		/// <param name="execute">Execute.</param>
		/// <param name="maxIterations">Max iterations.  If 0 will loop until completion</param>
		/// <param name="checkFrequencyMs">Check frequency ms.</param>
		public static async Task ExecuteWhenReady(Func<bool> readyCheck, Action execute, int maxIterations = 50, int checkFrequencyMs = 50, int initialDelayMs = 0)
		{
			// The shared stopwatch key means overlapping calls restart each other's timing, so the
			// logged duration is only a rough figure.
			Log.Verbose($"Utilities.ExecuteWhenReady: Waiting until condition evaluates to true begun, maxIterations:{maxIterations}, checkFrequencyMs:{checkFrequencyMs}, initialDelayMs:{initialDelayMs}");

			// Begin a stopwatch to see how long it takes for condition
			StartStopwatch($"{nameof(ExecuteWhenReady)}");

			// Initial delay
			if (initialDelayMs > 0)
			{
				await Task.Delay(initialDelayMs);
			}

			int iterations = 0;

			// condition Loop
			// ReSharper disable once LoopVariableIsNeverChangedInsideLoop
			while (!readyCheck() && (maxIterations == 0 || iterations <= maxIterations))
			{
				iterations++;
				await Task.Delay(checkFrequencyMs);
			}

			string stopwatchResults = $"Delay duration: {StopStopwatch($"{nameof(ExecuteWhenReady)}")}";

			// if the amount of iterations is not greater than max, the condition has been reached
			if (maxIterations == 0 || iterations < maxIterations)
			{
				Log.Verbose($"Utilities.ExecuteWhenReady: condition is true, calling execute action, took {iterations} iterations, {stopwatchResults}");
				execute();
			}
			else
			{
				Log.Verbose($"Utilities.ExecuteWhenReady: condition is false, max iterations {maxIterations} exceeded, {stopwatchResults}");
			}
		}

		#endregion

		#region Cache Clearing
		/// <summary>
		/// Clears all caches.  This is to be used when reacting to a memory warning.
		/// </summary>
		public static void ClearAllCaches()
		{
			Log.Verbose("Utilities.ClearAllCaches: Clearing all caches to reduce memory footprint.");
			// Every registered IClearable is cleared, in resolution order. An exception from one
			// stops the rest.
			var cacheClearables = ServiceFactory.ResolveAll<IClearable>();
			if (cacheClearables.Any())
			{
				foreach (object clearable in cacheClearables)
				{
					if (clearable is IClearable clear)
					{
						clear.ClearCache();
					}
				}
			}
		}
		#endregion

		#region Object Helpers

		public static bool DynamicHasProperty(dynamic obj, string propertyName)
		{
			Type objectType = obj.GetType();
			// Reflects over the runtime type's public properties only, with a case-sensitive
			// ordinal name match. A null obj throws.
			return objectType.GetProperties().Any(property => property.Name.Equals(propertyName));
		}

		#endregion

		#region String Matching / Transformations

		/// <summary>
		/// Performs the match by comparing the sanitized strings
		/// </summary>
		/// <returns><c>true</c>, if strings is equal  <c>false</c> otherwise.</returns>
		/// <param name="a">The first string.</param>
		/// <param name="b">The second string.</param>
		public static bool IsEqual(this string a, string b, bool ignoreCase = false)
		{
			// Null and empty strings are treated as equal to each other.
			bool aEmpty = string.IsNullOrEmpty(a);
			bool bEmpty = string.IsNullOrEmpty(b);

			if (aEmpty && bEmpty)
			{
				return true;
			}

			if (aEmpty || bEmpty)
			{
				return false;
			}

			string aSanitized = Sanitize(a);
			string bSanitized = Sanitize(b);

			if (ignoreCase)
			{
				aSanitized = aSanitized.ToLowerInvariant();
				bSanitized = bSanitized.ToLowerInvariant();
			}

			return aSanitized.Equals(bSanitized);
		}

		/// <summary>
		/// Sanitizes (Removes Whitespace) from a string
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="sanitize">Sanitize.</param>
		public static string Sanitize(string sanitize)
		{
			return string.IsNullOrEmpty(sanitize)
				? string.Empty
				: Regex.Replace(sanitize, "[ \n-]", string.Empty).Trim();
		}


		public static string RemoveNonAlphanumeric(this string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}

			// Lowercases first, then turns each non-ASCII-alphanumeric character into a space,
			// then collapses repeated spaces. For example, "Héllo, World!" becomes "h llo world".
			str = str.ToLower();
			Regex regex = new Regex("[^a-zA-Z0-9 ]", RegexOptions.CultureInvariant);

			str = regex.Replace(str, " ");
			str = str.Trim();

			Regex extraSpace = new Regex("[ ]{2,}", RegexOptions.CultureInvariant);
			str = extraSpace.Replace(str, " ");

			return str;
		}

		/// <summary>
		/// Truncates the given text by the passed in length and returns a string therefore.  Always returns if truncated or not
		/// due to the trailing bounds with the text to add back on.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="text">Text.</param>
		/// <param name="length">Length.</param>
		/// <param name="textToAddIfTruncated">Text to add if truncated.</param>
		public static string Truncate(string text, int length = 100, string textToAddIfTruncated = "...")
		{
			if (string.IsNullOrEmpty(text) || length <= 0)
			{
				return string.Empty;
			}

			if (string.IsNullOrEmpty(textToAddIfTruncated))
			{
				textToAddIfTruncated = string.Empty;
			}

			// If the delta is less than the length, just send back the input, truncating would actually increase it.
			if ((text.Length - textToAddIfTruncated.Length) < length)
			{
				return text;
			}

			// To be able to properly handle word breaks, we need to split first then add back on
			var words = new List<string>(text.Split(' '));
			string workingString = string.Empty;

			foreach (string word in words)
			{
				// The leading space of the first word counts toward the budget, and the final Trim
				// removes it, so the result is at most length - 1 characters including the suffix.
				if ((workingString.Length + word.Length + 1 + textToAddIfTruncated.Length) < length)
				{
					workingString = workingString + " " + word;
				}
				else
				{
					// Also reached for a single word longer than the limit, which gives the suffix
					// alone.
					workingString += textToAddIfTruncated;
					break;
				}
			}

			return workingString.Trim();
		}
		#endregion

		#region Random Text Generation

		private static NLipsum.Core.LipsumGenerator _lipsum = new NLipsum.Core.LipsumGenerator();

		public static string GeneratePhone()
		{
			return $"0{GenerateNumbers()} {GenerateNumbers(4)} {GenerateNumbers(4)}";
		}

		public static string GenerateMobile()
		{
			return $"04{GenerateNumbers()} {GenerateNumbers(3)} {GenerateNumbers(4)}";
		}

		public static string GenerateAddress()
		{
			string lvl = RandomBool(0.3) ? $"Level {GenerateNumbers(2)}, " : (RandomBool(0.3) ? $"Suite {GenerateNumbers(3)}, " : string.Empty);
			// The street suffix picks from nested 30% chances, so "cresent" is about 49% likely.
			string streetName = $"{Constants.Random.Next(1, 999)} {RandomWords(1, 4)} {(RandomBool(0.3) ? " street" : (RandomBool(0.3) ? "boulovard" : "cresent"))}";

			return lvl + streetName;
		}

		public static string RandomStateCode()
		{
			return RandomEntryFromList(Constants.AustralianStates).StateCode;
		}

		public static string RandomStateName()
		{
			return RandomEntryFromList(Constants.AustralianStates).StateName;
		}

		public static string GenerateNumbers(int numbers = 1)
		{
			string result = string.Empty;

			for (int i = 0; i < numbers; i++)
			{
				// Each character is a digit from 0 to 9, so leading zeros can occur.
				result = $"{result}{Constants.Random.Next(0, 10)}";
			}

			return result;
		}

		public static string GenerateEmail()
		{
			return GenerateWords() + "@" + GenerateWords() + (RandomBool(0.3) ? ".com.au" : (RandomBool(0.3) ? ".com" : ".gov"));
		}

		public static string GenerateUrl()
		{
			string scheme = RandomBool(0.5) ? "http://" : "https://";
			string host = GenerateWords() + (RandomBool(0.3) ? ".com.au" : (RandomBool(0.3) ? ".com" : ".gov"));
			string path = RandomBool(0.3) ? "/" + GenerateWords() + ".html" : (RandomBool(0.3) ? "/" + GenerateWords() + "/" + GenerateWords() + ".php" : "/");

			return scheme + host + path;
		}

		public static string GenerateWords(int words = 1)
		{
			words = words >= 1 ? words : 1;

			return string.Join(" ", _lipsum.GenerateWords(words));
		}

		public static string GenerateSentences(int sentences = 1, string particle = " ")
		{
			sentences = sentences >= 1 ? sentences : 1;

			return string.Join(particle, _lipsum.GenerateSentences(sentences));
		}

		public static IEnumerable<string> GenerateParagraphs(int? paragraphs = null)
		{
			// Null or values below 1 become a random count from 1 to 3.
			paragraphs = paragraphs >= 1 ? paragraphs : Constants.Random.Next(3) + 1;

			return _lipsum.GenerateParagraphs(paragraphs.Value);
		}

		public static string GenerateCharacters(int characters = 1)
		{
			characters = characters >= 1 ? characters : 1;

			return _lipsum.GenerateCharacters(characters).FirstOrDefault();
		}

		/// <summary>
		/// Generates lorem ipsum formatted html.
		/// </summary>
		/// <param name="paragraphs">How many paragraphs to generate</param>
		/// <param name="injectHtmlTags">Whether to inject random html tags</param>
		/// <returns></returns>
		public static string GenerateHtml(int? paragraphs = null, bool? injectHtmlTags = true)
		{
			string result;

			paragraphs = paragraphs >= 1 ? paragraphs : Constants.Random.Next(3) + 1;
			result = _lipsum.GenerateLipsumHtml(paragraphs.Value);

			// Add some random tags
			if (injectHtmlTags == true)
			{
				List<string> split = new List<string>(result.Split(' '));

				int resultCount = split.Count;
				// If the opportunity for some random bolds, italics or strongs
				if (resultCount > 4)
				{
					List<int> positions = new List<int>();
					// Adds at most one tag per 12 words and at least one. Positions are drawn
					// against the original word count, so insertions shift the later words.
					int counter = Constants.Random.Next((resultCount / 12)) + 1; // Every 12 words gets an added tag minimum of 1

					while (positions.Count < counter)
					{
						int position = Constants.Random.Next(resultCount);
						if (!positions.Contains(position))
						{
							positions.Add(position);
							split.Insert(position, RandomHtmlElement());
						}
					}

					result = string.Join(" ", split);
				}
			}

			return result;
		}

		private static List<string> _randomHtmlElements = new List<string>
		{
			"Call us on <a href='tel:0233334444'>(02) 3333-4444</a>",
			"Email us at <a href='mailto:info@sampleshop.example'>info@sampleshop.example</a>",
			"Visit us at <a href='https://www.google.com'>google.com</a>",
			"<i>I like weasels</i>",
			"<b>I like gophers</b>",
			"<strong>I don't like Flamingos</strong>",
			"<ul><li>List element one</li><li>List element two</li></ul>"
		};

		public static string RandomHtmlElement()
		{
			return RandomEntryFromList(_randomHtmlElements);
		}

		public static DateTime RandomDateTime(DateTime? min = null, DateTime? max = null)
		{
			min = min ?? DateTimeHelper.CurrentDateTime.AddYears(-15);
			max = max ?? DateTimeHelper.CurrentDateTime.AddYears(15);

			TimeSpan range = max.Value - min.Value;

			// The int cast overflows for ranges longer than about 68 years, which turns the count
			// negative and triggers the random fallback below.
			int totalSeconds = (int)range.TotalSeconds;
			if (totalSeconds <= 0)
			{ totalSeconds = Constants.Random.Next(1, int.MaxValue); }

			// Subtracts a random offset from the full range, so the result falls between max and
			// about min, never before min when the range is positive.
			TimeSpan randomizedTimeSpan = TimeSpan.FromSeconds((long)(range.TotalSeconds - Constants.Random.Next(0, totalSeconds)));

			return min.Value.Add(randomizedTimeSpan);
		}

		private static List<string> _randomResourceImages = new List<string>
		{
			"images/TestImage01.jpg", "images/TestImage02.png", "images/TestImage03.jpg", "images/TestImage04.png"
		};

		public static string RandomResourceImage()
		{
			return RandomEntryFromList(_randomResourceImages);
		}

		private static List<string> _fontAwesomeIconCodes = new List<string>
		{
			"\uf19c", "\uf040", "\uf00c", "\uf067", "\uf007", "\uf19d", "\uf0ad", "\uf2c3", "\uf140", "\uf046", "\uf05d", "\uf08e", "\uf071", "\uf0b1", "\uf124", "\uf095", "\uf0f6", "\uf003", "\uf093", "\uf073", "\uf096", "\uf19c", "\uf0ee", "\uf05a"
		};

		public static string RandomFontAwesomeCode()
		{
			return RandomEntryFromList(_fontAwesomeIconCodes);
		}

		public static string RandomWords(int minWords = 1, int maxWords = 10)
		{
			// Random.Next excludes the upper bound, so the default of 1 to 10 yields 1 to 9 words.
			return GenerateWords(Constants.Random.Next(minWords, maxWords));
		}

		public static bool RandomBool(double? chanceOfTrue = 0.5)
		{
			// Uses less-than-or-equal, so a chance of 0 can still return true when NextDouble is
			// exactly 0.
			return Constants.Random.NextDouble() <= Clamp(chanceOfTrue ?? 0.5, 0, 1);
		}

		public static double RandomDouble(double minValue = 0, double maxValue = 1, int decimalPlaces = 2)
		{
			return System.Math.Round((Constants.Random.NextDouble() * (maxValue - minValue)) + minValue, decimalPlaces);
		}
		
		public static T RandomEntryFromList<T>(IEnumerable<T> enumerable)
		{
			if (enumerable == null || !enumerable.Any())
			{
				return default;
			}

			return enumerable.ElementAtOrDefault(Constants.Random.Next(enumerable.Count()));
		}

		public static IEnumerable<T> RandomEntriesFromList<T>(IEnumerable<T> enumerable, int count)
		{
			if (enumerable == null || !enumerable.Any())
			{
				// Returns null rather than an empty sequence, unlike RandomEntryFromList, which
				// returns default for T.
				return null;
			}

			// Reordering by fresh Guids shuffles lazily, so each enumeration of the result
			// produces a different selection.
			return enumerable.OrderBy(arg => Guid.NewGuid()).Take(count);
		}

		public static T RandomEnum<T>()
		{
			var values = Enum.GetValues(typeof(T));
			return (T)values.GetValue(Constants.Random.Next(values.Length));
		}

		public static List<AdwCode> GenerateAdwCodeList(int minNumberOfItems = 2, int maxNumberOfItems = 7, string descriptionPreface = "")
		{
			var adwCodes = new List<AdwCode>();
			// Reuses the parameter as the spread. The count is min + Next(spread) and Next is
			// re-evaluated on every loop check, so the final size is not one fixed draw.
			maxNumberOfItems = System.Math.Max(maxNumberOfItems - minNumberOfItems, 1);
			for (int i = 0; i < Constants.Random.Next(maxNumberOfItems) + minNumberOfItems; i++)
			{
				adwCodes.Add(new AdwCode { Description = descriptionPreface + RandomWords(3, 10) });
			}

			return adwCodes;
		}

		/// <summary>
		/// Clamps and int to the passed in bounds
		/// </summary>
		/// <returns>The clamped value.</returns>
		/// <param name="value">Value.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Max.</param>
		public static int Clamp(int value, int min = int.MinValue, int max = int.MaxValue)
		{
			return (value < min) ? min : (value > max) ? max : value;
		}

		/// <summary>
		/// Clamps a double to the passed in bounds
		/// </summary>
		/// <returns>The clamped value.</returns>
		/// <param name="value">Value.</param>
		/// <param name="min">Minimum.</param>
		/// <param name="max">Max.</param>
		public static double Clamp(double value, double min = double.MinValue, double max = double.MaxValue)
		{
			return (value < min) ? min : (value > max) ? max : value;
		}

		/// <summary>
		/// Clamps a float value.
		/// </summary>
		/// <returns>The clamp.</returns>
		/// <param name="value">Value.</param>
		public static float Clamp(float value, float min = float.MinValue, float max = float.MaxValue)
		{
			return (value < min) ? min : (value > max) ? max : value;
		}
		#endregion
	}
}
