/*
 * Checks the input validators on their own. It covers numeric bounds and the message each failure
 * sets, required length limits, named formats, and Australian phone and business numbers. The
 * format, phone and business number checks start the shared environment first.
 */
using System.Globalization;
using Employment.Mobile.MIVELIA.XForms.Validators.Implementations;
using Xunit;

namespace Employment.Mobile.Tests.Forms
{
    public class ValidatorTests
    {
        [Fact]
        public void NumberValidatorsKeepInclusiveBoundsAndNameTheFailure()
        {
            var integer = new IntegerInputValidator { MinValue = 1, MaxValue = 10 };
            // Message holds the reason for the last failed Validate, so each assert reads it
            // straight after the failing call.
            Assert.False(integer.Validate("x"));
            Assert.Equal("Must be a number", integer.Message);
            Assert.False(integer.Validate("0"));
            Assert.Equal("Cannot be less than 1", integer.Message);
            // Bounds are inclusive: 10 equals the maximum and passes, 11 fails.
            Assert.True(integer.Validate("10"));
            Assert.False(integer.Validate("11"));
            Assert.Equal("Cannot be greater than 10", integer.Message);
            // When not required, empty text passes.
            Assert.True(new IntegerInputValidator { IsRequired = false }.Validate(""));

            var money = new DoubleInputValidator { MaxDecimalPlaces = 2 };
            // Formatting in the current culture makes the decimal separator match the culture the
            // text is checked in; 1.25 has two places and passes.
            Assert.True(money.Validate(1.25.ToString(CultureInfo.CurrentCulture)));
            Assert.False(money.Validate(1.255.ToString(CultureInfo.CurrentCulture)));
            Assert.Equal("Only allowed up to 2 decimal characters", money.Message);
            // Sixteen decimal places fail on the place count rather than being treated as zero.
            Assert.False(money.Validate(0.0000000000000001m.ToString(CultureInfo.CurrentCulture)));
            Assert.Equal("Only allowed up to 2 decimal characters", money.Message);
        }

        [Fact]
        public void RequiredAndFormatValidatorsRejectBlankAndUnmatchedText()
        {
            var required = new RequiredValidator { MinimumLength = 2, MaximumLength = 4 };
            // Whitespace alone counts as blank, and the length limits of 2 and 4 are both
            // inclusive.
            Assert.False(required.Validate("   "));
            Assert.False(required.Validate("a"));
            Assert.True(required.Validate("ab"));
            Assert.False(required.Validate("abcde"));

            TestEnvironment.Start();
            var postcode = new FormatValidator { Format = "Postcode" };
            Assert.True(postcode.Validate("2000"));
            Assert.False(postcode.Validate("200"));
            Assert.False(postcode.Validate(""));
            Assert.True(new FormatValidator { Format = "Postcode", IsRequired = false }.Validate(""));
            // An unknown format name fails even for text that a known format accepts.
            Assert.False(new FormatValidator { Format = "NoSuchPattern" }.Validate("2000"));
        }

        [Fact]
        public void PhoneAndBusinessNumbersFollowTheAustralianRules()
        {
            TestEnvironment.Start();
            Assert.False(new PhoneNumberValidator().Validate(""));
            Assert.True(new PhoneNumberValidator { IsRequired = false }.Validate(""));
            var mobileOnly = new PhoneNumberValidator { LandlineAllowed = false, SpecialNumbersAllowed = false };
            // With mobiles only, a 04 number passes and a 02 number fails.
            Assert.True(mobileOnly.Validate("0412345678"));
            Assert.False(mobileOnly.Validate("0212345678"));
            var landlineOnly = new PhoneNumberValidator { MobileAllowed = false, SpecialNumbersAllowed = false };
            Assert.False(landlineOnly.Validate("02 1234 5678"));
            // With landlines and mobiles both off, a spaced 1300 number still passes.
            Assert.True(new PhoneNumberValidator { LandlineAllowed = false, MobileAllowed = false }.Validate("1300 123 456"));

            var abn = new ABNValidator();
            // An ABN has eleven digits and a weighted checksum.
            Assert.True(abn.Validate("51824753556"));
            Assert.False(abn.Validate("51824753557")); // checksum
            Assert.False(abn.Validate("5182475355")); // ten digits
            Assert.False(abn.Validate("5182475355X"));
            Assert.False(abn.Validate("01300000000")); // weighted sum 0
            Assert.False(abn.Validate(""));
            Assert.True(new ABNValidator { IsRequired = false }.Validate(""));
        }
    }
}
