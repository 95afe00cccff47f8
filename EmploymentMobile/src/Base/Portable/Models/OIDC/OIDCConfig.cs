/*
 * Holds the sign-in settings for the myGov and ADFS OAuth flows, together with the current token.
 * The constructor fixes the URL fragments to intercept, the hosts whose certificate errors may be
 * ignored, and any platform-specific URL edits. UpdateConfig later fills in the client ids,
 * endpoints and redirect URIs from app settings. HasConfig reports whether that second step has
 * supplied every value, and assigning Token broadcasts a change message so other parts of the app
 * can react.
 */
using System;
using System.Collections.Generic;
using Serilog;
using Employment.Mobile.SystemPortable.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Employment.Mobile.Base.Portable.Models.OIDC
{
    public class OIDCConfig
    {
        public OIDCConfig()
        {
            InterceptUrls = new List<string>
            {
                //Add url fragments to intercept here.
                "/mga/sps/oauth/oauth20/authorize?client_id=",
                "/las/mobile-login?TAM_OP=stepup&USERNAME=",

                //These are the redirect urls for IDP flow. The last one is the re-login
                "/las/mobile-login?execution=e1s2",
                "/las/mobile-login?execution=e2s2",
                "/las/mobile-login?execution=e4s1",
                "/las/mobile-login?execution=e4s2",
            };

            IgnoreCertificateErrorsForUrls = new List<string>
            {
                //Add services that we need to ignore certificate errors on, For dev and test environments.
                "sts.dev.example",                                                  //Authorise url for adfs auth.
                "idc.dev.example",
                "idc.test.example",
                "idc.testfix.example",
                "test.auth.my.gov.au"                                               //Authorise url for myGov auth.
            };

            // Maps a URL fragment to a pair of text to find and its replacement; the dictionary
            // stays empty except on Android 10 or later.
            ReplacementUrls = new Dictionary<string, KeyValuePair<string, string>>();

            // For Android 10
            if (Device.RuntimePlatform == Device.Android && DeviceInfo.Version.Major >= 10)
            {
                Log.Verbose($"OIDCConfig.OIDCConfig: Android version {DeviceInfo.Version.Major} detected, adding config option to remove response_mode=form_post during authentication.");
                // The key is the authorize fragment that is also listed in InterceptUrls, and the
                // pair replaces the form_post response mode text with an empty string.
                ReplacementUrls.Add(
                    "/mga/sps/oauth/oauth20/authorize?client_id=",
                    new KeyValuePair<string, string>("&response_mode=form_post", string.Empty)
                    );
            }

            // If not production [& it's recommeneded that this is a failsafe at the AppMetaData level]
            IgnoreCertificates = AppMetaData.Current?.IsProduction == false;
        }

        /// <summary>
        /// Must run before HasConfig can be true, because the constructor leaves all eleven string
        /// settings null. Each value is read from app settings by key, with a fallback passed in.
        /// </summary>
        public void UpdateConfig(IAppSettingsService appSettingsService)
        {
            MyGovPublicClientId = appSettingsService.Get<string>("MyGovPublicClientId", "YOUR_MYGOV_PUBLIC_CLIENT_ID");
            MyGovConfidentialClientId = appSettingsService.Get<string>("MyGovConfidentialClientId", "YOUR_MYGOV_CONFIDENTIAL_CLIENT_ID");
            MyGovAuthorisationEndpoint = appSettingsService.Get<string>("MyGovAuthorisationEndpoint", "https://auth.my.gov.au/mga/sps/oauth/oauth20/authorize");
            MyGovTokenEndpoint = appSettingsService.Get<string>("MyGovTokenEndpoint", "https://auth.my.gov.au/mga/sps/oauth/oauth20/token");
            MyGovRedirectUri = appSettingsService.Get<string>("MyGovRedirectUri", "example.app:/callback/mygov");
            ADFSClientId = appSettingsService.Get<string>("ADFSClientId", "YOUR_ADFS_CLIENT_ID");
            ADFSAuthorisationEndpoint = appSettingsService.Get<string>("ADFSAuthorisationEndpoint", "https://adfs.example/adfs/oauth2/authorize");
            ADFSResource = appSettingsService.Get<string>("ADFSResource", "http://services.example/rest/");

            // The settings key is ADFSTokenEndpoint, which is spelled differently from the
            // property ADFSTokenEndPoint; search for the key, not the property name, when changing
            // settings.
            ADFSTokenEndPoint = appSettingsService.Get<string>("ADFSTokenEndpoint", "https://adfs-alt.example/adfs/oauth2/token");
            ADFSRedirectUri = appSettingsService.Get<string>("ADFSRedirectUri", "example.app:/callback/adfs");

            // When BypassMyGov is set, the value comes from AppMetaData instead of settings.
            // Unlike in the constructor, Current is used here without a null check, so it must be
            // set before this call.
            ADFSExtraQueryParamRedirectToIdentityProvider = AppMetaData.Current.BypassMyGov ?	AppMetaData.Current.GetIdentityProviderRedirectParams() :
                                                                                                appSettingsService.Get<string>("ADFSExtraQueryParamRedirectToIdentityProvider", "urn:sts:mopry");
        }

        private Token _token;
        /// <summary>
        /// Every assignment, including the same token or null, sends the OAuth.OIDCConfig.Changed
        /// message through MessagingCenter with this config as the sender; BackupToken below sends
        /// nothing.
        /// </summary>
        public Token Token { get => _token; set { _token = value; MessagingCenter.Send(this, "OAuth.OIDCConfig.Changed"); } }
        public Token BackupToken { get; set; }

        public string MyGovPublicClientId { get; private set; }
        public string MyGovAuthorisationEndpoint { get; private set; }
        public string MyGovRedirectUri { get; private set; }

        public string ADFSClientId { get; private set; }
        public string MyGovConfidentialClientId { get; private set; }
        public string ADFSAuthorisationEndpoint { get; private set; }
        public string ADFSRedirectUri { get; private set; }
        public string ADFSResource { get; private set; }
        public string ADFSExtraQueryParamRedirectToIdentityProvider { get; private set; }
        public string ADFSTokenEndPoint { get; private set; }
        public string MyGovTokenEndpoint { get; private set; }
        /// <summary>
        /// Set once in the constructor: it is true only when AppMetaData.Current exists and its
        /// IsProduction is false. A null Current gives null == false, which is false.
        /// </summary>
        public bool IgnoreCertificates { get; private set; }

        public List<string> InterceptUrls { get; private set; }
        public List<string> IgnoreCertificateErrorsForUrls { get; private set; }
        public Dictionary<string, KeyValuePair<string, string>> ReplacementUrls { get; private set; }

        /// <summary>
        /// True only when all eleven values set by UpdateConfig are non-empty; Token and
        /// IgnoreCertificates play no part.
        /// </summary>
        public bool HasConfig
        {
            get
            {
                return !string.IsNullOrEmpty(MyGovPublicClientId) &&
                    !string.IsNullOrEmpty(MyGovConfidentialClientId) &&
                    !string.IsNullOrEmpty(ADFSClientId) &&
                    !string.IsNullOrEmpty(MyGovAuthorisationEndpoint) &&
                    !string.IsNullOrEmpty(MyGovTokenEndpoint) &&
                    !string.IsNullOrEmpty(ADFSAuthorisationEndpoint) &&
                    !string.IsNullOrEmpty(ADFSResource) &&
                    !string.IsNullOrEmpty(ADFSExtraQueryParamRedirectToIdentityProvider) &&
                    !string.IsNullOrEmpty(ADFSTokenEndPoint) &&
                    !string.IsNullOrEmpty(MyGovRedirectUri) &&
                    !string.IsNullOrEmpty(ADFSRedirectUri);
            }
        }
    }
}
