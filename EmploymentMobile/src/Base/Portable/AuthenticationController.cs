/*
 * Keeps the app's process-wide sign-in state in static fields shared by every caller: the decoded
 * bearer token, the last result, the last login exception and an in-progress flag. Views call
 * EnsureUserIsAuthenticatedAsync. When OIDC sign-in is switched on, that call fetches any missing
 * Adal settings, runs the OIDC login behind a progress indicator and reports the outcome through
 * UserAuthenticationCompleted. ProcessAuthenticationToken turns a raw JWT into an
 * AuthenticationToken, lets extension handlers veto its claims and stores it only when it is
 * accepted. AuthenticationToken decodes the JWT payload into a claim set, and a small web-view
 * helper loads file content under a progress dialog.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Infrastructure.Security;
using Employment.Mobile.SystemPortable.Models;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Serilog;
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable
{
    public static class AuthenticationController
    {
        /// <summary>
        /// When false, StartUserAuthenticationAsync does nothing, so EnsureUserIsAuthenticatedAsync
        /// just reports whatever state is already held.
        /// </summary>
        public static bool AuthenticateUsingOIDCService = false;
        public static bool Logout = false;
        public static bool PushNotificationEnabled = true;
        public static string NonAuthenticationHomePage = "Home";

        /// <summary>
        /// Set just before an OIDC login starts and cleared first in its completion callback; other
        /// callers poll it in AuthenticateWithOIDC instead of opening a second login.
        /// </summary>
        static bool userAuthenticationInProgress = false;
        /// <summary>
        /// Raised by ProcessAuthenticationToken with the decoded claim set; a handler refuses the
        /// token by throwing AuthenticationException.
        /// </summary>
        static private event EventHandler<IAuthorizationClaimSet> AuthorizationClaimSetValidatingEventHandler;
        /// <summary>
        /// Raised with the outcome after a login attempt, with the view as sender, and by
        /// ProcessAuthenticationResult, with a null sender.
        /// </summary>
        public static event EventHandler<AuthenticationResult> AuthenticationCompletedEventHandler;
        /// <summary>
        /// Resolved on every access rather than cached, so it always reflects what the service
        /// factory currently returns.
        /// </summary>
        static private IAuthenticationService authenticationService
        {
            get { return ServiceFactory.Resolve<IAuthenticationService>(); }
        }

        public static bool UserAuthenticationInProgress
        {
            get { return userAuthenticationInProgress; }
        }
        /// <summary>
        /// Non-null only after ProcessAuthenticationToken accepted a valid token whose claims no
        /// handler refused.
        /// </summary>
        static AuthenticationToken authenticationToken = null;
        public static AuthenticationToken AuthenticationToken
        {
            get { return authenticationToken; }
        }

        #region - Authenticated Controller Routines -

        public static bool IsAuthenticated
        {
            get
            {
                // With data mocking on, the user counts as signed in even when no token is held.
                if (AppMetaData.Current != null && AppMetaData.Current.IsDataMocking)
                {
                    return true;
                }
                return authenticationToken != null;
            }
        }

        /// <summary>
        /// Resets the token, login exception and last result together; the in-progress flag is left
        /// as it is, so a login already running still finishes and reports.
        /// </summary>
        public static void ClearAuthenticationToken()
        {
            authenticationToken = null;
            loginException = null;
            lastAuthenticationResult = AuthenticationResult.None;
        }

        /// <summary>
        /// Allow authentication to be extensible
        ///  * Sets what is doneon AuthorizationClaimSetValidation()
        ///  * Sets what is done on AuthenticationCompleted()
        ///  There is extra information in the claimSet that is used  
        ///      by AuthorizationClaimSetValidation for extra authentication
        ///  Authentication also occurs in UserAuthenticationCompleted()
        /// </summary>
        public static IAuthenticationExtended CustomAuthenticationExtension
        {
            // Setter-only: each assignment subscribes another pair of handlers and never removes
            // earlier ones, so assigning two extensions runs both.
            set
            {
                AuthorizationClaimSetValidatingEventHandler
                    += (sender, claimSet) =>
                    {
                        // The claim set enumerates its raw key/value pairs; copying them into a
                        // dictionary gives the extension a plain lookup of every claim.
                        var values = claimSet.ToDictionary(x => x.Key, x => x.Value);
                        value.ValidateAuthorizationClaimSet(values);
                    };
                AuthenticationCompletedEventHandler
                    += (sender, result) =>
                    {
                        // The sender is null when the event is raised from
                        // ProcessAuthenticationResult, so the extension then receives a null view.
                        value.AuthenticationCompleted(sender as IAuthenticatedBaseView, result);
                    };
            }
        }

        #endregion

        #region - Authentication Routines -

        /// <summary>
        /// Start the user authentication if the user isn't authenticated
        /// </summary>
        /// <param name="authenticatedView"></param>
        /// <returns></returns>
        public static async Task<bool> EnsureUserIsAuthenticatedAsync(IAuthenticatedBaseView authenticatedView)
        {
            // Starts a sign-in only when no token is held; IsAuthenticated is read again
            // afterwards, so the result is true only if a token was stored, or mocking is on, by
            // the time the login call returns.
            if (!IsAuthenticated)
            {
                await StartUserAuthenticationAsync(authenticatedView);
            }
            return IsAuthenticated;
        }

        public async static Task StartUserAuthenticationAsync(IAuthenticatedBaseView authenticatedView)
        {
            if (AuthenticateUsingOIDCService)
            {
                await AuthenticateWithOIDC(authenticatedView);
            }
        }

        private async static Task AuthenticateWithOIDC(IAuthenticatedBaseView authenticatedView)
        {
            // Another caller's login is running: poll once a second until its callback clears the
            // flag, then reuse its outcome rather than opening a second login.
            if (userAuthenticationInProgress)
            {
                while (userAuthenticationInProgress)
                {
                    await Task.Delay(1000);
                }
                // A signed-in, cancelled or errored outcome ends this call and resets the last
                // result to None so the next call tries afresh; a Fail or None outcome falls
                // through and starts a new login.
                if (IsAuthenticated || lastAuthenticationResult.Equals(AuthenticationResult.Cancel) || lastAuthenticationResult.Equals(AuthenticationResult.Error))
                {
                    lastAuthenticationResult = AuthenticationResult.None;
                    return;
                }
            }
            // Missing Adal settings are fetched and applied before the login starts and before the
            // in-progress flag is set.
            await DownloadAdalSettingsIfMissing();
            userAuthenticationInProgress = true;
            lastAuthenticationResult = AuthenticationResult.None;
            loginException = null;
            var oidcService = ServiceFactory.Resolve<IOIDCService>();
            var messageService = ServiceFactory.Resolve<IMessageService>();
            messageService.ShowProgress("Logging in ...", null);
            // The callback is an async lambda passed as an Action, so Login's caller cannot await
            // the UserAuthenticationCompleted call made inside it.
            await oidcService.Login(new Action<OperationResult, string>(async (result, message) =>
            {
                userAuthenticationInProgress = false;
                Log.Verbose($"AuthenticationController.StartUserAuthenticationAsync: Completed Login with result {result}");
                // Only two results are set here: OK on success, and Fail when a failure carries a
                // message; a failure with no message leaves the result None, which
                // UserAuthenticationCompleted handles in its default case by closing the view.
                if (result == OperationResult.Suceeded)
                {
                    lastAuthenticationResult = AuthenticationResult.OK;
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    lastAuthenticationResult = AuthenticationResult.Fail;
                    messageService.DisplayPopupMessage(message);
                }

                messageService.HideProgress();
                // loginException was cleared before Login, so it carries only what
                // ProcessAuthenticationToken or ProcessAuthenticationResult recorded during this
                // attempt.
                await UserAuthenticationCompleted(authenticatedView, lastAuthenticationResult, loginException);
            }));

        }

        private async static Task DownloadAdalSettingsIfMissing()
        {
            // Runs only while the Adal settings are empty; once they are filled this method does
            // nothing.
            if (AdalSettings.AreEmpty)
            {
                Log.Verbose("DownloadAdalSettingsIfMissing");
                var clientVersion = await ServiceFactory.Resolve<ISystemService>().CheckClientVersion(AppMetaData.Current.AppName, AppMetaData.Current.OS, AppMetaData.Current.ApplicationVersionForHydra);
                // A null response or a missing settings list leaves everything unchanged, and
                // SetupAdalSettings is not called.
                if (clientVersion?.Settings != null)
                {
                    var appService = ServiceFactory.Resolve<IAppSettingsService>(); ;
                    foreach (var value in clientVersion.Settings)
                    {
                        // Null entries are skipped; every other key/value pair is written to app
                        // settings before SetupAdalSettings runs.
                        if (value != null)
                        {
                            appService.Set(value.Key, value.Value);
                        }
                    }
                    AdalService.SetupAdalSettings();

                }
            }
        }

        /// <summary>
        /// Last exception from claim validation or from a completion handler; cleared at the start
        /// of each OIDC login and by ClearAuthenticationToken.
        /// </summary>
        public static Exception loginException = null;

        /// <summary>
        /// The result is OK only when the token decodes with a unique_name claim and no validating
        /// handler throws AuthenticationException. A refused valid token gives InvalidAccess and
        /// records the exception. An invalid token gives InvalidAccess, or PoroRequired when its
        /// payload decoded without unique_name but set the PoroRequired flag. Each outcome is also
        /// stored as lastAuthenticationResult.
        /// </summary>
        public static AuthenticationResult ProcessAuthenticationToken(IAuthenticatedBaseView authenticatedView, string authenticationTokenValue)
        {
            var resultCode = AuthenticationResult.InvalidAccess;

            var token = new AuthenticationToken(authenticationTokenValue);

            if (token != null)
            {
                if (token.IsTokenValid)
                {
                    try
                    {
                        // An exception other than AuthenticationException from a handler is not
                        // caught here; it propagates to the caller and leaves the previously
                        // stored token in place.
                        AuthorizationClaimSetValidatingEventHandler?.Invoke(authenticatedView, token.ClaimSet);
                        resultCode = AuthenticationResult.OK;
                        authenticationToken = token;
                    }
                    catch (AuthenticationException ex)
                    {
                        // A refused claim set (e.g. the role): UserAuthenticationCompleted shows its message.
                        loginException = ex;
                        authenticationToken = null;
                    }
                }
                else
                {
                    if (token.IsPoroRequired)
                    {
                        resultCode = AuthenticationResult.PoroRequired;
                    }
                    authenticationToken = null;
                }
            }
            lastAuthenticationResult = resultCode;
            return resultCode;
        }

        /// <summary>
        /// Lets external handlers react to a result, but an Error result is never forwarded.
        /// Handler exceptions of any type are caught, stored in loginException and logged, so this
        /// method does not throw because of them.
        /// </summary>
        public static void ProcessAuthenticationResult(AuthenticationResult authenticationTokenResult)
        {
            if (authenticationTokenResult != AuthenticationResult.Error)
            {
                try
                {
                    AuthenticationCompletedEventHandler?.Invoke(null, authenticationTokenResult);
                }
                catch (AuthenticationException ex)
                {
                    loginException = ex;
                    authenticationTokenResult = AuthenticationResult.Error;
                    Log.Verbose(ex, $"AuthenticationController.ProcessTokenResult: AuthenticationException calling completedeventhandler");
                }
                catch (Exception ex)
                {
                    loginException = ex;
                    authenticationTokenResult = AuthenticationResult.Error;
                    Log.Verbose(ex, $"AuthenticationController.ProcessTokenResult: Exception calling completedeventhandler");
                }
            }
        }

        /// <summary>
        /// Failure results close the authentication view and show an alert only when an exception
        /// message exists. OK keeps the view open. Any other result, such as None or Cancel, closes
        /// the view without an alert.
        /// </summary>
        public async static Task UserAuthenticationCompleted(IAuthenticatedBaseView authenticatedView, AuthenticationResult resultCode, Exception ex)
        {
            string message = null;
            if (ex != null)
                message = ex.Message;

            #region - Handle token exceptions in one place -

            switch (resultCode)
            {
                case AuthenticationResult.InvalidAccess:
                case AuthenticationResult.Fail:
                case AuthenticationResult.Error:
                case AuthenticationResult.PoroRequired:
                    {
                        if (!string.IsNullOrEmpty(message))
                        {
                            await ServiceFactory.Resolve<IMessageService>().DisplayAlertMessageDialogForResult("Error", message, "OK", null, false);
                        }
                        authenticationService.CloseView(false);
                        break;
                    }

                case AuthenticationResult.OK:
                    {
                        break;
                    }

                default:
                    {
                        authenticationService.CloseView(false);
                        break;
                    }
            }
            // Handlers receive the static last result rather than resultCode; when called from the
            // OIDC callback, both hold the same value.
            AuthenticationCompletedEventHandler?.Invoke(authenticatedView, lastAuthenticationResult);
            Log.Verbose($"AuthenticationController.UserAuthenticationCompleted: IsAuthenticated:{IsAuthenticated}");

            #endregion
        }

        private static AuthenticationResult lastAuthenticationResult = AuthenticationResult.None;
        #endregion
    }

    /// <summary>
    /// Bundles a status, access token and exception; the setters are internal, so only this
    /// assembly can fill them in.
    /// </summary>
    public class AuthenticationResultWithToken
    {
        public AuthenticationResult Status { get; internal set; }
        public String AccessToken { get; internal set; }
        public Exception Exception { get; internal set; }
    }

    /// <summary>
    /// Thrown by claim-set validators to refuse a sign-in; ProcessAuthenticationToken catches this
    /// type alone and keeps it in loginException.
    /// </summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message) { }
        public AuthenticationException(string message, Exception innerException) : base(message, innerException) { }
    }

    #region - Token Model -

    public class AuthenticationToken : IAuthenticationToken
    {
        public bool IsTokenValid
        {
            // A token counts as valid only when its payload decoded and carried a non-empty
            // unique_name claim.
            get { return ClaimSet != null && !string.IsNullOrEmpty(ClaimSet.UniqueId); }
        }
        public string Scheme { get; private set; }
        public string Token { get; private set; }
        public IAuthorizationClaimSet ClaimSet { get; private set; }
        /// <summary>
        /// Set by the claim set's constructor from the pororequired claim; it stays false when
        /// decoding stops before that point.
        /// </summary>
        public bool IsPoroRequired { get; set; }

        /// <summary>
        /// A null or empty string leaves every property unset and the token invalid; Scheme and
        /// Token are filled in only for a valid token.
        /// </summary>
        public AuthenticationToken(string tokenString)
        {
            if (!string.IsNullOrEmpty(tokenString))
            {
                DecodeJWTToken(tokenString);
                if (IsTokenValid)
                {
                    Scheme = "Bearer";
                    Token = tokenString;
                }
            }
        }

        protected void DecodeJWTToken(string jwtTokenString)
        {
            AuthorizationClaimSet decodedClaimSet = null;

            // try to decode the base 64 payload of the token - str[1] is the payload
            var str = jwtTokenString.Split('.');
            // A JWT has three dot-separated parts (header, payload, signature); any other count
            // leaves ClaimSet null.
            if (str.Length == 3)
            {
                // Converts base64url to standard base64 and restores stripped padding. A
                // 22-character payload has mod4 2 and gets "==", and a 23-character one gets "=".
                // A length of 1 mod 4 gets "===", which fails to decode.
                var base64String = new System.Text.StringBuilder(str[1].Replace('-', '+').Replace('_', '/'));
                int mod4 = base64String.Length % 4;
                if (mod4 != 0)
                {
                    base64String.Append(new string('=', 4 - mod4));
                }
                // Any failure here is caught, including bad base64, a missing iss or aud claim or
                // an unparsable time value; the token then has a null ClaimSet and is invalid.
                try
                {
                    var tokenBytes = Convert.FromBase64String(base64String.ToString());
                    string tokenString = System.Text.Encoding.UTF8.GetString(tokenBytes, 0, tokenBytes.Length);
                    decodedClaimSet = new AuthorizationClaimSet(this, tokenString);
                }
                catch (Exception ex)
                {
                }
            }
            ClaimSet = decodedClaimSet;
        }

        /// <summary>
        /// Decoded payload claims: the standard ones are lifted into properties, and every claim
        /// remains reachable through the indexer or enumeration.
        /// </summary>
        public class AuthorizationClaimSet : IAuthorizationClaimSet, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>, System.Collections.IEnumerable
        {
            public string Issuer { get; private set; }
            public string Audience { get; private set; }
            public DateTime ValidNotBefore { get; private set; }
            public DateTime ValidExpiry { get; private set; }
            public string UniqueId { get; private set; }
            /// <summary>
            /// A missing claim reads as an empty string rather than throwing.
            /// </summary>
            public string this[string claimType]
            {
                get
                {
                    if (claimSetList.ContainsKey(claimType))
                    {
                        return claimSetList[claimType];
                    }
                    return String.Empty;
                }
            }
            public System.Collections.Generic.Dictionary<string, string>.KeyCollection ClaimTypeList
            {
                get { return claimSetList.Keys; }
            }
            System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, string>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>.GetEnumerator()
            {
                return claimSetList.GetEnumerator();
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return claimSetList.GetEnumerator();
            }

            System.Collections.Generic.Dictionary<string, string> claimSetList;
            /// <summary>
            /// Unix epoch in UTC, the base for the nbf, iat and exp values.
            /// </summary>
            DateTime javaBaseDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            public AuthorizationClaimSet(AuthenticationToken parentToken, string claimSetString)
            {
                claimSetList = JSONHelper.ProcessJSONDataObjectString(claimSetString);
                // These dictionary indexers throw KeyNotFoundException when iss or aud is absent,
                // which aborts construction.
                Issuer = claimSetList["iss"];
                Audience = claimSetList["aud"];
                // nbf wins over iat when both exist; with neither, ValidNotBefore stays
                // DateTime.MinValue, and ValidExpiry does the same without exp.
                if (claimSetList.ContainsKey("nbf"))
                {
                    ValidNotBefore = GenerateDateFromMS(Int64.Parse(claimSetList["nbf"]));
                }
                else if (claimSetList.ContainsKey("iat"))
                {
                    ValidNotBefore = GenerateDateFromMS(Int64.Parse(claimSetList["iat"]));
                }
                if (claimSetList.ContainsKey("exp"))
                {
                    ValidExpiry = GenerateDateFromMS(Int64.Parse(claimSetList["exp"]));
                }
                if (claimSetList.ContainsKey("unique_name"))
                {
                    UniqueId = claimSetList["unique_name"];
                }

                // Reset before the lookup so the flag comes only from this token's own claim;
                // ToLower makes "True" and "TRUE" count as well.
                parentToken.IsPoroRequired = false;
                if (claimSetList.ContainsKey("http://renneza.gov.au/es/2011/03/claims/pororequired"))
                {
                    parentToken.IsPoroRequired = claimSetList["http://renneza.gov.au/es/2011/03/claims/pororequired"].ToLower() == "true";
                }
            }

            /// <summary>
            /// Despite the name, the value is taken as seconds: 10,000 ticks per millisecond times
            /// 1,000 gives ticks per second. For example, an input of 60 gives 600,000,000 ticks,
            /// which is 60 seconds after the epoch.
            /// </summary>
            private DateTime GenerateDateFromMS(Int64 javaDateTimeMS)
            {
                TimeSpan timespan = new TimeSpan(10000 * 1000 * javaDateTimeMS);
                return javaBaseDateTime.Add(timespan);
            }
        }
    }

    #endregion

    #region - View Controller -

    public class WebViewController
    {
        public async Task<string> LoadHtmlContent(string filename)
        {
            var content = string.Empty;
            // content starts empty and is replaced only when the lambda reaches its assignment;
            // the method returns after the progress-dialog task has been awaited.
            await ServiceFactory.Resolve<IMessageService>().ExecuteTaskWithProgressDialogAsync(string.Empty, "Downloading file ...", async () =>
            {
                content = await ServiceFactory.Resolve<IFileStorageService>().LoadFileContentAsync(filename);
            });
            return content;
        }
    }

    #endregion
}
