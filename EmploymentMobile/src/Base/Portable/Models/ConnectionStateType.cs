/*
 * Connection kinds: device online, mobile network, or back end.
 */
namespace Employment.Mobile.Base.Portable.Models
{
    public enum ConnectionStateType
    {
        DeviceOnline,
        ConnectedMobileNetwork,
        BackEnd,
    }
}
