/*
 * Passes a string that isn't null, empty or whitespace and whose length lies within optional
 * bounds.
 */
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;
using System;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
    public class RequiredValidator : IValidator
    {
        public string Name => "RequiredValidator";
        public string Message { get; set; } = "This field is required";
        /// <summary>
        /// -1 turns a bound off; lengths count surrounding spaces, so " ab " has length 4 and meets
        /// MinimumLength 4.
        /// </summary>
        public int MinimumLength { get; set; } = -1;
        public int MaximumLength { get; set; } = -1;


        public bool Validate(string value)
        {
            if (!String.IsNullOrWhiteSpace(value))
            {
                // Both bounds are inclusive.
                if ((MinimumLength == -1 || value.Length >= MinimumLength) &&
                    (MaximumLength == -1 || value.Length <= MaximumLength))
                    return true;
            }

            return false;
        }
    }
}
