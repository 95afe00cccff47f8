/*
 * Exposes read-only proxy settings: whether a proxy is used, plus its address and port.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IOAuthProxySettings
    {
        bool UseProxy { get; }
        string WebProxyAddress { get; }
        int WebProxyPort { get; }
    }
}
