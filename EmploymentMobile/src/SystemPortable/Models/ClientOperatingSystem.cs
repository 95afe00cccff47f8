namespace Employment.Mobile.SystemPortable.Models
{
    /// <summary>
    /// Represents the possible values of the operating system of this device.
    /// </summary>
    public enum ClientOperatingSystem
    {
        /// <summary>
        /// Device operating system.
        /// </summary>
        Android,
        iOS,
    }
}
