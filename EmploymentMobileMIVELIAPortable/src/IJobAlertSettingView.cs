/*
 * Settings screen with warning and instruction text, enable and switch flags, a method choice and
 * submit visibility.
 */
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IJobAlertSettingView
    {
        string Warning { set; get; }

        string Instruction { get; set; }

        bool SettingEnable { set; get; }

        bool SettingSwitchOn { set; get; }

        bool SettingDetailsVisible { get; set; }

        /// <summary>
        /// The options are write-only; the choice is read back as the SelectedJobAlertMethod
        /// string.
        /// </summary>
        AdwCode[] JobAlertMethodList { set; }

        string SelectedJobAlertMethod { get; set; }

        bool SubmitButtonVisible { get; set; }

        void NavigateToSettingsView();
    }
}
