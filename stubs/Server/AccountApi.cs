// Stand-in for the app's back end: the myGov and ADFS sign-in services (OAuth 2.0 authorize and token
// endpoints, plain: no login page, an unsigned JWT), single sign-on to the website, and the push
// notification registration and settings of the signed-in user.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public static class AccountApi
{
    const int TokenLifetimeSeconds = 3600;

    public static void Map(WebApplication app, RouteGroupBuilder api)
    {
        foreach (var path in new[] { "/.well-known/openid-configuration", "/oauth/.well-known/openid-configuration" })
            app.MapGet(path, (HttpRequest r) => Results.Ok(new
            {
                issuer = Issuer(r),
                authorization_endpoint = ServerUrl(r) + "/oauth/authorize",
                token_endpoint = ServerUrl(r) + "/oauth/token",
                revocation_endpoint = ServerUrl(r) + "/oauth/token",
                jwks_uri = ServerUrl(r) + "/oauth/jwks",
                response_types_supported = new[] { "code" },
                grant_types_supported = new[] { "authorization_code", "refresh_token" },
                code_challenge_methods_supported = new[] { "plain", "S256" },
                id_token_signing_alg_values_supported = new[] { "none" },
                subject_types_supported = new[] { "public" },
            }));
        app.MapGet("/oauth/jwks", () => Results.Ok(new { keys = Array.Empty<object>() }));

        // The user a run chose with --user NAME (read from the command line only: the USER
        // environment variable is no choice).
        var chosen = new ConfigurationBuilder().AddCommandLine(Environment.GetCommandLineArgs()[1..]).Build()["user"];

        // No login page: the user is the one named by login_hint, else the holder of a myGov
        // access token sent as bearer, else the one --user chose, else the first user of the seed data.
        app.MapGet("/oauth/authorize", (HttpRequest r, State s) =>
        {
            var client = s.Seed.Clients.FirstOrDefault(c => c.ClientId == Query(r, "client_id"));
            var redirectUri = Query(r, "redirect_uri");
            if (client == null || !client.RedirectUris.Contains(redirectUri))
                return Results.BadRequest("unknown client_id or redirect_uri");
            var state = Query(r, "state");
            if (Query(r, "response_type") != "code")
                return Redirect(redirectUri, state, ("error", "unsupported_response_type"));
            var hint = Query(r, "login_hint");
            var user = hint.Length > 0 ? s.FindUser(hint)
                : s.AccessTokens.TryGetValue(BearerToken(r) ?? "", out var myGov) && myGov.Client.Kind == "mygov" && myGov.Expires > DateTime.UtcNow ? myGov.User
                : !string.IsNullOrEmpty(chosen) ? s.Seed.Users.FirstOrDefault(u => chosen.Equals(u.UniqueName, StringComparison.OrdinalIgnoreCase) || chosen.Equals(u.GivenName, StringComparison.OrdinalIgnoreCase))
                : s.Seed.Users.FirstOrDefault();
            if (user == null)
                return Redirect(redirectUri, state, ("error", "access_denied"), ("error_description", "Unknown user"));
            var code = NewSecret();
            s.Codes[code] = new AuthCode(client.ClientId, redirectUri, user, Query(r, "code_challenge"), Query(r, "code_challenge_method"),
                Query(r, "resource"), Query(r, "scope"), DateTime.UtcNow.AddMinutes(5));
            return Redirect(redirectUri, state, ("code", code));
        });

        app.MapPost("/oauth/token", async (HttpRequest r, State s) =>
        {
            var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
            string F(string name) => form?[name].ToString() ?? "";
            var client = s.Seed.Clients.FirstOrDefault(c => c.ClientId == (F("client_id").Length > 0 ? F("client_id") : BasicUser(r)));
            if (client == null)
                return Error(401, "invalid_client");

            if (F("action") == "deregister")
            {
                // Revocation of the device registration: the refresh token and the access token.
                foreach (var token in new[] { F("refresh_token"), F("token") })
                    if (s.RefreshTokens.TryGetValue(token, out var g) && g.Client == client) s.RefreshTokens.TryRemove(token, out _);
                    else if (s.AccessTokens.TryGetValue(token, out g) && g.Client == client) s.AccessTokens.TryRemove(token, out _);
                return Results.Ok(new { });
            }

            Grant grant;
            switch (F("grant_type"))
            {
                case "authorization_code":
                    if (!s.Codes.TryRemove(F("code"), out var code) || code.ClientId != client.ClientId || code.Expires < DateTime.UtcNow
                        || code.RedirectUri != F("redirect_uri") || !VerifierMatches(code, F("code_verifier")))
                        return Error(400, "invalid_grant");
                    grant = new Grant(client, code.User, DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds), code.Scope);
                    return Results.Ok(Issue(s, r, grant, code.Resource, client.Kind == "mygov" ? NewRefreshToken(s, grant) : null));
                case "refresh_token":
                    var refreshToken = F("refresh_token");
                    if (!s.RefreshTokens.TryGetValue(refreshToken, out var held) || held.Client != client)
                        return Error(400, "invalid_grant");
                    grant = held with { Expires = DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds) };
                    return Results.Ok(Issue(s, r, grant, F("resource"), refreshToken));
                default:
                    return Error(400, "unsupported_grant_type");
            }
        });

        // Single sign-on: a one-time link that opens the destination on the website signed in.
        api.MapPost("/SingleSignOn", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var body = await JsonSerializer.DeserializeAsync<JsonElement>(r.Body, Json);
            var url = body.ValueKind == JsonValueKind.Object && body.TryGetProperty("url", out var u) ? u.GetString() : null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var destination) || (destination.Scheme != "https" && destination.Scheme != "http"))
                return Results.BadRequest("url must be an absolute http(s) address");
            var ticket = NewSecret();
            s.Tickets[ticket] = new Ticket(user, destination.AbsoluteUri, DateTime.UtcNow.AddMinutes(2));
            return Results.Ok(new { redirectUrl = $"{ServerUrl(r)}/sso?ticket={ticket}" });
        });

        app.MapGet("/sso", (HttpRequest r, State s) =>
            s.Tickets.TryRemove(Query(r, "ticket"), out var t) && t.Expires > DateTime.UtcNow
                ? Results.Redirect(t.Destination)
                : Results.BadRequest("The sign-on link has expired or was already used."));

        api.MapPost("/Notification/Registration", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var body = await JsonSerializer.DeserializeAsync<Registration>(r.Body, Json);
            if (string.IsNullOrWhiteSpace(body?.RegistrationToken))
                return Results.BadRequest("registrationToken is required");
            lock (s.Gate)
            {
                // The device keeps its id when it registers again (a new token) for the same user.
                var id = s.Devices.TryGetValue(body.CurrentDeviceId, out var known) && known.User == user.UniqueName ? known.Id : ++s.NextDeviceId;
                s.Devices[id] = new Device(id, user.UniqueName, body.RegistrationToken, body.DeviceType, body.OperatingSystem, body.MobileAppDescription);
                return Results.Ok(id);
            }
        });

        // Every category offered to the user's profile, off until the user turns it on.
        api.MapGet("/Notification/Settings", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (s.Gate)
            {
                var saved = s.NotificationSettings.GetValueOrDefault(user.UniqueName) ?? new();
                return Results.Ok(Offered(s, user).Select(code => new { ADWCategoryCode = code, ActiveFlag = saved.GetValueOrDefault(code) }).ToList());
            }
        });

        // Categories are the ADW JSNC codes offered to the user's profile (PRI for role JSR, PUB for JSP).
        api.MapPut("/Notification/Settings", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var body = await JsonSerializer.DeserializeAsync<List<Category>>(r.Body, Json) ?? [];
            var offered = Offered(s, user);
            var unknown = body.Select(c => c.ADWCategoryCode).Where(c => !offered.Contains(c ?? "")).ToList();
            if (unknown.Count > 0)
                return Results.BadRequest("Unknown notification categories: " + string.Join(", ", unknown));
            lock (s.Gate)
            {
                var saved = s.NotificationSettings.TryGetValue(user.UniqueName, out var existing) ? existing : s.NotificationSettings[user.UniqueName] = new();
                foreach (var c in body) saved[c.ADWCategoryCode] = c.ActiveFlag;
                return Results.Ok(saved.Select(kv => new { ADWCategoryCode = kv.Key, ActiveFlag = kv.Value }).ToList());
            }
        });
    }

    sealed record Registration(string RegistrationToken, string DeviceType, string OperatingSystem, string MobileAppDescription, long CurrentDeviceId);
    sealed record Category(string ADWCategoryCode, bool ActiveFlag);

    static HashSet<string> Offered(State s, User user) =>
        s.Seed.Adw.Related.TryGetValue("JSNC", out var rows) ? rows.Where(x => x[2] == (user.Role == "JSP" ? "PUB" : "PRI")).Select(x => x[0]).ToHashSet() : [];

    static string Issuer(HttpRequest r) => ServerUrl(r) + "/oauth";

    /// <summary>The token answer: an opaque myGov access token, or for ADFS the API's unsigned JWT.</summary>
    static Dictionary<string, object> Issue(State s, HttpRequest r, Grant grant, string resource, string refreshToken)
    {
        var accessToken = grant.Client.Kind == "adfs" ? Jwt(r, grant, string.IsNullOrEmpty(resource) ? grant.Client.Audience : resource) : NewSecret();
        s.AccessTokens[accessToken] = grant;
        var answer = new Dictionary<string, object> { ["access_token"] = accessToken, ["token_type"] = "Bearer", ["expires_in"] = TokenLifetimeSeconds };
        if (refreshToken != null) answer["refresh_token"] = refreshToken;
        if (!string.IsNullOrEmpty(grant.Scope)) answer["scope"] = grant.Scope;
        return answer;
    }

    static string NewRefreshToken(State s, Grant grant)
    {
        var token = NewSecret();
        s.RefreshTokens[token] = grant with { Expires = DateTime.MaxValue };
        return token;
    }

    static string Jwt(HttpRequest r, Grant grant, string audience)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var claims = new Dictionary<string, object>
        {
            ["iss"] = Issuer(r), ["aud"] = audience, ["unique_name"] = grant.User.UniqueName, ["given_name"] = grant.User.GivenName,
            ["role"] = grant.User.Role, ["nbf"] = now, ["iat"] = now, ["exp"] = now + TokenLifetimeSeconds, ["jti"] = Guid.NewGuid().ToString("N"),
        };
        // ADFS signs its access tokens and publishes the signing key in its key set. This token
        // has alg none and an empty signature part after the last dot, and /oauth/jwks lists no
        // keys.
        return $"{Base64Url(new { alg = "none", typ = "JWT" })}.{Base64Url(claims)}.";
    }

    static string Base64Url(object value) =>
        Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>PKCE: checked when the client sends a verifier for a code asked with a challenge.</summary>
    static bool VerifierMatches(AuthCode code, string verifier)
    {
        // A code asked with a challenge is redeemed here even when no verifier is sent, while an
        // OAuth server that supports PKCE refuses it. Only a verifier that is sent is compared
        // with the challenge.
        if (string.IsNullOrEmpty(verifier) || string.IsNullOrEmpty(code.Challenge)) return true;
        var expected = code.ChallengeMethod == "S256"
            ? Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))).TrimEnd('=').Replace('+', '-').Replace('/', '_')
            : verifier;
        return expected == code.Challenge;
    }

    /// <summary>The state goes first, so a client that takes everything after "code=" still gets the bare code.</summary>
    static IResult Redirect(string redirectUri, string state, params (string Name, string Value)[] values)
    {
        var parameters = (string.IsNullOrEmpty(state) ? values : values.Prepend(("state", state)))
            .Select(p => $"{p.Item1}={Uri.EscapeDataString(p.Item2)}");
        return Results.Redirect(redirectUri + (redirectUri.Contains('?') ? "&" : "?") + string.Join("&", parameters));
    }

    /// <summary>
    /// Only the user name part of the Basic credentials is kept, and the secret after the colon is
    /// dropped. A client is therefore known by its id alone, whereas an OAuth token endpoint
    /// authenticates a confidential client by its secret.
    /// </summary>
    static string BasicUser(HttpRequest r)
    {
        var header = r.Headers.Authorization.ToString();
        if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return "";
        try { return Uri.UnescapeDataString(Encoding.UTF8.GetString(Convert.FromBase64String(header[6..].Trim())).Split(':')[0]); }
        catch (FormatException) { return ""; }
    }

    static IResult Error(int status, string error) => Results.Json(new { error }, statusCode: status);
}
