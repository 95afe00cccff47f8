// Stand-in for the app's back end: reference data the app reads without signing in (addresses and
// regions, ADW code tables, CMS lists, pages, media and feature switches).
using System.Globalization;
using Microsoft.AspNetCore.StaticFiles;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public static class ReferenceApi
{
    static readonly FileExtensionContentTypeProvider ContentTypes = new();

    public static void Map(RouteGroupBuilder api)
    {
        // Regions (also the app's reachability probe), or an address / suburb search.
        api.MapGet("/Address", (HttpRequest r, State s) =>
        {
            if (bool.TryParse(Query(r, "regions"), out var regions) && regions)
                return Results.Ok(s.Seed.Regions);
            var tokens = Query(r, "filter").ToUpperInvariant().Split([' ', ','], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var max = int.TryParse(Query(r, "maxResults"), out var m) && m > 0 ? Math.Min(m, 100) : 20;
            var suburbs = bool.TryParse(Query(r, "suburb"), out var sb) && sb;
            var rows = s.Seed.Addresses.Select((a, i) => (Row: a, Index: i));
            rows = suburbs
                ? rows.GroupBy(x => (x.Row[1], x.Row[2], x.Row[3])).Select(g => g.OrderBy(x => x.Row[0].Length).First())
                : rows.Where(x => x.Row[0].Length > 0);
            return Results.Ok(rows
                .Select(x =>
                {
                    var line1 = suburbs ? null : x.Row[0];
                    var text = $"{line1} {x.Row[1]} {x.Row[2]} {x.Row[3]}".ToUpperInvariant();
                    var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var score = tokens.Length == 0 || !tokens.All(text.Contains) ? 0 : 100 * tokens.Count(t => words.Any(w => w.StartsWith(t, StringComparison.Ordinal))) / tokens.Length;
                    return (Text: text, Score: score, Address: new
                    {
                        Suburb = x.Row[1], Postcode = x.Row[3], State = x.Row[2], Line1 = line1, Line2 = (string)null,
                        Latitude = x.Row[4], Longitude = x.Row[5], MatchScore = $"{score}",
                        GnafId = suburbs ? null : $"GA{x.Row[2]}{710000000 + x.Index}",
                        IntechOverride = false, ReliabilityLevel = suburbs ? 5 : 2, AddressQualityFlag = 0, ErrorCode = 0,
                    });
                })
                .Where(x => x.Score > 0)
                .OrderByDescending(x => x.Score).ThenBy(x => x.Text.IndexOf(tokens[0], StringComparison.Ordinal)).ThenBy(x => x.Text, StringComparer.Ordinal)
                .Take(max)
                .Select(x => x.Address));
        });

        api.MapGet("/Address/locations", (State s) => Results.Ok(s.Seed.Locations));

        // Code tables: all rows when they changed after the client's last refresh, else none.
        api.MapGet("/Adw/Code", (HttpRequest r, State s) =>
        {
            var adw = s.Seed.Adw;
            if (!adw.Codes.TryGetValue(Query(r, "code"), out var rows) || ChangedSince(r) >= adw.Updated)
                return Results.Ok(Array.Empty<object>());
            return Results.Ok(rows.Select(c => new
            {
                Value = c[0], LongDesc = c[1], ShortDesc = At(c, 2) ?? c[1],
                StartDate = Date(At(c, 3)) ?? adw.StartDate, EndDate = Date(At(c, 4)),
            }));
        });

        api.MapGet("/Adw/RelatedCode", (HttpRequest r, State s) =>
        {
            var adw = s.Seed.Adw;
            if (!adw.Related.TryGetValue(Query(r, "code"), out var rows) || ChangedSince(r) >= adw.Updated)
                return Results.Ok(Array.Empty<object>());
            return Results.Ok(rows.Select(c => new
            {
                DomValue = c[0], DomLongDesc = c[1], DomShortDesc = c[1], SubValue = c[2], SubLongDesc = c[3], SubShortDesc = c[3],
                StartDate = Date(At(c, 4)) ?? adw.StartDate, EndDate = Date(At(c, 5)),
            }));
        });

        api.MapGet("/cms/GetPublishedList", (HttpRequest r, State s) =>
            Results.Ok(s.Seed.Cms.Lists.TryGetValue(Query(r, "uniqueKey"), out var list)
                ? list.OrderBy(i => i.DisplayOrder).Select(i => new
                {
                    i.ListItemId, i.ListId, ParentListItemId = (int?)null, i.DisplayOrder, i.Title, i.Code, i.AnswerCode, i.Value, i.Description,
                    ExtensionProperties = i.Extension?.Select(kv => new { kv.Key, kv.Value }),
                })
                : []));

        api.MapGet("/cms/GetPublishedPage", (HttpRequest r, State s) =>
        {
            var key = Query(r, "uniqueKey");
            if (!s.Seed.Cms.Pages.TryGetValue(key, out var page)) return Results.NotFound();
            return Results.Ok(new
            {
                PageId = 100 + s.Seed.Cms.Pages.Keys.ToList().IndexOf(key), SiteId = 1, Url = key, ParentPageId = (int?)null, ParentPageUrl = (string)null,
                IsPhysicalPage = true, DisplayOrder = 1, LayoutId = (int?)null, LayoutName = "Default",
                page.Title, BreadcrumbTitle = page.Title, HeadingTitle = page.Title, page.Description, MetaDescription = page.Description,
                ContentBlocks = page.Blocks.Select((b, i) => new { BlockNumber = i + 1, BlockName = $"Block{i + 1}", Content = b }),
            });
        });

        api.MapGet("/cms/GetPublishedMedia", (HttpRequest r, State s) =>
            s.Media.TryGetValue(Query(r, "uniqueKey").TrimStart('/'), out var file)
                ? Results.Ok(new { Url = "/" + file.Path, Name = Path.GetFileName(file.Path), MimeType = MimeType(file), Content = file.Bytes, ContentLength = file.Bytes.Length, UpdatedOn = file.Modified })
                : Results.NotFound());

        api.MapGet("/cms/IsFeatureEnabled", (HttpRequest r, State s) =>
            Results.Ok(s.Seed.Cms.Features.TryGetValue(Query(r, "uniqueKey"), out var on) && on));

        api.MapGet("/cms/GetMediaItemsMetadata", (State s) =>
            Results.Ok(s.Media.Values.OrderBy(f => f.Path, StringComparer.Ordinal).Select(f => new
            {
                Url = "/" + f.Path, Name = Path.GetFileName(f.Path), MimeType = MimeType(f), UpdatedOn = f.Modified,
                ContentLength = (long)f.Bytes.Length, ContentHash = f.ETag.Trim('"'),
            })));
    }

    static string MimeType(StoredFile f) => ContentTypes.TryGetContentType(f.Path, out var t) ? t : "application/octet-stream";

    static string At(string[] row, int i) => row.Length > i ? row[i] : null;

    static DateTime? Date(string text) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    /// <summary>The client's last refresh ("current", sent as a UTC date such as 2024-07-01 00:00:00Z).</summary>
    static DateTime ChangedSince(HttpRequest r) =>
        DateTime.TryParse(Query(r, "current"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : DateTime.MinValue;
}
