/*
 * Checks a string as an int against optional inclusive minimum and maximum limits, writing the
 * reason for the first failed check into Message.
 */
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;
using System;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
    public class IntegerInputValidator : IValidator
    {
        public string Name => "IntegerInputValidator";
        /// <summary>
        /// Null until a failing Validate call sets it; a passing call leaves the previous text in
        /// place.
        /// </summary>
        public string Message { get; set; }
        public bool IsRequired { get; set; } = true;
        public int? MaxValue { get; set; }
        public int? MinValue { get; set; }

        public bool Validate(string value)
        {
            bool isValid = true;

            // When not required, empty or null skips all checks; when required, it fails the parse
            // below.
            if (IsRequired || !String.IsNullOrEmpty(value))
            {
                int convertedValue;

                // Decimals and values beyond Int32 range, e.g. "2.5" or "3000000000", fail here
                // with "Must be a number".
                if (!Int32.TryParse(value, out convertedValue))
                {
                    isValid = false;
                    Message = $"Must be a number";
                }

                if (isValid)
                {
                    // Inclusive: MinValue 1 accepts 1 and rejects 0.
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
                }
            }

            return isValid;
        }
    }
}
