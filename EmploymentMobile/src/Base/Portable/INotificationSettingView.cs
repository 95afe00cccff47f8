namespace Employment.Mobile.Base.Portable
{
    // All the code in this file is included in all platforms.
    public interface INotificationSettingView
    {
        string Instruction { get; set; }
        bool SettingEnable { get; set; }
        bool SettingSwitchOn { get; set; }
        bool SettingDetailsVisible { get; set; }
        /// <summary>
        /// The list is write-only, so a view cannot read categories back. Selected and disabled
        /// categories are string arrays.
        /// </summary>
        AdwCode[] NotificationCateroryList { set; }
        string[] SelectedNotificationCaterories { get; set; }
        string[] DisabledNotificationCaterories { get; set; }
        bool SubmitButtonVisible { get; set; }
    }
}
