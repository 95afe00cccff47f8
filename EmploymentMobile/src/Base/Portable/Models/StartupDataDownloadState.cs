/*
 * States of the startup data download, with NA at the end.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public enum StartupDataDownloadState
    {
        Downloaded = 0,
        DownloadedAndVerified,
        ListeningForNetworkStateChange,
        FailedAppVerification,
        NA
    }
}
