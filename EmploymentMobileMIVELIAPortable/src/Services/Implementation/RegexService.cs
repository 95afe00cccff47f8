/*
 * Hands out compiled Regex objects looked up by a fixed set of names. Some check whole inputs such
 * as phone numbers, email addresses and postcodes, and others find or strip pieces of HTML-like
 * text. Each pattern is compiled on the first request for its name and kept in a static
 * dictionary, so every RegexService instance shares the same cached objects. Unknown names are
 * logged through Serilog and yield null.
 */
namespace Employment.Mobile.MIVELIA.Portable.Services.Implementation
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Employment.Mobile.Base.Portable;
    using Serilog;

    public class RegexService : BaseService, IRegexService
    {
        /// <summary>
        /// Shared by all instances and only ever added to; an entry exists only for names whose
        /// pattern was found and compiled.
        /// </summary>
        private static Dictionary<string, Regex> _storedRegexes = new Dictionary<string, Regex>();

        public Regex GetRegexByName(string regexName)
        {
            // On a cache miss the code picks the pattern, compiles it and stores it. For example,
            // the first call with Postcode compiles ^[0-9]{4}$ and stores it, and a later call
            // returns that same Regex instance.
            if (!_storedRegexes.ContainsKey(regexName))
            {
                string expression = string.Empty;
                switch (regexName)
                {
                    // Patterns anchored with ^ and $ check an entire string, while the unanchored
                    // Match patterns below find or replace runs inside a longer text.
                    case "AllCharsAlphaNumericOrSpace":
                        expression = "^[a-zA-Z0-9 ]+$";
                        break;
                    case "PhoneNumberGeneral":
                        // Example: 0412 345 678 matches the second branch as 04 plus 12, then two
                        // groups of a space and three digits. Each group's separator may be a
                        // space, a hyphen or nothing, chosen independently.
                        expression = @"^((0[2378]([ -]?\d{4}){2})|(04\d{2}([ -]?\d{3}){2})|((1300|1800|190\d)([ -]?\d{3}){2})|((13|180)([ -]?\d{2}){2}))$";
                        break;
                    case "AllCharsNumeric":
                        expression = "^[0-9]+$";
                        break;
                    case "MatchAllNonAlphaNumericChars":
                        expression = @"[^a-zA-Z0-9 ]";
                        break;
                    case "AreaCode":
                        expression = @"^(\d{2}|6723)$";
                        break;
                    case "FullHomePhone":
                        expression = @"^(\d{10}|6723\d{4,5})$";
                        break;
                    case "MobileNumber":
                        expression = @"^(04\d{8}|6723(5|8)\d{4})$";
                        break;
                    case "MatchAllNonAlphaNumericCharsAndUnderscore":
                        expression = @"[^a-zA-Z0-9_]+";
                        break;
                    case "MatchAllNonNumericChars":
                        expression = @"[^0-9]+";
                        break;
                    case "MatchPhoneNumbersWithAreaCode":
                        // The lookbehinds skip digits directly preceded by tel: or by another
                        // digit. The trailing lookaheads reject a match followed by more digits or
                        // by a closing anchor tag, so numbers already inside a link are left
                        // alone.
                        expression = @"(?<!tel:)(?<!\d)\((\d){1,3}\)\s{0,1}(\d){2,4}\s{0,1}(\d){2,4}(\d){2,4}(?!\d)(?!<\/a>)";
                        break;
                    case "MatchPhoneNumbersWithoutSpaces":
                        expression = @"(?<!tel:)(?<!\d)(\d){8,}(?!\d)(?!<\/a>)";
                        break;
                    case "MatchPhoneNumbersWithSpaces":
                        // The extra (?<!>) lookbehind also skips a number that starts right after
                        // a tag's closing bracket.
                        expression = @"(?<!tel:)(?<!\d)(?<!>)(\d){2,4}\s{0,1}(\d){2,4}\s{0,1}(\d){2,4}(?!\d)(?!<\/a>)";
                        break;
                    case "MatchParagraphHtmlNode":
                        expression = @"(<\/{0,1}p>)";
                        break;
                    case "HrefSpan":
                        // The lazy quantifiers stop at the first closing tag, and [\s\S] lets the
                        // inner text span line breaks, which a plain dot would not.
                        expression = @"(<a.*?>[\s\S]*?</a>)";
                        break;
                    case "BoldSpan":
                        expression = @"(<b?>[\s\S]*?</b>)";
                        break;
                    case "HtmlListCapture":
                        // No RegexOptions are passed, so the dot here stops at a newline and a
                        // list spread over several lines is not captured; the same holds for list
                        // items.
                        expression = "<[uo]l.*?>(.*?)</[uo]l>";
                        break;
                    case "HtmlListItemCapture":
                        expression = "<li.*?>(.*?)</li>";
                        break;
                    case "HrefExtractUri":
                        // Matches only the link target: the lookbehind needs href= plus an opening
                        // quote, and the lazy .*? ends before the next single or double quote.
                        expression = @"(?<=href=(""|')).*?(?=""|')";
                        break;
                    case "HrefExtractText":
                        expression = @"<(?:a|/a).*?>";
                        break;
                    case "BoldExtractText":
                        expression = @"<(?:b|/b).*?>";
                        break;
                    case "EmailAddress":
                        expression = @"^\w+[\w-\.]*\@\w+((-\w+)|(\w*))(\.\w+)?\.[a-z]{2,3}$";
                        break;
                    case "ExhaustiveEmailAddress":
                        expression = @"^([a-zA-Z0-9_\+\-\.\']+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
                        break;
                    case "Postcode":
                        expression = @"^[0-9]{4}$";
                        break;
                    default:
                        // No pattern is assigned here, so expression stays empty and the method
                        // returns null after logging.
                        var error = $"RegexService.GetRegexByName: Regex pattern: {regexName} could not be found";
                        Log.Error(new System.Exception(error), error);
                        break;
                }

                // Only a found pattern is cached, so repeated calls with an unknown name log the
                // error every time.
                if (!string.IsNullOrEmpty(expression))
                {
                    _storedRegexes.Add(regexName, new Regex(expression));
                }
                else
                {
                    return null;
                }
            }
            return _storedRegexes[regexName];
        }
    }
}
