/*
 * Checks that the blue word validator removes acceptable phrases before it searches for blocked
 * words. Missing lists or empty text find nothing.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
using Xunit;

namespace Employment.Mobile.Tests.Base
{
    public class BlueWordValidatorTests
    {
        [Fact]
        public void AcceptablePhrasesAreRemovedBeforeTheSearch()
        {
            var validator = new BlueWordValidator(new List<string> { "ass" }, new List<string> { "class" });

            // Removal ignores case: Class is taken out, otherwise its letters would match the
            // blocked word.
            Assert.Empty(validator.Validate("My Class starts today"));
            // Removing class leaves grass, which still holds the blocked word once.
            Assert.Equal(new[] { "ass" }, validator.Validate("the grass and the class"));
        }

        [Fact]
        public void MissingListsOrTextFindNothing()
        {
            Assert.Empty(new BlueWordValidator(new List<string> { "bad" }, null).Validate("bad"));
            Assert.Empty(new BlueWordValidator(new List<string> { "bad" }, new List<string>()).Validate(""));
        }
    }
}
