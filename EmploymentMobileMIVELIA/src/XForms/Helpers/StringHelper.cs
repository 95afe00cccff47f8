using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Employment.Mobile.SystemPortable.Helpers
{
    /// <summary>
    /// Text helpers for the Forms pages: estimating how many rows a text takes in a list cell, and
    /// writing numbers in words.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Width of a list row's text in device-independent units, on a phone and on a tablet.
        /// </summary>
        private const int PhoneRowWidth = 360;
        private const int TabletRowWidth = 720;

        private static readonly string[] _ones =
        {
            "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen"
        };
        private static readonly string[] _tens = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

        public static int RowCount(string text, string separator, int maxLines, bool isTablet, int averageCharacterWidth, int changeThreshold)
        {
            return RowCount(text, new List<string> { separator }, maxLines, isTablet, averageCharacterWidth, changeThreshold);
        }

        /// <summary>
        /// Estimates the rows a text takes. Separators that are blank (" ") are word breaks, where a
        /// row may wrap; others (such as "&lt;br&gt;") start a new row. A row holds the row width
        /// divided by averageCharacterWidth, less changeThreshold characters (room for the row's
        /// icons). HTML tags take no room. Empty text takes 0 rows, any other text at least
        /// maxLines.
        /// </summary>
        public static int RowCount(string text, List<string> separators, int maxLines, bool isTablet, int averageCharacterWidth, int changeThreshold)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            int rowWidth = isTablet ? TabletRowWidth : PhoneRowWidth;
            int charactersPerRow = Math.Max(1, rowWidth / Math.Max(1, averageCharacterWidth) - changeThreshold);
            var rowBreaks = (separators ?? new List<string>()).Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
            var pieces = rowBreaks.Any() ? text.Split(rowBreaks, StringSplitOptions.None) : new[] { text };

            int rows = pieces.Sum(piece => WrappedRows(Regex.Replace(piece, "<[^>]*>", string.Empty), charactersPerRow));
            return Math.Max(maxLines, rows);
        }

        /// <summary>
        /// Rows that word wrapping gives a text, where a word too long for a row is split.
        /// </summary>
        private static int WrappedRows(string text, int charactersPerRow)
        {
            int rows = 0;
            int used = 0;
            foreach (var word in text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (used > 0 && used + 1 + word.Length <= charactersPerRow)
                {
                    used += 1 + word.Length;
                    continue;
                }

                rows += (word.Length + charactersPerRow - 1) / charactersPerRow;
                used = word.Length % charactersPerRow == 0 ? charactersPerRow : word.Length % charactersPerRow;
            }
            return rows;
        }

        /// <summary>
        /// Writes a whole number in words, e.g. 21 gives "Twenty-one" or, with lowerCase,
        /// "twenty-one"; 1,205 gives "one thousand two hundred and five".
        /// </summary>
        public static string ConvertNumberToWords(int number, bool lowerCase)
        {
            string words = NumberToWords((long)number);
            return lowerCase ? words : char.ToUpperInvariant(words[0]) + words.Substring(1);
        }

        private static string NumberToWords(long number)
        {
            if (number < 0)
            {
                return "minus " + NumberToWords(-number);
            }
            if (number < 20)
            {
                return _ones[number];
            }
            if (number < 100)
            {
                return _tens[number / 10] + (number % 10 > 0 ? "-" + _ones[number % 10] : string.Empty);
            }
            if (number < 1000)
            {
                return _ones[number / 100] + " hundred" + (number % 100 > 0 ? " and " + NumberToWords(number % 100) : string.Empty);
            }

            foreach (var (size, name) in new[] { (1000000000L, "billion"), (1000000L, "million"), (1000L, "thousand") })
            {
                if (number >= size)
                {
                    long rest = number % size;
                    return NumberToWords(number / size) + " " + name
                        + (rest == 0 ? string.Empty : (rest < 100 ? " and " : " ") + NumberToWords(rest));
                }
            }
            return string.Empty;
        }
    }
}
