/*
 * Checks a string as a double against optional minimum, maximum and decimal-place limits, writing
 * the reason for the first failed check into Message. Checks run as parse, minimum, maximum, then
 * decimal places, and the first failure returns.
 */
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;
using System;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
    public class DoubleInputValidator : IValidator
    {
        public string Name => "DoubleInputValidator";
        /// <summary>
        /// Has no default: it stays null until a failing Validate call sets it, and a later passing
        /// call keeps the old text.
        /// </summary>
        public string Message { get; set; }
        public bool IsRequired { get; set; } = true;
        public double? MaxValue { get; set; }
        public double? MinValue { get; set; }
        public int? MaxDecimalPlaces { get; set; }

        public bool Validate(string value)
        {
            bool isValid = true;

            // When not required, null or empty passes with no checks; when required, empty falls
            // to the parse and fails as not a number.
            if (IsRequired || !String.IsNullOrEmpty(value))
            {
                // Parses with the current culture, so the accepted decimal separator follows
                // device settings.
                if (!Double.TryParse(value, out double convertedValue))
                {
                    isValid = false;
                    Message = $"Must be a number";
                }

                if (isValid)
                {
                    // Limits are inclusive and skipped when null; e.g. MinValue 0 accepts 0 and
                    // rejects -0.5.
                    if (MinValue != null && convertedValue < MinValue)
                    {
                        isValid = false;
                        Message = $"Cannot be less than {MinValue}";
                        return isValid;
                    }

                    if (MaxValue != null && convertedValue > MaxValue)
                    {
                        isValid = false;
                        Message = $"Cannot be greater than {MaxValue}";
                        return isValid;
                    }

                    if (MaxDecimalPlaces != null)
                    {
                        // E.g. 2.345 with MaxDecimalPlaces 2 fails when GetFractionalCount returns
                        // 3 for it.
                        var fractionCount = Utilities.GetFractionalCount(convertedValue);

                        if (fractionCount > MaxDecimalPlaces)
                        {
                            isValid = false;
                            Message = $"Only allowed up to {MaxDecimalPlaces} decimal characters";
                            return isValid;
                        }
                    }
                }
            }

            return isValid;
        }
    }
}
