// Stand-in for the app's back end: the signed-in job seeker's dashboard and the calls around it
// (Jobseeker/dashboard, jobs/jobsofinterest, jobseeker/updateLastLogon, Dismissal/create, delete
// and search). The job seeker of each seed user comes from Data/jobseekers.json; sign-ins and
// dismissals are kept in memory, and a dismissal changes what later reads return.
using System.Text.Json;
using System.Text.Json.Nodes;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public sealed record Dismissal(int DismissalId, string DismissalType, string DismissalSubType, string UserId, string ResourceId,
    DateTime? DismissedUntil, DateTime? CreatedOn, string CreatedBy);

public sealed class JobseekerState
{
    /// <summary>The seed's job seekers by the users' UniqueName.</summary>
    public Dictionary<string, JsonObject> JobSeekers { get; private init; }
    /// <summary>Sign-ins per user: the API token they came with, and when.</summary>
    public readonly Dictionary<string, List<(string Token, DateTime At)>> Logons = new();
    public readonly List<Dismissal> Dismissals = new();
    public readonly object Gate = new();
    public int NextDismissalId = 1;

    public static JobseekerState Load(string dataDir) => new()
    {
        JobSeekers = JsonSerializer.Deserialize<Dictionary<string, JsonObject>>(File.ReadAllText(Path.Combine(dataDir, "jobseekers.json")), Json),
    };

    public bool IsDismissed(string user, string type, string resourceId, DateTime now) =>
        Dismissals.Any(d => d.UserId == user && d.DismissalType == type && d.ResourceId == resourceId && (d.DismissedUntil == null || d.DismissedUntil > now));
}

public static class JobseekerApi
{
    /// <summary>The job seekers, for the other areas' calls about the same job seeker.</summary>
    public static JobseekerState Jobseekers { get; private set; }

    public static void Map(WebApplication app, RouteGroupBuilder api)
    {
        var js = Jobseekers = JobseekerState.Load(DataDir(app));

        api.MapGet("/Jobseeker/dashboard", (HttpRequest r, State s, MessagesState m, EffortState e) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            return js.JobSeekers.ContainsKey(user.UniqueName) ? Results.Ok(Dashboard(s, m, e, user, BearerToken(r))) : Results.NotFound();
        });

