/*
 * One indicator row set through a write-only description, integer data and type, with the icon
 * chosen by a name string.
 */
using Employment.Mobile.MIVELIA.Portable.Models.JobOutlook;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IOccupationIndicatorsItemView
    {
        string IndicatorDescription { set; }
        void setIcon(string iconName);
        int IndicatorData { set; }
        OccupationIndicatorType Type { set; }
    }
}
