// Stand-in for the app's back end: its in-memory state. It is loaded once from Data/seed.json and
// the files under Data/Content, Data/Media and Data/News; requests read and change only this state.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Employment.Mobile.Server;

public sealed class Seed
{
    public List<AppInfo> Apps { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<Client> Clients { get; set; } = new();
    public List<NewsPage> News { get; set; } = new();
    public List<Region> Regions { get; set; } = new();
    public List<JsonObject> Locations { get; set; } = new();
    /// <summary>Rows of [Line1, Suburb, State, Postcode, Latitude, Longitude]; an empty Line1 is a suburb.</summary>
    public List<string[]> Addresses { get; set; } = new();
    public AdwSeed Adw { get; set; } = new();
    public CmsSeed Cms { get; set; } = new();
}

public sealed class AppInfo
{
    public string[] Names { get; set; } = [];
    /// <summary>Per operating system: the minimum supported and the current version.</summary>
    public Dictionary<string, AppVersions> Versions { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    public string LockMessage { get; set; }
    public string UpdateMessage { get; set; }
    /// <summary>Sent with the version check; "{server}" in a value becomes this server's address.</summary>
    public Dictionary<string, string> Settings { get; set; } = new();
    public List<JsonObject> Menu { get; set; } = new();
}

public sealed record AppVersions(string Minimum, string Current, string AppStoreUrl);
public sealed record User(string UniqueName, string GivenName, string Role);
/// <summary>Kind "mygov" gets device registration tokens, kind "adfs" gets the API's JWT.</summary>
public sealed record Client(string ClientId, string Kind, string[] RedirectUris, string Audience);
public sealed record NewsPage(int PageId, string App, string Title, string Url, DateTime LiveDate, DateTime ExpiresDate, string Html1, string Html2);
public sealed record Region(string Group, string Description, string Code);

public sealed class AdwSeed
{
    /// <summary>When the code tables last changed; a client that refreshed later gets no rows.</summary>
    public DateTime Updated { get; set; }
    public DateTime StartDate { get; set; }
    /// <summary>Rows of [Value, LongDesc, ShortDesc?, StartDate?, EndDate?].</summary>
    public Dictionary<string, List<string[]>> Codes { get; set; } = new();
    /// <summary>Rows of [DomValue, DomLongDesc, SubValue, SubLongDesc, StartDate?, EndDate?].</summary>
    public Dictionary<string, List<string[]>> Related { get; set; } = new();
}

public sealed class CmsSeed
{
    public Dictionary<string, List<CmsItem>> Lists { get; set; } = new();
    public Dictionary<string, CmsPage> Pages { get; set; } = new();
    public Dictionary<string, bool> Features { get; set; } = new();
}

public sealed class CmsItem
{
    public int ListItemId { get; set; }
    public int ListId { get; set; }
    public int DisplayOrder { get; set; }
    public string Title { get; set; }
    public string Code { get; set; }
    public string AnswerCode { get; set; }
    public string Value { get; set; }
    public string Description { get; set; }
    public Dictionary<string, string> Extension { get; set; }
}

public sealed record CmsPage(string Title, string Description, string[] Blocks);
public sealed record StoredFile(string Path, byte[] Bytes, DateTime Modified, string ETag);
public sealed record AuthCode(string ClientId, string RedirectUri, User User, string Challenge, string ChallengeMethod, string Resource, string Scope, DateTime Expires);
public sealed record Grant(Client Client, User User, DateTime Expires, string Scope);
public sealed record Ticket(User User, string Destination, DateTime Expires);
public sealed record Device(long Id, string User, string RegistrationToken, string DeviceType, string OperatingSystem, string AppDescription);

public sealed class State
{
    public Seed Seed { get; private init; }
    public Dictionary<string, StoredFile> Content { get; private init; }
    public Dictionary<string, StoredFile> Media { get; private init; }
    public Dictionary<string, StoredFile> NewsImages { get; private init; }

