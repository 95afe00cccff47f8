/*
 * Checks text against two word lists fetched through the ADW service, one of unacceptable and one
 * of identifying words, and returns the validator's findings as a comma-separated string.
 */
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using System.Linq;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    public class BlueWordService : IBlueWordService
    {
        private IAdwService _adwService => ServiceFactory.Resolve<IAdwService>();
        public async Task<string> CheckBlueWords(string text)
        {
            // Both lists are fetched on every call, one after the other.
            var unacceptableWords = await _adwService.GetRelatedCodes("OFTW", "UNA", dominant: true, current: false, longDescription: true);
            var identifyingWords = await _adwService.GetRelatedCodes("OFTW", "IDE", dominant: true, current: false, longDescription: true);
            var result = new BlueWordValidator(unacceptableWords.ToListString(), identifyingWords.ToListString()).Validate(text);
            // An empty result gives an empty string.
            return string.Join(", ", result);
        }

        public string ErrorMessage { get; } = "Words you have entered have been deemed inappropriate for use on this app. Please remove the inappropriate words.";
    }
}
