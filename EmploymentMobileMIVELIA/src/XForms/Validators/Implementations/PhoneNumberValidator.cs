using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;
using Employment.Mobile.Base.Portable.IoC;
using System;
using System.Text.RegularExpressions;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
    /// <summary>
    /// Passes when the value matches any allowed pattern. Each Allowed flag only enables a check
    /// and never rejects on its own.
    /// </summary>
    public class PhoneNumberValidator : IValidator
    {
        public string Name => "PhoneNumberValidator";
        public string Message { get; set; } = "Invalid Phone number";
        public bool LandlineAllowed { get; set; } = true;
        public bool MobileAllowed { get; set; } = true;
        public bool SpecialNumbersAllowed { get; set; } = true;
        public bool IsRequired { get; set; } = true;

        private IRegexService _regexService => ServiceFactory.Resolve<IRegexService>();

        Regex _landLineRegex => _regexService.GetRegexByName("FullHomePhone");
        Regex _mobileRegex => _regexService.GetRegexByName("MobileNumber");
        Regex _combinedPhoneRegex => _regexService.GetRegexByName("PhoneNumberGeneral");

        /// <summary>
        /// Validates the phone number
        /// </summary>
        /// <param name="value">The phone number being entered</param>
        public bool Validate(string value)
        {
            var good = false;

            // An empty value is accepted only when not required, and then returns before
            // the regex checks.
            if (!IsRequired)
            {
                if (String.IsNullOrEmpty(value)) return true;
            }

            if (LandlineAllowed)
            {
                // Regex.IsMatch throws on null, so a null value reaches this line only when
                // IsRequired and LandlineAllowed are both true.
                if (_landLineRegex.IsMatch(value)) good = true;
            }

            if (MobileAllowed)
            {
                if (_mobileRegex.IsMatch(value)) good = true;
            }

            if (SpecialNumbersAllowed)
            {
                if (_combinedPhoneRegex.IsMatch(value)) good = true;
            }

            return good;
        }
    }
}
