using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.MIVELIA.Portable;
using System.Text.RegularExpressions;
using Employment.Mobile.MIVELIA.XForms.Validators.Contracts;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Implementations
{
    /// <summary>
    /// Checks an 11-digit business number by weighted checksum. An empty value passes only when
    /// IsRequired is false.
    /// </summary>
    public class ABNValidator : IValidator
    {
        public string Name => "ABNValidator";
        public string Message { get; set; } = "Invalid ABN";
        public bool IsRequired { get; set; } = true;

        private IRegexService _regexService => ServiceFactory.Resolve<IRegexService>();
        private Regex numericRegex => _regexService.GetRegexByName("AllCharsNumeric");

        public bool Validate(string value)
        {
            var success = true;

            if (string.IsNullOrEmpty(value))
            {
                // if we are empty and we are expecting a value
                // then we fail
                return !IsRequired;
            }

            // we need to check each character is a digit
            if (!numericRegex.IsMatch(value) || value.Length != 11)
                success = false;

            // we need to split the value into its composite parts
            if (success)
            {
                // Digits are copied into an int array so the weighted sum can index them by
                // position.
                int[] splitValues = new int[11];

                for (int i = 0; i < 11 && success; i++)
                {
                    if (!int.TryParse($"{value[i]}", out splitValues[i]))
                    {
                        success = false;
                        break;
                    }
                }

                // we now need to run the calculation on the abn
                // see if this is a valid abn
                if (success)
                {
                    var valueSum = 0;
                    var splitLen = splitValues.Length;

                    for (int i = 0; i < splitLen; i++)
                    {
                        if (i == 0)
                        {
                            // The first digit is reduced by one and weighted by 10, so a leading 0
                            // adds -10 to the sum.
                            valueSum += (splitValues[i] - 1) * 10;
                        }
                        else
                        {
                            // Later digits take odd weights 1, 3, 5 up to 19. For example, a digit
                            // 4 at index 3 adds 5 * 4 = 20.
                            valueSum += ((2 * i) - 1) * splitValues[i];
                        }
                    }

                    // The number is valid only when the weighted sum is positive and divisible by
                    // 89. A sum of 178 passes, and 0 fails.
                    success = valueSum > 0 && valueSum % 89 == 0;
                }
            }


            return success;
        }
    }
}
