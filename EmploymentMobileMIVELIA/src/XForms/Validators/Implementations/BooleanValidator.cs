/*
 * Checks that a string parses as a boolean and, when ExpectedValue is set, equals it.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
    public class BooleanValidator : IValidator
    {
        public string Name => "BooleanValidator";
        /// <summary>
        /// Null accepts either true or false; the default true lets only a true value pass.
        /// </summary>
        public bool? ExpectedValue { get; set; } = true;
        public string Message { get; set; } = "Please select an option";

        public bool Validate(string value)
        {
            if (bool.TryParse(value, out bool selected))
            {
                if (ExpectedValue != null)
                {
                    return (selected == ExpectedValue);
                }
                else
                {
                    return true;
                }
            }
            // Null, empty or text such as "yes" doesn't parse and returns false, even when
            // ExpectedValue is null.
            return false;
        }
    }
}