        // A sign-in is counted once per API token, however often the app reports it.
        api.MapPut("/jobseeker/updateLastLogon", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var now = DateTime.Now;
            lock (js.Gate)
            {
                var logons = js.Logons.TryGetValue(user.UniqueName, out var l) ? l : js.Logons[user.UniqueName] = new();
                if (!logons.Any(x => x.Token == BearerToken(r)))
                    logons.Add((BearerToken(r), now));
            }
            return Results.Ok(now.ToString("s"));
        });

        api.MapGet("/jobs/jobsofinterest", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var max = int.TryParse(Query(r, "maxresults"), out var m) && m > 0 ? m : 2;
            lock (js.Gate)
                return Results.Ok(JobsOfInterest(js, user, DateTime.Now).Take(max).ToList());
        });

        api.MapPost("/Dismissal/create", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var d = await JsonSerializer.DeserializeAsync<Dismissal>(r.Body, Json);
            if (string.IsNullOrEmpty(d?.DismissalType) || string.IsNullOrEmpty(d.ResourceId))
                return Results.BadRequest("DismissalType and ResourceId are required");
            lock (js.Gate)
            {
                // A second dismissal of the same item replaces the first.
                js.Dismissals.RemoveAll(x => x.UserId == user.UniqueName && x.DismissalType == d.DismissalType && x.ResourceId == d.ResourceId);
                js.Dismissals.Add(d with { DismissalId = js.NextDismissalId++, UserId = user.UniqueName, CreatedOn = DateTime.Now, CreatedBy = user.UniqueName });
            }
            return Results.Ok(true);
        });

        api.MapPost("/Dismissal/delete", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var d = await JsonSerializer.DeserializeAsync<Dismissal>(r.Body, Json);
            lock (js.Gate)
                return Results.Ok(js.Dismissals.RemoveAll(x => x.UserId == user.UniqueName && Matches(x, d)) > 0);
        });

        api.MapPost("/Dismissal/search", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var d = await JsonSerializer.DeserializeAsync<Dismissal>(r.Body, Json);
            lock (js.Gate)
                return Results.Ok(js.Dismissals.Where(x => x.UserId == user.UniqueName && Matches(x, d)).ToList());
        });
    }

    /// <summary>The criteria a dismissal gives: its id, else each of type, subtype and resource it names.</summary>
    static bool Matches(Dismissal x, Dismissal d) =>
        d == null || (d.DismissalId > 0 ? x.DismissalId == d.DismissalId
            : (string.IsNullOrEmpty(d.DismissalType) || x.DismissalType == d.DismissalType)
              && (string.IsNullOrEmpty(d.DismissalSubType) || x.DismissalSubType == d.DismissalSubType)
              && (string.IsNullOrEmpty(d.ResourceId) || x.ResourceId == d.ResourceId));

    static IEnumerable<JsonNode> JobsOfInterest(JobseekerState js, User user, DateTime now) =>
        (js.JobSeekers.GetValueOrDefault(user.UniqueName)?["JobsOfInterest"] as JsonArray ?? [])
            .Where(v => !js.IsDismissed(user.UniqueName, "JobOfInterest", (string)v["Id"], now)).Select(v => v.DeepClone());

    /// <summary>
    /// The dashboard of the user's job seeker: the one place it is computed, from the job seeker's
    /// seed, the user's role, the CMS tips, the sign-ins (the last visit is the latest sign-in with
    /// another token than this call's), the user's dismissals, what the user has to read (MessagesState),
    /// the effort reported this period (EffortState) and the to-dos still to do (TasksApi).
    /// </summary>
    public static JsonObject Dashboard(State s, MessagesState m, EffortState e, User user, string token)
    {
        lock (Jobseekers.Gate)
        {
            e.Gate.Wait();
            try { return Dashboard(s, Jobseekers, m, e, user, token, DateTime.Now); }
            finally { e.Gate.Release(); }
        }
    }

    static JsonObject Dashboard(State s, JobseekerState js, MessagesState m, EffortState e, User user, string token, DateTime now)
    {
        var seed = js.JobSeekers[user.UniqueName];
        var name = user.UniqueName;
        var isPublic = user.Role == "JSP";
        var requirement = e.Seed.Requirements.GetValueOrDefault(user.UniqueName);
        var access = seed["Access"] as JsonObject ?? new JsonObject();
        var profile = seed["Profile"] as JsonObject ?? new JsonObject();
        var compliance = seed["Compliance"] as JsonObject;
        var banner = compliance?["Banner"]?.DeepClone() as JsonObject;
        if (banner != null)
            banner["IsDismissed"] = js.IsDismissed(name, "ComplianceStatusBanner_JobSeekerDashboard", (string)banner["ResourceId"], now);
        var notice = m.Notices(name)
            .FirstOrDefault(n => !js.IsDismissed(name, (string)n["DismissalType"], (string)n["ResourceId"], now));
        var inbox = m.Inbox(name);
        var tips = s.Seed.Cms.Lists.TryGetValue("Hydra_Volunteer_TipsAndAdvice", out var t) ? t : [];
        var lastLogin = js.Logons.TryGetValue(name, out var logons) ? logons.Where(l => l.Token != token).Select(l => (DateTime?)l.At).LastOrDefault() : null;
        return new JsonObject
        {
            ["JobSeekerId"] = (long)seed["JobSeekerId"],
            ["Name"] = (string)seed["Name"],
            ["JobSeekerType"] = isPublic ? "P" : "C",
            ["ContractType"] = (string)seed["ContractType"],
            ["WelcomeToContractText"] = (string)seed["WelcomeToContractText"],
            ["CorrelationId"] = Guid.NewGuid().ToString(),
            ["LastLogin"] = lastLogin,
            ["DigitalJobSeekerInfo"] = seed["DigitalJobSeekerInfo"]?.DeepClone(),
            ["JobseekerEffort"] = Effort(requirement, seed, e, user),
            ["IsPBAS"] = requirement?.Pbas ?? false,
            ["IsCompellable"] = requirement?.Target > 0,
            ["InboxTotalMessages"] = inbox.Count,
            ["InboxUnReadMessages"] = inbox.Count(x => !x.ReadStatus),
            ["ComplianceStatus"] = new JsonObject
            {
                ["JobSeekerComplianceZone"] = (string)compliance?["JobSeekerComplianceZone"] ?? "Compliant",
                ["JobSeekerPreComplianceZone"] = "NA",
                ["ConfirmedDemerits"] = (int?)compliance?["ConfirmedDemerits"] ?? 0,
                ["ProviderPhoneNumber"] = (string)compliance?["ProviderPhoneNumber"],
                ["ComplianceBanner"] = banner,
            },
            ["JobseekerMessage"] = notice?.DeepClone(),
            ["Nudges"] = new JsonArray(m.Nudges(name, e.DeclarationOpen(user)).ToArray<JsonNode>()),
            ["ToDos"] = JsonSerializer.SerializeToNode(TasksApi.Pending(s, user)),
            ["IsToDoAvailable"] = true,
            ["TipsAndAdvice"] = new JsonArray(tips.Select(tip => (JsonNode)new JsonObject
            {
                ["Title"] = tip.Title,
                ["Url"] = tip.Description == "Link" ? tip.Value : null,
                ["Screen"] = tip.Description == "Screen" ? tip.Value : null,
                ["ImageUrl"] = tip.Extension?.GetValueOrDefault("imageUrl"),
            }).ToArray()),
            ["IsTipsAndAdviceAvailable"] = tips.Count > 0,
            ["IsJobsOfInterestAvailable"] = isPublic,
            ["JobsOfInterest"] = new JsonArray(JobsOfInterest(js, user, now).ToArray()),
            ["IsJobsAppliedAvailable"] = isPublic,
            ["IsPublicVoluntaryContentAvailable"] = isPublic,
            ["HasAccessToMyProvider"] = seed["Provider"] != null,
            ["IsProviderChoiceAvailable"] = seed["Provider"] != null,
            ["IsEligibleForInternships"] = (bool?)access["Internships"] ?? false,
            ["IsActivitySearchAvailable"] = (bool?)access["Activities"] ?? false,
            ["IsProviderTransferAvailable"] = (bool?)access["ProviderTransfer"] ?? false,
            ["HasAccessToParticipationHistory"] = (bool?)access["ParticipationHistory"] ?? false,
            ["HasLocationsInProfile"] = (bool?)profile["HasLocations"] ?? false,
            ["HasOccupationsInProfile"] = (bool?)profile["HasOccupations"] ?? false,
        };
    }

    /// <summary>
    /// The effort of the requirement's current period (EffortState's): jobs applied for in it
    /// (PBAS: their points) against the target, as reported to EffortState.
    /// </summary>
    static JsonObject Effort(Requirement q, JsonObject seed, EffortState e, User user)
    {
        var today = EffortState.Today;
        var (start, end) = EffortState.PeriodOf(q, today);
        var done = q.Pbas ? e.Of(user).Where(r => EffortState.In(r, (start, end)) && !r.ReEngagement).Sum(e.Points) : e.JobsFor(user, (start, end), false);
        return new JsonObject
        {
            ["IsCurrentApplicationPeriod"] = true,
            ["StartDate"] = start,
            ["EndDate"] = end,
            ["EffortTarget"] = q.Target,
            ["EffortAppliedFor"] = done,
            ["EffortRemaining"] = Math.Max(0, q.Target - done),
            ["BankedPoints"] = (int?)seed["BankedPoints"] ?? 0,
            ["BankedPointsTotal"] = q.BankedPointsTotal,
            ["DaysRemaining"] = (end - today).Days,
            ["DaysElapsed"] = (today - start).Days,
            ["PeriodLength"] = q.PeriodLength,
            ["IsPbasPeriod"] = q.Pbas,
            ["EffortHistory"] = q.Pbas ? "HasPbasHistory" : "HasJSEHistory",
            ["PointsInformationBannerType"] = "none",
        };
    }
}
