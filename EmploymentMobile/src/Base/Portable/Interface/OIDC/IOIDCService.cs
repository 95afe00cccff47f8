/*
 * A contract for OpenID Connect sign-in. It holds the given name, token state, PIN login flag,
 * last error message and config, and covers environment setup, login, logout, deregistration and
 * token deletion.
 */
using System;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Models.OIDC;

namespace Employment.Mobile.Base.Portable.Interface.OIDC
{
    public interface IOIDCService
    {
        string GivenName { get; set; }
        bool HasToken { get; }
        bool PINLoginEnabled { get; set; }
        string LastErrorMessage { get; }
        bool ClearCookiesDuringLogin { get; }
        OIDCConfig OIDCConfig { get; }

        void SetEnvironmentConfiguration();

        /// <summary>
        /// The callback gets an OperationResult (succeeded, failed or canceled) plus a string,
        /// alongside the returned bool.
        /// </summary>
        Task<bool> Login(Action<OperationResult, string> callback);

        void Logout();

        Task<bool> DeRegister();

        void DeleteToken();
    }
}
