/*
 * Supplies proxy settings that apply only to a non-production build running on a virtual device.
 * In that case UseProxy is true and WebProxyAddress returns a fixed host; otherwise they give
 * false and an empty address. Both values are computed again on every read.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Models;
using Xamarin.Essentials;

namespace Employment.Mobile.MIVELIA.XForms.Services.Implementation
{
    public class OAuthProxySettings : IOAuthProxySettings
    {
        public bool UseProxy
        {
            get
            {
                var useProxy = false;
                if (!AppMetaData.Current.IsProduction && DeviceInfo.DeviceType == DeviceType.Virtual)
                {
                    useProxy = true;
                }
                return useProxy;
            }
        }

        public string WebProxyAddress
        {
            get
            {
                var proxyAdd = "";
                if (!AppMetaData.Current.IsProduction && DeviceInfo.DeviceType == DeviceType.Virtual)
                {
                    proxyAdd = "10.0.2.2";
                }
                return proxyAdd;
            }
        }

        /// <summary>
        /// Stays 8888, since its setter is private and nothing in this class assigns it.
        /// </summary>
        public int WebProxyPort { get; private set; } = 8888;
    }
}
