// Stand-in for the app's back end: what the signed-in job seeker reads (inbox/messages and
// inbox/readmessage, Nudge/nudges and Nudge/dismissnudge, Jobseeker/alljobseekermessages). Each
// seed user's messages, nudges and notices come from Data/messages.json; reading a message and
// dismissing a nudge are kept in memory and change what later reads (and the dashboard) return; the
// nudge to the re-engagement declaration is served only while EffortState has one to make.
using System.Text.Json;
using System.Text.Json.Nodes;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public sealed record InboxMessage(string Subject, string Message, DateTime Received, bool ReadStatus);

public sealed class MessagesState
{
    sealed record SeedMessage(string Subject, string Message, int HoursAgo, bool Read);
    sealed record SeedUser(List<SeedMessage> Inbox, List<JsonObject> Nudges, List<JsonObject> Notices);

    readonly Dictionary<string, SeedUser> users;
    readonly Dictionary<string, List<InboxMessage>> inboxes = new();
    readonly HashSet<(string User, string ResourceId)> dismissedNudges = new();
    readonly object gate = new();

    MessagesState(Dictionary<string, SeedUser> users, DateTime now)
    {
        this.users = users;
        // Whole seconds and no time zone, so that a message the app sends back matches the one sent.
        now = DateTime.SpecifyKind(now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)), DateTimeKind.Unspecified);
        foreach (var (user, seed) in users)
            inboxes[user] = (seed.Inbox ?? []).Select(m => new InboxMessage(m.Subject, m.Message, now.AddHours(-m.HoursAgo), m.Read)).ToList();
    }

    public static MessagesState Load(string dataDir) =>
        new(JsonSerializer.Deserialize<Dictionary<string, SeedUser>>(File.ReadAllText(Path.Combine(dataDir, "messages.json")), Json), DateTime.Now);

    /// <summary>The user's inbox, newest first.</summary>
    public List<InboxMessage> Inbox(string user)
    {
        lock (gate)
            return inboxes.TryGetValue(user, out var inbox) ? inbox.OrderByDescending(m => m.Received).ToList() : [];
    }

    public int Unread(string user) => Inbox(user).Count(m => !m.ReadStatus);

    /// <summary>Marks the user's message of that subject and time read; false when there is none.</summary>
    public bool MarkRead(string user, InboxMessage read)
    {
        lock (gate)
        {
            var inbox = inboxes.GetValueOrDefault(user) ?? [];
            var i = inbox.FindIndex(m => m.Subject == read.Subject && m.Received == DateTime.SpecifyKind(read.Received, DateTimeKind.Unspecified));
            if (i < 0) return false;
            inbox[i] = inbox[i] with { ReadStatus = true };
            return true;
        }
    }

    /// <summary>The user's nudges not dismissed; the one to the re-engagement declaration only while there is one to make.</summary>
    public List<JsonObject> Nudges(string user, bool declarationOpen)
    {
        lock (gate)
            return (users.GetValueOrDefault(user)?.Nudges ?? [])
                .Where(n => !dismissedNudges.Contains((user, (string)n["ResourceId"])) && (declarationOpen || (string)n["LinkContent"] != "LightTouchDeclaration"))
                .Select(n => (JsonObject)n.DeepClone()).ToList();
    }

    /// <summary>Dismisses the user's nudge of that resource id; false when the user has none.</summary>
    public bool DismissNudge(string user, string resourceId)
    {
        lock (gate)
        {
            if (!(users.GetValueOrDefault(user)?.Nudges ?? []).Any(n => (string)n["ResourceId"] == resourceId)) return false;
            dismissedNudges.Add((user, resourceId));
            return true;
        }
    }

    public List<JsonObject> Notices(string user) =>
        (users.GetValueOrDefault(user)?.Notices ?? []).Select(n => (JsonObject)n.DeepClone()).ToList();
}

public static class MessagesApi
{
    public static void Map(RouteGroupBuilder api)
    {
        // A page of the inbox, newest first, with the counts of the whole inbox.
        api.MapGet("/inbox/messages", (HttpRequest r, State s, MessagesState m) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var page = int.TryParse(Query(r, "page"), out var p) && p > 0 ? p : 1;
            var size = int.TryParse(Query(r, "messages"), out var n) && n > 0 ? n : 50;
            var inbox = m.Inbox(user.UniqueName);
            return Results.Ok(new
            {
                Messages = inbox.Skip((page - 1) * size).Take(size),
                UnreadMessages = inbox.Count(x => !x.ReadStatus),
                TotalMessages = inbox.Count,
            });
        });

        api.MapPost("/inbox/readmessage", async (HttpRequest r, State s, MessagesState m) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var message = await JsonSerializer.DeserializeAsync<InboxMessage>(r.Body, Json);
            return message == null ? Results.BadRequest("the message read is required") : Results.Ok(m.MarkRead(user.UniqueName, message));
        });

        api.MapGet("/Nudge/nudges", async (HttpRequest r, State s, MessagesState m, EffortState e) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var limit = int.TryParse(Query(r, "nudgeLimit"), out var l) && l > 0 ? l : int.MaxValue;
            await e.Gate.WaitAsync();
            try { return Results.Ok(m.Nudges(user.UniqueName, e.DeclarationOpen(user)).Take(limit)); }
            finally { e.Gate.Release(); }
        });

        api.MapPost("/Nudge/dismissnudge", async (HttpRequest r, State s, MessagesState m) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var nudge = await JsonSerializer.DeserializeAsync<JsonObject>(r.Body, Json);
            return Results.Ok(m.DismissNudge(user.UniqueName, (string)nudge?["ResourceId"]));
        });

        api.MapGet("/Jobseeker/alljobseekermessages", (HttpRequest r, State s, MessagesState m) =>
        {
            var user = s.Caller(r);
            return user == null ? Results.Unauthorized() : Results.Ok(m.Notices(user.UniqueName));
        });
    }
}
