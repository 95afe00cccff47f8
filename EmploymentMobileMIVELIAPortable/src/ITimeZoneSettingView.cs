/*
 * Authenticated view contract that receives time zone codes, holds the selection, and returns to
 * settings.
 */
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface ITimeZoneSettingView : IAuthenticatedBaseView
    {
        Base.Portable.AdwCode[] TimeZoneList { set; }
        string SelectedTimeZone { get; set; }
        void NavigateToSettingsView();
    }
}