    public readonly ConcurrentDictionary<string, AuthCode> Codes = new();
    public readonly ConcurrentDictionary<string, Grant> RefreshTokens = new();
    public readonly ConcurrentDictionary<string, Grant> AccessTokens = new();
    public readonly ConcurrentDictionary<string, Ticket> Tickets = new();
    public readonly object Gate = new();
    public readonly Dictionary<long, Device> Devices = new();
    public readonly Dictionary<string, Dictionary<string, bool>> NotificationSettings = new(StringComparer.OrdinalIgnoreCase);
    public long NextDeviceId = 1000;

    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };

    /// <summary>The seed folder: the --data option, else Data beside the server.</summary>
    public static string DataDir(IConfiguration configuration) => configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "Data");

    public static string DataDir(IEndpointRouteBuilder routes) => DataDir(routes.ServiceProvider.GetRequiredService<IConfiguration>());

    public static State Load(string dataDir)
    {
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(dataDir, "seed.json")), Json);
        seed.Adw.Codes = new(seed.Adw.Codes, StringComparer.OrdinalIgnoreCase);
        seed.Adw.Related = new(seed.Adw.Related, StringComparer.OrdinalIgnoreCase);
        seed.Cms.Lists = new(seed.Cms.Lists, StringComparer.OrdinalIgnoreCase);
        seed.Cms.Pages = new(seed.Cms.Pages, StringComparer.OrdinalIgnoreCase);
        seed.Cms.Features = new(seed.Cms.Features, StringComparer.OrdinalIgnoreCase);
        var listId = 3000;
        foreach (var list in seed.Cms.Lists.Values)
        {
            listId++;
            for (var i = 0; i < list.Count; i++)
            {
                list[i].ListId = listId;
                if (list[i].ListItemId == 0) list[i].ListItemId = listId * 10 + i + 1;
                if (list[i].DisplayOrder == 0) list[i].DisplayOrder = i + 1;
            }
        }
        return new State
        {
            Seed = seed,
            Content = ReadFiles(Path.Combine(dataDir, "Content")),
            Media = ReadFiles(Path.Combine(dataDir, "Media")),
            NewsImages = ReadFiles(Path.Combine(dataDir, "News")),
        };
    }

    /// <summary>Files of a folder by their path relative to it, with '/' between folders.</summary>
    static Dictionary<string, StoredFile> ReadFiles(string dir)
    {
        var files = new Dictionary<string, StoredFile>(StringComparer.OrdinalIgnoreCase);
        if (!Directory.Exists(dir)) return files;
        foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
        {
            var path = Path.GetRelativePath(dir, file).Replace('\\', '/');
            var bytes = File.ReadAllBytes(file);
            var modified = File.GetLastWriteTime(file);
            files[path] = new StoredFile(path, bytes, modified.AddTicks(-(modified.Ticks % TimeSpan.TicksPerSecond)), $"\"{Convert.ToHexString(SHA256.HashData(bytes))[..16]}\"");
        }
        return files;
    }

    public AppInfo FindApp(string name) =>
        Seed.Apps.FirstOrDefault(a => a.Names.Contains(name ?? "", StringComparer.OrdinalIgnoreCase));

    public User FindUser(string uniqueName) =>
        Seed.Users.FirstOrDefault(u => string.Equals(u.UniqueName, uniqueName, StringComparison.OrdinalIgnoreCase));

    /// <summary>The signed-in user of an API call: its bearer token must be an unexpired API token this server issued.</summary>
    public User Caller(HttpRequest request) =>
        AccessTokens.TryGetValue(BearerToken(request) ?? "", out var grant) && grant.Client.Kind == "adfs" && grant.Expires > DateTime.UtcNow ? grant.User : null;

    public static string BearerToken(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
    }

    public static string ServerUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}";

    public static string Query(HttpRequest request, string name) => request.Query[name].ToString();

    public static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
}
