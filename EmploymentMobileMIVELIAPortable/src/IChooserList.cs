/*
 * Pairs a list of AdwCode options with the current value, held as a plain string, both readable
 * and writable.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IChooserList
    {
        string CurrentValue { get; set; }
        List<AdwCode> AdwList { get; set; }
    }
}
