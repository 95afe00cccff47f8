/*
 * Contracts for an authentication token and its claim set. The token gives its scheme, text,
 * validity and claims; the claim set gives issuer, audience, validity window, unique id, and claim
 * lookup by type.
 */
using System;

namespace Employment.Mobile.Infrastructure.Security
{
    /// <summary>
    /// Enumerating the claim set yields each claim as a pair of type and value.
    /// </summary>
    public interface IAuthorizationClaimSet : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>
    {
        #region Properties

        string Issuer { get; }
        string Audience { get; }

        DateTime ValidNotBefore { get; }
        DateTime ValidExpiry { get; }

        string UniqueId { get; }

        /// <summary>
        /// Indexer that returns the value of a claim by its type.
        /// </summary>
        string this[string claimType] { get; }

        /// <summary>
        /// Returns a key collection from a string dictionary, so the claim types are the keys and
        /// cannot repeat.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string>.KeyCollection ClaimTypeList { get; }

        #endregion

    }

    public interface IAuthenticationToken
    {
        #region Properties

        bool IsTokenValid { get; }

        string Scheme { get; }
        string Token { get; }

        IAuthorizationClaimSet ClaimSet { get; }

        #endregion
    }
}
