/*
 * Hands out a Regex object looked up by its name.
 */
using System.Text.RegularExpressions;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IRegexService
    {
        Regex GetRegexByName(string regexName);
    }
}
