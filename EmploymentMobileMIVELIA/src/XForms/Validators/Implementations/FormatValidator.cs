/*
 * Checks a string against a regex looked up by the name in Format from an IRegexService.
 */
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.Portable;
using System.Text.RegularExpressions;
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
    public class FormatValidator : IValidator
    {
        public string Name => "FormatValidator";
        public string Format { get; set; }
        public string Message { get; set; } = "Invalid format";
        public bool IsRequired { get; set; } = true;

        /// <summary>
        /// Resolved again on each access, as is the regex below, so no service or regex is held
        /// between calls.
        /// </summary>
        private IRegexService _regexService => ServiceFactory.Resolve<IRegexService>();
        Regex ValidationRegex => _regexService.GetRegexByName(Format);

        public bool Validate(string value)
        {
            var success = false;

            // Empty passes only when not required; a non-empty value with no Format set fails.
            if (string.IsNullOrEmpty(value) && !IsRequired)
                success = true;
            else if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(Format))
                success = ValidationRegex?.IsMatch(value) ?? false;

            return success;
        }
    }
}
