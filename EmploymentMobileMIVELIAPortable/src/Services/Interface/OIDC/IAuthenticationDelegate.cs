using System;
using Employment.Mobile.MIVELIA.Portable.Models.OIDC;
using Employment.Mobile.Base.Portable.Models.OIDC;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface.OIDC
{
    /// <summary>
    /// Callbacks for the sign-in flow; only one of completed, canceled or failed is expected for
    /// each attempt.
    /// </summary>
    public interface IAuthenticationDelegate
    {
        /// <summary>
        /// Called when the sign-in step returns, before the token is checked.
        /// </summary>
        void OnLoginCompleted(ADFSLogin aDFSLogin);

        /// <summary>
        /// Authentication backed success
        /// </summary>
        /// <remarks>Authentication might not be success if token does not have the right information</remarks>
        void OnAuthenticationCompleted(Token token);

        /// <summary>
        /// Authentication issue occuered causing the process to backout
        /// </summary>
        void OnAuthenticationCanceled(string cancellationReason);

        /// <summary>
        /// The exception passed in may give more detail than the message.
        /// </summary>
        void OnAuthenticationFailed(string message, Exception exception);
    }
}
