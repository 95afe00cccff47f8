/*
 * Drives sign-in against two OAuth/OIDC providers configured in OIDCConfig: a MyGov registration
 * flow that yields a stored refresh token, and an ADFS authorization-code login whose access token
 * is handed to AuthenticationController. Each flow opens an in-app web page, waits for its view
 * model to announce itself over MessagingCenter, uses that view model as the IdentityModel
 * browser, then exchanges the returned code through the HttpClient from OAuthRequest. Outcomes
 * come back through stored login and registration callbacks, which the On* handlers invoke and
 * clear, so Login and Register set their callback before any browser step starts. The Token on
 * OIDCConfig is the shared state: it is loaded from OIDCDAL at construction, replaced by
 * registration and refreshes, and written back by SaveToken.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Interface.OIDC;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.OIDC;
using Employment.Mobile.MIVELIA.Portable.LocalDB;
using Employment.Mobile.MIVELIA.Portable.Models.OIDC;
using Employment.Mobile.MIVELIA.Portable.Services.Implementation;
using Employment.Mobile.MIVELIA.XForms.VMs.OAuth;
using Employment.Mobile.SystemPortable.Models;

using IdentityModel;
using IdentityModel.Client;
using IdentityModel.Jwk;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Serilog;
using Xamarin.Forms;
using System.Web;
using Employment.Mobile.MIVELIA.Portable.Services.Interface.OIDC;

namespace Employment.Mobile.MIVELIA.XForms.Services.Implementation
{
    /// <summary>
    /// Implements IAuthenticationDelegate so the auth web page can report completion, cancellation
    /// and failure back into the same instance that started the flow and holds the pending
    /// callbacks.
    /// </summary>
    public class OIDCService : IOIDCService, IAuthenticationDelegate
    {
        /// <summary>
        /// These dependencies are resolved from ServiceFactory on every access rather than captured
        /// once, so they must stay registered for the whole life of this service.
        /// </summary>
        private OIDCDAL _oidcDAL => ServiceFactory.Resolve<OIDCDAL>();
        private OAuthRequest _oAuthRequest => ServiceFactory.Resolve<OAuthRequest>();
        private IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();
        private INavigationService _navigationService => ServiceFactory.Resolve<INavigationService>();

        /// <summary>
        /// Set by Login and consumed by InvokeCallback, which nulls the field after calling it, so
        /// a second outcome for the same attempt finds no callback.
        /// </summary>
        private Action<OperationResult, string> _loginCallback = null;
        /// <summary>
        /// Set by Register; while non-null it takes precedence over the login callback in
        /// OnAuthenticationCanceled and OnAuthenticationFailed, so failures during registration
        /// reach the registration lambda first.
        /// </summary>
        private Action<OperationResult, string> _registrationCallback = null;

        /// <summary>
        /// False when no Token is loaded at all, as well as when the Token reports it has none.
        /// </summary>
        public bool HasToken => OIDCConfig.Token?.HasToken ?? false;
        public string GivenName
        {
            get
            {
                return OIDCConfig.Token?.GivenName ?? string.Empty;
            }
            // Without a token the new name is silently dropped; with one, the change is persisted
            // at once through SaveToken so it survives a restart.
            set
            {
                if (HasToken)
                {
                    OIDCConfig.Token.GivenName = value;
                    Log.Verbose($"OIDCService.GivenName: Set GivenName in token to {GivenName}, saving updated token");
                    SaveToken(OIDCConfig.Token);
                }
            }
        }
        public bool HasLoginConfiguration => OIDCConfig.HasConfig;
        public string LastErrorMessage { get; private set; }
        public OIDCConfig OIDCConfig { get; private set; } = new OIDCConfig();
        public bool ClearCookiesDuringLogin { get; private set; } = true;

        /// <summary>
        /// Stored in app settings under "PINLoginEnabled" and treated as true when the setting has
        /// never been written; Login uses it to choose between the token-based path and
        /// LoginWithoutPIN.
        /// </summary>
        public bool PINLoginEnabled
        {
            get
            {
                return _appSettingsService.Get<bool>("PINLoginEnabled", true);
            }
            set
            {
                _appSettingsService.Set<bool>("PINLoginEnabled", value);
            }
        }

        /// <summary>
        /// Loading here means OIDCDAL must already be resolvable from ServiceFactory when the
        /// service is constructed.
        /// </summary>
        public OIDCService()
        {
            LoadToken();
        }

        /// <summary>
        /// Reads the endpoint and client settings from app settings into OIDCConfig;
        /// DownloadConfigIfMissing calls it after copying the server settings in.
        /// </summary>
        public void SetEnvironmentConfiguration()
        {
            OIDCConfig.UpdateConfig(_appSettingsService);
        }

        //non-Interface Methods

        public void Logout()
        {
            // Keeps the refresh token but blanks the access token, so the stored token remains
            // usable for a later refresh while the session itself ends.
            if (HasToken)
            {
                Log.Verbose("OIDCService.Logout: Logging out and setting cookie removal to true for next login");
                OIDCConfig.Token.AccessToken = string.Empty; //remove the accesstoken to force a refresh
                SaveToken(OIDCConfig.Token);
                // The next Login reports that cookies will be removed; OnLoginCompleted sets this
                // back to false after a successful login.
                ClearCookiesDuringLogin = true;
            }
        }

        //IOIDCService Methods

        public async Task<bool> DeRegister()
        {
            Log.Verbose($"OIDCService.DeRegister");

            // Revocation needs both the MyGov endpoint settings and a current access token, so
            // config is fetched first and the token refreshed if expired; either failing returns
            // false.
            if (await DownloadConfigIfMissing())
            {
                if (await RefreshToken())
                {
                    //now deregister from mygov
                    try
                    {
                        var httpClient = _oAuthRequest.HttpClient;
                        // Sends the current access token together with the refresh token and a
                        // deregister action to the MyGov token endpoint; the extra parameters are
                        // added to the revocation form.
                        var tokenRevocationResponse = await httpClient.RevokeTokenAsync(
                            new TokenRevocationRequest
                            {
                                Address = OIDCConfig.MyGovTokenEndpoint,
                                ClientId = OIDCConfig.MyGovPublicClientId,
                                Token = OIDCConfig.Token.AccessToken,
                                Parameters = new Dictionary<string, string>()
                                {
                                    { "refresh_token", OIDCConfig.Token.RefreshToken },  //required by MyGov
					                { "grant_type", "refresh_token" },                    //required by MyGov
					                { "action", "deregister" },                           //required by MyGov
                                }
                            });
                        // Saving null clears OIDCConfig.Token and deletes the stored row through
                        // DeleteToken, before the response status is examined, so the local token
                        // is gone whatever the server answered.
                        this.SaveToken();
                        // Only an exact 200 counts as success; any other status returns false.
                        return (int)tokenRevocationResponse.HttpStatusCode == 200;
                    }
                    catch (WebException webEx)
                    {
                        // Network failures are reported through ProcessResponseFailed, which fires
                        // OnAuthenticationFailed with the generic login message.
                        ProcessResponseFailed(webEx);
                        Log.Error(webEx, $"OIDCService.DeRegister: WebException");
                    }
                    catch (HttpRequestException httpEx)
                    {
                        // HttpClient usually wraps the transport error; only a wrapped
                        // WebException goes through ProcessResponseFailed, other request errors
                        // are just logged and the method returns false.
                        if (httpEx.InnerException is WebException)
                        {
                            ProcessResponseFailed(httpEx.InnerException as WebException);
                            Log.Error(httpEx.InnerException, $"OIDCService.DeRegister: WebException");
                        }
                        else
                        {
                            Log.Error(httpEx, $"OIDCService.DeRegister: HttpRequestException");
                        }
                    }
                }
            }
            return false;
        }
        public async Task<bool> Login(Action<OperationResult, string> callback)
        {
            Log.Verbose($"OIDCService.Login");

            // Without endpoint settings no flow can start; LastErrorMessage is then set by
            // DownloadConfigIfMissing and false is returned with no callback invoked.
            if (await DownloadConfigIfMissing())
            {
                // Stored before any browser step so the On* handlers, which run later from the web
                // page, can find it.
                _loginCallback = callback;
                if (PINLoginEnabled)
                {
                    // BypassMyGov lets the ADFS login run even with no stored MyGov token and also
                    // skips the expiry check below.
                    if (HasToken || AppMetaData.Current.BypassMyGov)
                    {
                        if (!AppMetaData.Current.BypassMyGov &&
                            (OIDCConfig.Token?.IsExpired ?? false))
                        {
                            // After a successful refresh the token is no longer expired, so the
                            // recursive call reaches the browser login on its second pass; a
                            // failed refresh ends here with an error message and no callback.
                            if (await RefreshToken())
                            {
                                return await Login(_loginCallback);
                            }
                            LastErrorMessage = "Login failed. Please try again later or use mobile-friendly jobactive.gov.au.";
                            return false;
                        }

                        Log.Verbose($"OIDCService.Login: Logging in and returning true, cookies will be {(ClearCookiesDuringLogin ? "removed" : "preserved")}");

                        // Navigates to the auth page and waits up to ten seconds for its view
                        // model; null means the page never announced itself.
                        IBrowser authWebView = await StartAndWaitForAuthWebView();
                        if (authWebView == null)
                        {
                            OnAuthenticationFailed($"Failed to open browser to initiate login", null);
                            return false;
                        }

                        // ProviderInformation is filled in by hand from OIDCConfig, and the
                        // authorization code is exchanged below with HttpClient directly instead
                        // of through the OidcClient response processing.
                        var options = new OidcClientOptions
                        {
                            Authority = OIDCConfig.ADFSAuthorisationEndpoint,
                            ClientId = OIDCConfig.ADFSClientId,
                            RedirectUri = OIDCConfig.ADFSRedirectUri,
                            Scope = string.Empty, //do not send scope as it overrides the registered client ID scopes
                            FilterClaims = false, //do not filter claims, gives us AccessToken.

                            Browser = authWebView,
                            Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode,
                            ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
                            ProviderInformation = new ProviderInformation()
                            {
                                IssuerName = "mygov",
                                AuthorizeEndpoint = OIDCConfig.ADFSAuthorisationEndpoint,
                                TokenEndpoint = OIDCConfig.ADFSTokenEndPoint,
                                KeySet = new JsonWebKeySet(), //forced by IdentityModel, nothing we can do here
                            },
                            BackchannelHandler = _oAuthRequest.MessageHandler, //allows Android to be pinned to mygov certificate
                        };
                        // Routes IdentityModel's own logging into the app's Serilog logger.
                        options.LoggerFactory.AddSerilog(Log.Logger);
                        OidcClient client = new OidcClient(options);

                        // The extra dictionary entries are appended to the authorize request that
                        // PrepareLoginAsync builds; only StartUrl and RedirectUri from the
                        // returned state are used.
                        AuthorizeState state = await client.PrepareLoginAsync(new Dictionary<string, string>()
                        {
                            {"resource", OIDCConfig.ADFSResource},
                            {"RedirectToIdentityProvider", OIDCConfig.ADFSExtraQueryParamRedirectToIdentityProvider },  //required by ADFS
					        { "grant_type", "authorization_code"}                                                       //required by gZero

                        }); //required by AD FS to prevent client asking for selection of IdP

                        //ListenForBrowserClose listens for your view getting closed to handle backbutton key press; alternative looks very complicated, needs int to be returned, threads
                        ListenForBrowserClose();
                        // Any result other than Success falls through to return true without a
                        // callback here; a closed view reaches the caller only through the
                        // OAuth.ClosingWebView message handled by OnAuthenticationCanceled.
                        var result = await authWebView.InvokeAsync(new BrowserOptions(state.StartUrl, state.RedirectUri));
                        if (result.ResultType == BrowserResultType.Success)
                        {
                            var query = HttpUtility.ParseQueryString(result.Response.Substring(result.Response.IndexOf("?") + 1));
                            string myGovSecurityToken = query["code"];
                            if (myGovSecurityToken != null)
                            {
                                HttpClient httpClient = _oAuthRequest.HttpClient;
                                // The code is exchanged at the ADFS token endpoint, not the MyGov
                                // one used for registration and refresh.
                                TokenResponse response = await httpClient.RequestAuthorizationCodeTokenAsync(
                                    new AuthorizationCodeTokenRequest()
                                    {
                                        Address = OIDCConfig.ADFSTokenEndPoint,
                                        ClientId = OIDCConfig.ADFSClientId,
                                        RedirectUri = OIDCConfig.ADFSRedirectUri,
                                        Code = myGovSecurityToken,
                                    });
                                if (!response.IsError)
                                {
                                    // ExpiresIn is passed on as text, so an expiry of 3600 becomes
                                    // "3600".
                                    OnLoginCompleted(
                                        new ADFSLogin()
                                        {
                                            JWTToken = response.AccessToken,
                                            ExpiresIn = string.Format("{0}", response.ExpiresIn),
                                        });
                                }
                                else
                                {
                                    OnAuthenticationFailed(response.Error, null);
                                }
                            }
                            else
                            {
                                // A redirect without a code parameter fails with an empty message,
                                // so the caller receives Failed with no text.
                                OnAuthenticationFailed(string.Empty, null);
                            }
                        }
                    }
                    else
                    {
                        Log.Verbose($"OIDCService.Login: No token to login with, Calling Register and returning false");
                        // With PIN login enabled but no token, the user must first register
                        // through MyGov; Login then returns true below while the real outcome
                        // arrives later through the login callback.
                        await Register(async (result, msg) =>
                        {
                            // The registration callback translates the registration outcome into a
                            // login outcome, so the caller only ever sees its own login callback.
                            switch (result)
                            {
                                case OperationResult.Suceeded:
                                    // Registration saved a token, so this second Login takes the
                                    // token path; it passes the stored login callback along
                                    // because the lambda has no other reference to it.
                                    await Login(_loginCallback);
                                    break;
                                case OperationResult.Canceled:
                                    InvokeCallback(_loginCallback, result, msg);
                                    break;
                                case OperationResult.Failed:
                                    // The registration's own message is replaced with the generic
                                    // registration failure text.
                                    InvokeCallback(_loginCallback, result, "Registration failed. Please try again later or use mobile-friendly jobactive.gov.au.");
                                    break;
                            }
                        });
                    }
                }
                else
                {
                    // With PIN login disabled every login goes straight to ADFS and the result of
                    // that attempt is returned directly.
                    return await LoginWithoutPIN();
                }
                // True here means a flow was started or handed off, not that the user is logged
                // in; success or failure is reported through the callback.
                return true;
            }
            // Reached only when endpoint settings could not be obtained.
            return false;
        }

        public void OnLoginCompleted(ADFSLogin aDFSLogin)
        {
            Log.Verbose($"OIDCService.OnLoginCompleted: ExpiresIn:{aDFSLogin.ExpiresIn}");
            // The browser flow is over, so a later view close must not be treated as a
            // cancellation.
            StopListeningForBrowserClose();
            // The ADFS access token is validated by AuthenticationController; its result is
            // applied only when it is OK, and the switch below maps each result to a callback
            // outcome.
            var authResult = AuthenticationController.ProcessAuthenticationToken(null, aDFSLogin.JWTToken);
            if(authResult == AuthenticationResult.OK)
            {
                AuthenticationController.ProcessAuthenticationResult(authResult);
            }
            switch (authResult)
            {
                case AuthenticationResult.OK:
                    // A successful login makes the token saved before DeleteToken obsolete, so
                    // there is nothing left to restore on a later cancellation.
                    OIDCConfig.BackupToken = null;
                    // Cookies from this session are kept for the next login until Logout or
                    // LoginWithoutPIN sets the flag again.
                    ClearCookiesDuringLogin = false;
                    InvokeCallback(_loginCallback, OperationResult.Suceeded, "");
                    break;
                case AuthenticationResult.InvalidAccessLinked:
                    InvokeCallback(_loginCallback, OperationResult.Failed, "Please go to Australian JobSearch website to link your MyGov username to your Jobseeker Profile.");
                    break;
                default:
                    InvokeCallback(_loginCallback, OperationResult.Failed, "Login failed. Please try again later or use mobile-friendly jobactive.gov.au.");
                    break;
            }
            Log.Verbose($"OIDCService.OnLoginCompleted: Sending event OAuth.AuthenticationComplete");
            // Sent after every outcome, including failures, so listeners learn the auth page's job
            // is done.
            Xamarin.Forms.MessagingCenter.Send("GenericStringSource", "OAuth.AuthenticationComplete");
        }

        public void OnAuthenticationCompleted(Token token)
        {
            // The MyGov token response becomes the stored token, which makes HasToken true for the
            // follow-up Login.
            SaveToken(token);
            Log.Verbose($"OIDCService.OnAuthenticationCompleted: token {token}");
            InvokeCallback(_registrationCallback, OperationResult.Suceeded, "");
        }

        public void OnAuthenticationCanceled(string cancellationReason)
        {
            Log.Verbose($"OIDCService.OnAuthenticationCanceled: Reason:{cancellationReason}");
            StopListeningForBrowserClose();
            // An empty or null reason, as sent by the browser-close listener, is replaced with a
            // fixed text so the caller always receives a message.
            var error = string.IsNullOrEmpty(cancellationReason) ? "Login cancelled, without reason" : cancellationReason;
            // Restores the token that DeleteToken moved into BackupToken, so cancelling does not
            // leave the user without the token they had before.
            if (OIDCConfig.BackupToken?.HasToken ?? false)
            {
                Log.Verbose($"OIDCService.OnAuthenticationCanceled: Restoring backup token");
                SaveToken(OIDCConfig.BackupToken);
            }
            // The registration callback wins when both are set, so a cancelled registration is
            // first mapped by the Register lambda in Login.
            InvokeCallback(_registrationCallback ?? _loginCallback, OperationResult.Canceled, error);
        }

        public void OnAuthenticationFailed(string message, Exception exception)
        {
            Log.Verbose($"OIDCService.OnAuthenticationFailed: message:{message} ex:{exception}");
            StopListeningForBrowserClose();
            // Same routing as cancellation; the exception is only logged, never passed to the
            // callback.
            InvokeCallback(_registrationCallback ?? _loginCallback, OperationResult.Failed, message);
        }

        public void DeleteToken()
        {
            // The current token is kept in memory as a backup before it is dropped, so
            // OnAuthenticationCanceled can restore it.
            OIDCConfig.BackupToken = OIDCConfig.Token;
            OIDCConfig.Token = null;
            // The return value is the number of rows removed and is only logged.
            int rows = _oidcDAL.DeleteToken();
            Log.Verbose($"OIDCService.DeleteToken: Deleted {rows} Token(s) from the database");
        }

        //private methods

        private async Task<bool> DownloadConfigIfMissing()
        {
            // Cleared on every call so a message from an earlier attempt does not linger when this
            // attempt succeeds.
            LastErrorMessage = string.Empty;
            if (!HasLoginConfiguration)
            {
                Log.Verbose($"OIDCService.DownloadConfigIfMissing");
                // The server's client-version response carries the settings for this app name, OS
                // and version; a null response or null Settings means config could not be
                // obtained.
                var clientVersionInfo = await ServiceFactory.Resolve<ISystemService>().CheckClientVersion(AppMetaData.Current.AppName, AppMetaData.Current.OS, AppMetaData.Current.ApplicationVersionForHydra);
                if (clientVersionInfo?.Settings != null)
                {
                    // Null entries are skipped; every other key is written to app settings,
                    // overwriting any previous value.
                    foreach (KeyValue keyValue in clientVersionInfo.Settings)
                    {
                        if (keyValue != null)
                        {
                            _appSettingsService.Set(keyValue.Key, keyValue.Value);
                        }
                    }
                    // Runs even when Settings is an empty list, in which case true is returned
                    // with whatever config app settings already held.
                    SetEnvironmentConfiguration();
                }
                else
                {
                    // The message is left in LastErrorMessage for the caller to show, since no
                    // callback is invoked on this path.
                    LastErrorMessage = "Cannot load the login screen.\nPlease check your internet connection and try again.";
                    return false;
                }
            }
            return true;
        }

        private async Task Register(Action<OperationResult, string> callback)
        {
            Log.Verbose($"OIDCService.Register");
            // Stored before the browser opens so OnAuthenticationCompleted,
            // OnAuthenticationCanceled and OnAuthenticationFailed all route to it.
            _registrationCallback = callback;
            // A missing web view is reported through OnAuthenticationFailed, which reaches the
            // registration callback just stored.
            IBrowser authWebView = await StartAndWaitForAuthWebView();
            if (authWebView == null)
            {
                OnAuthenticationFailed($"Failed to open browser to initiate login", null);
                return;
            }
            var options = new OidcClientOptions
            {
                Authority = OIDCConfig.MyGovAuthorisationEndpoint,
                ClientId = OIDCConfig.MyGovPublicClientId,
                RedirectUri = OIDCConfig.MyGovRedirectUri,
                Scope = "register",
                FilterClaims = false, //do not filter claims, gives us AccessToken.

                Browser = authWebView,
                Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode,
                ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
                ProviderInformation = new ProviderInformation()
                {
                    IssuerName = "mygov",
                    AuthorizeEndpoint = OIDCConfig.MyGovAuthorisationEndpoint,
                    TokenEndpoint = OIDCConfig.MyGovTokenEndpoint,
                    KeySet = new JsonWebKeySet(), //forced by IdentityModel, nothing we can do here
                },
                BackchannelHandler = _oAuthRequest.MessageHandler, //allows Android to be pinned to mygov certificate
            };
            // Turns off issuer-name checking in the discovery policy, since the issuer here is the
            // fixed "mygov" set in ProviderInformation.
            options.Policy.Discovery.ValidateIssuerName = false;
            options.LoggerFactory.AddSerilog(Log.Logger);
            OidcClient client = new OidcClient(options);
            // No extra parameters are added here; the "register" scope in the options is what
            // selects the registration flow.
            AuthorizeState state = await client.PrepareLoginAsync();

            //ListenForBrowserClose listens for your view getting closed to handle backbutton key press; alternative looks very complicated, needs int to be returned, threads
            ListenForBrowserClose();
            // Non-success browser results end the method with no callback; only the close listener
            // reports cancellation then.
            var result = await authWebView.InvokeAsync(new BrowserOptions(state.StartUrl, state.RedirectUri));
            if (result.ResultType == BrowserResultType.Success)
            {
                // The code is taken from the code parameter in the query of the redirect response.
                var query = HttpUtility.ParseQueryString(result.Response.Substring(result.Response.IndexOf("?") + 1));
                string token = query["code"];
                // A missing or empty code fails with the provider's error_description, or an empty
                // string when that is absent too.
                if (string.IsNullOrEmpty(token))
                {
                    OnAuthenticationFailed(query["error_description"] ?? string.Empty, null);
                    return;
                }
                HttpClient httpClient = _oAuthRequest.HttpClient;
                TokenResponse response = await httpClient.RequestAuthorizationCodeTokenAsync(
                    new AuthorizationCodeTokenRequest()
                    {
                        Address = OIDCConfig.MyGovTokenEndpoint,
                        ClientId = OIDCConfig.MyGovPublicClientId,
                        RedirectUri = OIDCConfig.MyGovRedirectUri,
                        Code = token,
                    });
                if (!response.IsError)
                {
                    // The raw token response is parsed by Token and saved through
                    // OnAuthenticationCompleted, which also fires the registration callback with
                    // Succeeded.
                    OnAuthenticationCompleted(
                        new Token(response.Raw));
                }
                else
                {
                    // Uses the provider's description rather than the short error code used by the
                    // ADFS paths.
                    OnAuthenticationFailed(response.ErrorDescription, null);
                }
            }
        }

        private async Task<bool> LoginWithoutPIN()
        {
            // Same ADFS flow as the token path in Login, but it needs no stored MyGov token and
            // returns its outcome as a bool as well as through the login callback.
            IBrowser authWebView = await StartAndWaitForAuthWebView();
            if (authWebView == null)
            {
                OnAuthenticationFailed($"Failed to open browser to initiate login", null);
                return false;
            }

            var options = new OidcClientOptions
            {
                Authority = OIDCConfig.ADFSAuthorisationEndpoint,
                ClientId = OIDCConfig.ADFSClientId,
                RedirectUri = OIDCConfig.ADFSRedirectUri,
                Scope = string.Empty, //do not send scope as it overrides the registered client ID scopes
                FilterClaims = false, //do not filter claims, gives us AccessToken.

                Browser = authWebView,
                Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode,
                ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
                ProviderInformation = new ProviderInformation()
                {
                    IssuerName = "mygov",
                    AuthorizeEndpoint = OIDCConfig.ADFSAuthorisationEndpoint,
                    TokenEndpoint = OIDCConfig.ADFSTokenEndPoint,
                    KeySet = new JsonWebKeySet(), //forced by IdentityModel, nothing we can do here
                },
                BackchannelHandler = _oAuthRequest.MessageHandler, //allows Android to be pinned to mygov certificate
            };
            options.Policy.Discovery.ValidateIssuerName = false;
            options.LoggerFactory.AddSerilog(Log.Logger);
            OidcClient client = new OidcClient(options);

            // Identical authorize parameters to the PIN path in Login; keep the two in step when
            // either changes.
            AuthorizeState state = await client.PrepareLoginAsync(new Dictionary<string, string>()
            {
                {"resource", OIDCConfig.ADFSResource},
                {"RedirectToIdentityProvider", OIDCConfig.ADFSExtraQueryParamRedirectToIdentityProvider },  //required by ADFS
				{ "grant_type", "authorization_code"}                                                       //required by gZero

            }); //required by AD FS to prevent client asking for selection of IdP

            //ListenForBrowserClose listens for your view getting closed to handle backbutton key press; alternative looks very complicated, needs int to be returned, threads
            ClearCookiesDuringLogin = true; //first login step, clear cookies
            ListenForBrowserClose();
            // Listening starts only after the cookie flag is set, so both are in place before the
            // page is shown.
            var result = await authWebView.InvokeAsync(new BrowserOptions(state.StartUrl, state.RedirectUri));
            if (result.ResultType == BrowserResultType.Success)
            {
                // See Login for how the query is split from the redirect; an explicit error
                // parameter is checked first here, before looking for a code.
                var query = HttpUtility.ParseQueryString(result.Response.Substring(result.Response.IndexOf("?") + 1));
                var error = query["error"];
                if (!string.IsNullOrEmpty(error))
                {
                    var error_description = query["error_description"];
                    // An error with no description still yields a readable message for the
                    // callback.
                    if (error_description == null)
                    {
                        error_description = "Login failed";
                    }
                    OnAuthenticationFailed(error_description, null);
                }
                else
                {
                    // An empty or missing code with no error parameter ends with false and no
                    // callback invoked.
                    string myGovSecurityToken = query["code"];
                    if (!string.IsNullOrEmpty(myGovSecurityToken))
                    {
                        HttpClient httpClient = _oAuthRequest.HttpClient;
                        TokenResponse response = await httpClient.RequestAuthorizationCodeTokenAsync(
                            new AuthorizationCodeTokenRequest()
                            {
                                Address = OIDCConfig.ADFSTokenEndPoint,
                                ClientId = OIDCConfig.ADFSClientId,
                                RedirectUri = OIDCConfig.ADFSRedirectUri,
                                Code = myGovSecurityToken
                            });
                        // True is returned once the code exchange succeeds, even if
                        // OnLoginCompleted then reports Failed through the callback because
                        // AuthenticationController rejected the token.
                        if (!response.IsError)
                        {
                            OnLoginCompleted(
                                new ADFSLogin()
                                {
                                    JWTToken = response.AccessToken,
                                    ExpiresIn = string.Format("{0}", response.ExpiresIn)
                                });
                            return true;
                        }
                        else
                        {
                            OnAuthenticationFailed(response.Error, null);
                        }
                    }
                }
            }
            // Reached for a non-success browser result, an error or missing code, or a failed code
            // exchange.
            return false;
        }

        /// <summary>
        /// Returns true when a usable token exists after the call: either it was unexpired and no
        /// request was made, or a refresh returned a response with both token_type and
        /// access_token.
        /// </summary>
        private async Task<bool> RefreshToken(bool forceRefresh = false)
        {
            Log.Verbose($"OIDCService.RefreshToken: forceRefresh:{forceRefresh}");
            bool tokenValid = false;
            // Without a token nothing can be refreshed and false is returned without a request.
            if (HasToken)
            {
                // An unexpired token is trusted as is unless forceRefresh asks for a server round
                // trip.
                if (forceRefresh || (OIDCConfig.Token?.IsExpired ?? false))
                {
                    try
                    {
                        var httpClient = _oAuthRequest.HttpClient;
                        // The refresh goes to the MyGov token endpoint, using the public client id
                        // both as client id and as the resource parameter, with the "register"
                        // scope.
                        TokenResponse response = await httpClient.RequestRefreshTokenAsync(
                            new RefreshTokenRequest
                            {
                                Address = OIDCConfig.MyGovTokenEndpoint,
                                ClientId = OIDCConfig.MyGovPublicClientId,
                                RefreshToken = OIDCConfig.Token.RefreshToken,
                                Parameters = new Dictionary<string, string>()
                                {
                                    { "resource", OIDCConfig.MyGovPublicClientId },
					                { "scope", "register" },
				                }
                            });
                        if (!response.IsError)
                        {
                            // An error-free response with any status other than OK leaves
                            // tokenValid false and logs nothing.
                            if (response.HttpStatusCode == HttpStatusCode.OK)
                            {
                                Log.Verbose($"OIDCService.RefreshToken: Result:{response}");
                                var tempResult = response.Raw;
                                // Non-JSON bodies are rejected and logged as errors with the raw
                                // text, leaving the old token in place.
                                if (tempResult.IsJson())
                                {
                                    // A refresh token can be valid, but have no associated access token eg when pin expires, sometimes not sure why
                                    if(tempResult.Contains("token_type") && tempResult.Contains("access_token"))
                                    {
                                        // The given name is copied from the current token onto the
                                        // replacement so it is not lost when the stored token is
                                        // overwritten.
                                        SaveToken(new Token(tempResult)
                                        {
                                            GivenName = this.GivenName
                                        });
                                        tokenValid = true;
                                    }
                                    else
                                    {
                                        Log.Error(new Exception(tempResult), "OIDCService.RefreshToken: Json Error Response");
                                    }
                                }
                                else
                                {
                                    Log.Error(new Exception(tempResult), "OIDCService.RefreshToken: Non Json Response");
                                }
                            }
                        }
                        else
                        {
                            // IdentityModel reports protocol and transport errors through the
                            // response, so failures here are logged rather than thrown.
                            Log.Error(response.Exception, "OIDCService.RefreshToken: Exception calling refreshtoken");
                        }
                    }
                    catch (WebException webEx)
                    {
                        ProcessResponseFailed(webEx);
                        Log.Error(webEx, $"OIDCService.RefreshToken: WebException");
                    }
                    catch (HttpRequestException httpEx)
                    {
                        // A wrapped WebException also fires OnAuthenticationFailed through
                        // ProcessResponseFailed, so a pending login or registration callback
                        // receives Failed.
                        if (httpEx.InnerException is WebException)
                        {
                            ProcessResponseFailed(httpEx.InnerException as WebException);
                            Log.Error(httpEx.InnerException, $"OIDCService.RefreshToken: WebException");
                        }
                        Log.Error(httpEx, $"OIDCService.RefreshToken: HttpRequestException");
                    }
                }
                else //not expired on client!
                {
                    // Client-side expiry is the only check; the token is not validated with the
                    // server on this path.
                    tokenValid = true;
                }
            }
            return tokenValid;
        }

        /// <summary>
        /// Always ends in OnAuthenticationFailed with the generic message; a 401 status only adds
        /// detailed logging of the response first.
        /// </summary>
        protected void ProcessResponseFailed(WebException webException)
        {
            string errorMessage = "Login failed. Please try again later or use mobile-friendly jobactive.gov.au.";
            // A WebException without an HttpWebResponse gives a null status, which falls to the
            // default case.
            switch ((webException.Response as HttpWebResponse)?.StatusCode)
            {
                case HttpStatusCode.Unauthorized:   //refresh token will be false, get a new token
                    {
                        var httpWebResponse = webException.Response as HttpWebResponse;
                        Log.Verbose($"OIDCService.ProcessResponseFailed: {webException.Response.ResponseUri} Returned Unauthorized ContentLength:{httpWebResponse?.ContentLength}, StatusCode:{httpWebResponse?.StatusCode}, StatusDescription:{httpWebResponse?.StatusDescription}");
                        Log.Error(webException, $"OIDCService.ProcessResponseFailed");
                    }
                    break;
                default:
                    break;
            }
            // The WebException is passed along for logging only; the callback receives just the
            // generic text.
            OnAuthenticationFailed(errorMessage, webException);
        }

        private void ListenForBrowserClose()
        {
            // Removing any earlier subscription first keeps repeated calls from stacking handlers,
            // which would fire the cancellation more than once.
            StopListeningForBrowserClose();
            // A closing auth view is treated as a user cancellation; OnLoginCompleted and
            // OnAuthenticationFailed unsubscribe, so a view closed after an outcome does not
            // cancel again.
            MessagingCenter.Subscribe<string>(this, "OAuth.ClosingWebView", (sender) =>
            {
                Log.Verbose($"OIDCService.ListenForBrowserClose: OAuth.ClosingWebView event");
                OnAuthenticationCanceled(string.Empty);
            });
        }

        private void StopListeningForBrowserClose()
        {
            MessagingCenter.Unsubscribe<string>(this, "OAuth.ClosingWebView");
        }

        private async Task<IBrowser> StartAndWaitForAuthWebView()
        {
            // Milliseconds, so the timeout message reports 10 seconds.
            const int timeout = 10000;
            // Completed by the auth page's view model, which is itself the IBrowser the flows use.
            TaskCompletionSource<IBrowser> tcs = new TaskCompletionSource<IBrowser>();
            // Subscribed before navigating so an opened message sent during StartView cannot be
            // missed; TrySetResult ignores any repeat message.
            MessagingCenter.Subscribe<AuthWebPageVM>(this, "OAuth.OIDCWebViewOpened", (sender) =>
            {
                tcs.TrySetResult(sender);
            });

            Log.Verbose($"OIDCService.StartAndWaitForAuthWebView: Starting and then waiting for auth webview to load");
            // Starts navigation to the auth page, whose view model is expected to send
            // "OAuth.OIDCWebViewOpened" once it is ready.
            _navigationService.StartView(new LinkItem("OAuth webpage", "AuthWebPage"));
            //either the completed task or the timeout task will complete first
            await Task.WhenAny(tcs.Task, Task.Delay(timeout));
            // Unsubscribed whichever task finished first, so a late opened message after a timeout
            // has no effect.
            MessagingCenter.Unsubscribe<AuthWebPageVM>(this, "OAuth.OIDCWebViewOpened");
            // A completed source here can only hold a result, since nothing sets an exception or
            // cancels it.
            if (tcs.Task.IsCompleted)
            {
                Log.Verbose($"OIDCService.StartAndWaitForAuthWebView: Web view loaded returning VM");
                return tcs.Task.Result;
            }
            else
            {
                string message = $"OIDCService.StartAndWaitForAuthWebView: Timeout of {TimeSpan.FromMilliseconds(timeout).TotalSeconds} seconds exceeded without getting OIDC webview";
                var ex = new Exception(message);
                Log.Error(ex, message);
                // Callers treat null as a failed start and report it through
                // OnAuthenticationFailed.
                return null;
            }
        }

        private void InvokeCallback(Action<OperationResult, string> callback, OperationResult result, string message = "")
        {
            // A null callback is skipped, but the matching field is still cleared below.
            callback?.Invoke(result, message);
            // Fields are cleared after the callback runs, so each stored callback fires once per
            // assignment; delegate equality decides which field matched, and both are cleared if
            // they hold the same delegate.
            if (callback == _loginCallback)
            {
                _loginCallback = null;
            }
            if (callback == _registrationCallback)
            {
                _registrationCallback = null;
            }
        }

        private void LoadToken()
        {
            try
            {
                // A null from the DAL leaves the service with no token, so HasToken is false and a
                // PIN login starts with registration.
                OIDCConfig.Token = _oidcDAL.GetToken();
                if (OIDCConfig.Token == null)
                {
                    Log.Verbose($"OIDCService.LoadToken: PreExisting Token not found or invalid");
                }
                else
                {
                    Log.Verbose($"OIDCService.LoadToken: PreExisting Token Loaded from Database:{OIDCConfig.Token}");
                }
            }
            catch (Exception ex)
            {
                // Any read failure is swallowed and logged, leaving Token unassigned rather than
                // failing construction.
                Log.Verbose($"OIDCService.LoadToken: Token corrupt, not loading Message:" + ex.Message);
            }
        }

        private void SaveToken(Token token = null)
        {
            // The in-memory token is replaced before persisting, so HasToken reflects the new
            // value even if the database write fails.
            OIDCConfig.Token = token;
            if (token == null)
            {
                // Saving null is how callers remove the token; the stored row is deleted as well.
                DeleteToken();
            }
            else
            {
                // The DAL result is only logged; a failed write is not reported to callers.
                bool result = _oidcDAL.SaveToken(token);
                Log.Verbose($"OIDCService.SaveToken: Saving Token to Database :" + (result == true ? "succeeded" : "failed"));
            }
        }
    }
}
