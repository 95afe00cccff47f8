/*
 * Signs a user in through ADAL and holds the sign-in settings that the sign-in uses.
 * SetupAdalSettings must run first: it reads each value from the app settings service and
 * publishes the result as AdalSettings.Current, which AcquireTokenAsync and LogoutAndClearTokens
 * both read. AcquireTokenAsync can first wipe the stored token, the session cookies and the ADAL
 * token cache. It then runs the interactive prompt and reports the outcome as an
 * AuthenticationResultWithToken with OK, Cancel or Error status. AdalSettings also tests URLs
 * against the configured internal link prefixes and builds an authorize URL string by hand.
 */
using System;
using System.Threading.Tasks;

using Serilog;

using Microsoft.IdentityModel.Clients.ActiveDirectory;

using Employment.Mobile.SystemPortable.Models;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.Base.Portable
{
    public static class AdalService
    {
        /// <summary>
        /// Defaults to true, so each sign-in starts from a cleared token, cookies and cache unless
        /// a caller switches this off.
        /// </summary>
        public static bool ClearAuthenticationTokenCache = true;
        /// <summary>
        /// An HTML message with an {ErrorDetails} placeholder; nothing in this class fills it in.
        /// </summary>
        public static string LoginError = @"<p>Cannot load the login screen. Please check your internet connection and try again.</p><p><i><small>Error details: {ErrorDetails}</small></i></p>";

        public static async Task<AuthenticationResultWithToken> AcquireTokenAsync(IAdalPlatformSupport platform)
        {
            var resultExtended = new AuthenticationResultWithToken();

            // Missing settings are the one failure thrown rather than returned in the result, so
            // callers must catch AuthenticationException as well as check Status.
            if (AdalSettings.Current == null || string.IsNullOrEmpty(AdalSettings.Current.Authority))
            {
                throw new AuthenticationException("Cannot load the login screen.\nPlease check your internet connection and try again.");
            }

            try
            {
                var settings = AdalSettings.Current;    
                AuthenticationContext authContext = null;
                if (ClearAuthenticationTokenCache)
                {
                    AuthenticationController.ClearAuthenticationToken();
                    platform.ClearSessionCookies();
                    // Built through the overload that takes a token cache argument, passed as null
                    // here; any cache the context still exposes is cleared just below.
                    authContext = new AuthenticationContext(settings.Authority, false, null);
                    if (authContext.TokenCache != null)
                    {
                        authContext.TokenCache.Clear();
                    }
                }
                else
                {
                    authContext = new AuthenticationContext(settings.Authority, false);
                }

                // The last argument is sent to the authority as an extra query parameter naming
                // the identity provider. new Uri throws UriFormatException on a malformed redirect
                // URI, and that exception is not an AdalException, so the catch below lets it
                // through.
                var authResult = await authContext.AcquireTokenAsync(
                        settings.Resource,
                        settings.ClientId,
                        new Uri(settings.RedirectUri),
                        platform.Context,
                        UserIdentifier.AnyUser,
                        "RedirectToIdentityProvider=" + settings.IdentityProvider);

                resultExtended.AccessToken = authResult.AccessToken;
                resultExtended.Status = AuthenticationResult.OK;
            }
            catch (AdalException ex)
            {
                // A user closing the prompt produces this error code, and it is reported as Cancel
                // so callers can tell it apart from a failure; the exception is kept in both
                // cases.
                if (ex.ErrorCode == "authentication_canceled")
                {
                    resultExtended.Status = AuthenticationResult.Cancel;
                    resultExtended.Exception = ex;
                    return resultExtended;
                }

                // Any other ADAL error becomes Error. Exceptions of other types are not caught
                // here and reach the caller.
                resultExtended.Status = AuthenticationResult.Error;
                resultExtended.Exception = ex;
            }

            return resultExtended;
        }

        public static void SetupAdalSettings()
        {
            // Each value is looked up by key in the app settings store, so a missing key yields
            // whatever Get returns for it.
            var settings = new AdalSettings()
            {
                Authority = GetValueFromDb("AdalAuthority"),
                Resource = GetValueFromDb("AdalResource"),
                ClientId = GetValueFromDb("AdalClientId"),
                RedirectUri = GetValueFromDb("AdalRedirect"),
                IdentityProvider = GetValueFromDb("AdalHomeRealmDiscoveryParameter"),
                PinAudience = GetValueFromDb("PinAudience"),
                PinIssuerName = GetValueFromDb("PinIssuerName"),
            };
            var internalLinks = GetValueFromDb("AdalLinks");
            if (!string.IsNullOrEmpty(internalLinks))
            {
                // Semicolon-separated prefixes: "a;b" gives two entries. Spaces around each entry
                // are trimmed later by IsAdalLinks, not here.
                settings.InternalLinks = internalLinks.Split(';');
            }
            // The object is fully built before it is published, so readers of Current never see a
            // half-filled instance.
            AdalSettings.Current = settings;
        }

        private static string GetValueFromDb(string key)
        {
            return ServiceFactory.Resolve<IAppSettingsService>().Get(key);
        }
        
        /// <summary>
        /// Reads AdalSettings.Current.Authority without a null check, so SetupAdalSettings must
        /// have run before this is called. Unlike AcquireTokenAsync, it does not call
        /// AuthenticationController.ClearAuthenticationToken.
        /// </summary>
        public static void LogoutAndClearTokens(IAdalPlatformSupport platform)
        {    
            platform.ClearSessionCookies();
            var authContext = new AuthenticationContext(AdalSettings.Current.Authority, false);
            authContext.TokenCache?.Clear();
        }
    }

    public class AdalSettings
    {
        public static AdalSettings Current { get; set; }
        /// <summary>
        /// True when no settings are loaded or the authority is blank, which is the same condition
        /// AcquireTokenAsync rejects.
        /// </summary>
        public static bool AreEmpty => string.IsNullOrEmpty(Current?.Authority);
        public string Authority { get; set; }
        public string Resource { get; set; }
        public string ClientId { get; set; }
        public string RedirectUri { get; set; }
        public string IdentityProvider { get; set; }
        public string PinIssuerName { get; set; }
        public string[] InternalLinks { get; set; }
        public IAuthenticationExtended AuthenticationExtended { get; set; } = null; 
        public string PinAudience { get; set; }
        public bool UsePinSts => !string.IsNullOrEmpty(PinIssuerName);

        public bool IgnoreCertificateError
        {
            get
            {
                return Authority == "https://sts.dev.construction.enet/adfs/oauth2/authorize";
            }
        }

        /// <summary>
        /// Ordinal, case-sensitive prefix match against each trimmed entry. An entry " abc" matches
        /// "abcdef" but not "ABCdef". A null or empty list returns false.
        /// </summary>
        public bool IsAdalLinks(string url)
        {
            if (InternalLinks?.Length > 0)
            {
                foreach (var s in InternalLinks)
                {
                    if (url.StartsWith(s.Trim(), StringComparison.Ordinal))
                        return true;
                }
            }
            return false;
        }

        public string FullUrl
        {
            get
            {
                // The placeholders are filled by position: {4} is the identity provider and {5}
                // the request id. Only the resource and the redirect URI are URL-encoded.
                string url = @"{0}?resource={1}&client_id={2}&response_type=code&redirect_uri={3}&client-request-id={5}&prompt=login&x-client-SKU=PCL.iOS&x-client-Ver=3.6.0.0&RedirectToIdentityProvider={4}";
                // A new GUID is made on each read, so two reads of FullUrl return different
                // strings.
                var guid = string.Format("{0}", Guid.NewGuid());
                return string.Format(url, Authority, System.Net.WebUtility.UrlEncode(Resource), ClientId, System.Net.WebUtility.UrlEncode(RedirectUri), IdentityProvider, guid);
            }
        }
    }
}
