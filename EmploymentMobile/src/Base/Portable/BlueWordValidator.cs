/*
 * Reports inappropriate words in a text. Validate first replaces each whole-word, case-insensitive
 * occurrence of an identified (acceptable) word with a space. It then collects every remaining
 * match of the unacceptable words. Both lists are trimmed, escaped and joined into regex
 * alternations.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Employment.Mobile.Base.Portable
{
	public class BlueWordValidator
	{
		public const string BlueWordError = "Contains words that are deemed inappropriate. These words are: {0}";

		private readonly List<string> unacceptableWords;
		private readonly List<string> identifiedWords;

		public BlueWordValidator(List<string> unacceptableWords, List<string> identifiedWords)
		{
			this.unacceptableWords = unacceptableWords;
			this.identifiedWords = identifiedWords;
		}

		public List<string> Validate(string text)
		{
			var result = new List<string>();
			if (!string.IsNullOrEmpty(text) && unacceptableWords != null && identifiedWords != null)
			{
				// \b(REGEX OF WORDS THAT ARE ACCEPTABLE...test|test)\b
				var sb = new StringBuilder();
				sb.Append("\\b(");
				for (var i = 0; i < identifiedWords.Count; i++)
				{
					var str = identifiedWords[i]?.Trim();
					if (!string.IsNullOrEmpty(str))
					{
						// The prefix \b( is three characters, so any greater length means a word
						// is already present and a separator is needed; after "cat" the builder
						// holds \b(cat, length 7.
						if (sb.Length > 3)
						{
							sb.Append("|");
						}
						sb.Append(Regex.Escape(str));
					}
				}
				sb.Append(")\\b");

				//Remove all that we can identify that is an acceptable word
				text = Regex.Replace(text,
					sb.ToString(),
					" ",
					RegexOptions.IgnoreCase | RegexOptions.Singleline);

				// (REGEX OF WORDS THAT ARE UNACCEPTABLE...test|test|word something)
				sb = new StringBuilder();
				sb.Append("(");
				for (var i = 0; i < unacceptableWords.Count; i++)
				{
					var str = unacceptableWords[i]?.Trim();
					if (!string.IsNullOrEmpty(str))
					{
						if (sb.Length > 1)
						{
							sb.Append("|");
						}
						sb.Append(Regex.Escape(str));
					}
				}
				// This pattern has no \b, so unacceptable words also match inside longer words
				// unless that word was blanked out above.
				sb.Append(")");

				var matches = Regex.Matches(text,
					sb.ToString(),
					RegexOptions.IgnoreCase | RegexOptions.Singleline);

				foreach (Match match in matches)
				{
					// Duplicates are dropped by exact text, so matches differing only in case are
					// each reported.
					if (!result.Contains(match.Value))
					{
						result.Add(match.Value);
					}
				}
			}
			return result;
		}
	}
}
