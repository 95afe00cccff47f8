/*
 * Holds an OAuth token, built either empty or from the JSON reply of a token endpoint.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable.Models.OIDC
{
    public class Token
    {
        public Token() { }

        /// <summary>
        /// Missing fields become empty strings and a zero lifetime. With expires_in 3600 the token
        /// expires an hour from now, and without it the token is expired at once. Invalid JSON
        /// makes JObject.Parse throw.
        /// </summary>
        public Token(string jsonText)
        {
            JObject jToken = JObject.Parse(jsonText);

            AccessToken = jToken.GetValue("access_token")?.ToString() ?? string.Empty;
            RefreshToken = jToken.GetValue("refresh_token")?.ToString() ?? string.Empty;
            TokenType = jToken.GetValue("token_type")?.ToString() ?? string.Empty;
            int expires = jToken.GetValue("expires_in")?.ToObject<int>() ?? 0;

            ExpiredAt = DateTime.Now.AddSeconds(expires);
        }

        /// <summary>
        /// HasToken depends only on the refresh token. AccessToken is left out of JSON, so a token
        /// read back from JSON reports IsExpired until a new access token is set.
        /// </summary>
        public bool HasToken => !string.IsNullOrWhiteSpace(RefreshToken);
        public bool IsExpired => string.IsNullOrWhiteSpace(AccessToken) || DateTime.Now >= ExpiredAt;
        public string GivenName { get; set; }
        public string TokenType { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpiredAt { get; set; }
        [JsonIgnore]
        public string AccessToken { get; set; }

        public override string ToString()
        {
            return $"HasToken:{HasToken}, TokenType:{TokenType}, AccessToken:{(string.IsNullOrEmpty(AccessToken) ? string.Empty : "***")}, GivenName:{GivenName}, {(IsExpired? "Expired": "Expires")} at {ExpiredAt}";
        }
    }
}
