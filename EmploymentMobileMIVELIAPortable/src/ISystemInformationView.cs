/*
 * View contract taking a write-only version string and a layout refresh call.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface ISystemInformationView
    {
        string Version { set; }
        void SetLayoutDisplay();    
    }
}
