// Stand-in for the app's back end: start-up calls of SystemService (version check, menu, news) and
// FileStorageService (list of changed files, the files themselves under /Content/{AppName}/).
using System.Globalization;
using Microsoft.AspNetCore.StaticFiles;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public static class SystemApi
{
    static readonly FileExtensionContentTypeProvider ContentTypes = new();

    public static void Map(WebApplication app, RouteGroupBuilder api)
    {
        api.MapGet("/System/ClientVersion", (HttpRequest r, State s) =>
        {
            var found = FindVersions(s, r, out var appInfo, out var versions, out var version);
            if (found != null) return found;
            var locked = version < Normalise(versions.Minimum);
            var current = !locked && version >= Normalise(versions.Current);
            return Results.Ok(new
            {
                versions.AppStoreUrl,
                TargetUrl = (string)null,
                Lock = locked,
                Current = current,
                Message = locked ? appInfo.LockMessage : current ? null : appInfo.UpdateMessage,
                // A version that must update gets no settings, so it cannot be configured to sign in.
                Settings = locked ? null : appInfo.Settings.Select(kv => new { kv.Key, Value = kv.Value?.Replace("{server}", ServerUrl(r)) }),
            });
        });

        api.MapGet("/System/Menu", (HttpRequest r, State s) =>
            FindVersions(s, r, out var appInfo, out _, out _) ?? Results.Ok(appInfo.Menu));

        api.MapGet("/v1/news", (HttpRequest r, State s) =>
        {
            var image = Query(r, "image");
            if (!string.IsNullOrEmpty(image))
                return s.NewsImages.TryGetValue(image, out var file) ? File(file) : Results.NotFound();
            var now = DateTime.Now;
            return Results.Ok(new
            {
                Data = s.Seed.News
                    .Where(n => string.Equals(n.App, Query(r, "app"), StringComparison.OrdinalIgnoreCase) && n.LiveDate <= now && now < n.ExpiresDate)
                    .Select(n => new { n.PageId, n.Title, n.Url, n.LiveDate, n.ExpiresDate }),
            });
        });

        api.MapGet("/v1/news/{pageId:int}", (int pageId, State s) =>
        {
            var now = DateTime.Now;
            var page = s.Seed.News.FirstOrDefault(n => n.PageId == pageId && n.LiveDate <= now && now < n.ExpiresDate);
            return page == null ? Results.NotFound() : Results.Ok(new { Data = new { page.PageId, page.Title, page.Url, page.LiveDate, page.ExpiresDate, page.Html1, page.Html2 } });
        });

        // Files changed after the client's last check (local time, as the client sends it); the
        // answer's TimeStamp is what the client sends next time.
        api.MapGet("/FileStorage", (HttpRequest r, State s) =>
        {
            var appName = Query(r, "appName");
            if (s.FindApp(appName) == null) return Results.NotFound();
            var since = DateTime.TryParse(Query(r, "timestamp"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : DateTime.MinValue;
            var now = DateTime.Now;
            return Results.Ok(new
            {
                RelativePath = $"/Content/{appName}/",
                FileNames = s.Content.Values.Where(f => f.Modified > since).Select(f => f.Path).OrderBy(p => p, StringComparer.Ordinal),
                TimeStamp = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Unspecified),
            });
        });

        app.MapGet("/Content/{appName}/{**path}", (string appName, string path, State s) =>
            s.FindApp(appName) != null && s.Content.TryGetValue(path ?? "", out var file) ? File(file) : Results.NotFound());
    }

    /// <summary>Answers ETag / If-Modified-Since requests with 304 when the file is unchanged.</summary>
    public static IResult File(StoredFile file) =>
        Results.Bytes(file.Bytes, ContentTypes.TryGetContentType(file.Path, out var type) ? type : "application/octet-stream",
            lastModified: new DateTimeOffset(file.Modified), entityTag: new Microsoft.Net.Http.Headers.EntityTagHeaderValue(file.ETag));

    /// <summary>Finds the app and operating system of the query; a non-null result is the error to answer.</summary>
    static IResult FindVersions(State s, HttpRequest r, out AppInfo appInfo, out AppVersions versions, out Version version)
    {
        versions = null;
        version = null;
        appInfo = s.FindApp(Query(r, "app"));
        if (appInfo == null || !appInfo.Versions.TryGetValue(Query(r, "os"), out versions))
            return Results.NotFound();
        if (!Version.TryParse(Query(r, "version"), out version))
            return Results.BadRequest("version must be a version number such as 1.0.0");
        version = Normalise(version.ToString());
        return null;
    }

    /// <summary>Pads to four parts, so that 1.2 and 1.2.0.0 compare equal.</summary>
    static Version Normalise(string text)
    {
        var v = Version.Parse(text);
        return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
    }
}
