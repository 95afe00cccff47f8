/*
 * Occupation selector modes with fixed values 0 to 2, starting with LegacyAdw.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.Forms
{
    public enum OccupationSelectorConfiguration
    {
        LegacyAdw = 0,
        JediAdw = 1,
        AutoSuggest = 2
    }
}
