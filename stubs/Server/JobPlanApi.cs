// Stand-in for the app's back end: the signed-in user's job plans (Epp/: the list, each plan as a
// PDF made from its data, approval; Epp/jobplans, Epp/approvejobplan, epp/hasactivityinjobplan) and
// participation history (events paged, compliance status as the dashboard has it, reasons,
// characteristics, participation profile). State in memory, seeded from Data/jobplans.json;
// approving a plan changes what later reads return (the approved version supersedes the last one).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public static class JobPlanApi
{
    sealed class Seed
    {
        public Dictionary<string, string> Reasons { get; set; } = new();
        public Dictionary<string, UserPlans> Users { get; set; } = new();
    }

    sealed class UserPlans
    {
        public string SiteCode { get; set; }
        public List<Plan> Plans { get; set; } = new();
        public List<Event> Events { get; set; } = new();
        public JsonObject Profile { get; set; }
        public JsonObject Characteristics { get; set; }
    }

    sealed class Plan
    {
        public long PlanSequenceNumber { get; set; }
        public long PlanVersionNumber { get; set; }
        public string PlanType { get; set; }
        public string PlanSourceType { get; set; }
        public string PlanStatus { get; set; }
        public string JobSeekerApprovalStatus { get; set; }
        public int DaysAgo { get; set; }
        public long PlanIntegrityControlNumber { get; set; } = 1;
        public DateTime Updated { get; set; }
        public List<string[]> Activities { get; set; } = new();
    }

    sealed record Event(long Id, string Type, string ReasonCode, int DaysAgo, string DemeritStatus, int? ExpiresInDays, string Result);

    // What the app posts: its Epp (Epp/) or ApproveRequest (Epp/approvejobplan).
    sealed record Approval(long? PlanSequenceNumber, long? PlanVersionNumber, string PlanType, string PlanSourceType, long? PlanIntegrityControlNumber, string JobSeekerApprovalStatus);

    public static void Map(RouteGroupBuilder api)
    {
        var dataDir = DataDir(api);
        var data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(dataDir, "jobplans.json")), Json);
        foreach (var plan in data.Users.Values.SelectMany(u => u.Plans))
            plan.Updated = DateTime.Today.AddDays(-plan.DaysAgo).AddHours(10);

        IResult For(HttpRequest r, State s, Func<User, UserPlans, IResult> answer)
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (data) return answer(user, data.Users.TryGetValue(user.UniqueName, out var mine) ? mine : data.Users[user.UniqueName] = new UserPlans());
        }

        // The list, or with planSeqNum the plan's document.
        api.MapGet("/Epp", (HttpRequest r, State s) => For(r, s, (user, mine) =>
        {
            if (Query(r, "planSeqNum") == "")
                return Results.Ok(new { EppList = mine.Plans.OrderByDescending(p => p.Updated).Select(Epp), PlanSiteCode = mine.SiteCode, PlanOgCode = "OG" + mine.SiteCode });
            var plan = mine.Plans.FirstOrDefault(p => $"{p.PlanSequenceNumber}" == Query(r, "planSeqNum") && $"{p.PlanVersionNumber}" == Query(r, "planVerNum") && p.PlanType == Query(r, "planType"));
            if (plan == null) return Results.NotFound();
            var type = s.Seed.Adw.Codes["PTP"].FirstOrDefault(c => c[0] == plan.PlanType)?[1] ?? plan.PlanType;
            var status = s.Seed.Adw.Codes["PSU"].FirstOrDefault(c => c[0] == plan.PlanStatus)?[1] ?? plan.PlanStatus;
            var lines = new List<string>
            {
                $"Job seeker: {JobseekerApi.Jobseekers.JobSeekers[user.UniqueName]["Name"]} ({user.UniqueName})",
                $"Plan {plan.PlanSequenceNumber}, version {plan.PlanVersionNumber}: {status} ({plan.Updated:d MMMM yyyy})", "",
                "What you agree to do:",
            };
            lines.AddRange(plan.Activities.Select(a => $"- {a[1]}"));
            return Results.File(TasksApi.Pdf(type, lines), "application/pdf", $"JobPlan{plan.PlanSequenceNumber}.pdf");
        }));

        foreach (var route in new[] { "/Epp", "/Epp/approvejobplan" })
            api.MapPost(route, async (HttpRequest r, State s) =>
            {
                var body = await JsonSerializer.DeserializeAsync<Approval>(r.Body, Json);
                return For(r, s, (user, mine) => Results.Ok(Approve(mine, body)));
            });

        api.MapGet("/Epp/jobplans", (HttpRequest r, State s) => For(r, s, (user, mine) => Results.Ok(mine.Plans.Select(p => new
        {
            SequenceNumber = p.PlanSequenceNumber, VersionNumber = p.PlanVersionNumber, IntegrityControlNumber = p.PlanIntegrityControlNumber, p.PlanStatus,
            PlanStatusDate = p.Updated, p.JobSeekerApprovalStatus, SourceType = p.PlanSourceType, mine.SiteCode, AgreementType = p.PlanType,
            CreatedOn = p.Updated, PlanLastUpdatedDate = p.Updated.Date, PlanLastUpdatedTime = p.Updated,
        }))));

        // Whether an activity (by its code) is in a plan the user has approved or has to approve.
        api.MapPost("/epp/hasactivityinjobplan", async (HttpRequest r, State s) =>
        {
            var code = await JsonSerializer.DeserializeAsync<string>(r.Body, Json);
            return For(r, s, (user, mine) => Results.Ok(mine.Plans.Any(p => p.PlanStatus is "A" or "P" && p.JobSeekerApprovalStatus != "W" && p.Activities.Any(a => a[0] == code))));
        });

        // Events newest first, a page at a time; NextPage is 0 after the last.
        api.MapPost("/jobseeker/participationhistoryforview", (HttpRequest r, State s) => For(r, s, (user, mine) =>
        {
            var page = int.TryParse(Query(r, "page"), out var n) && n > 0 ? n : 1;
            var size = int.TryParse(Query(r, "pageSize"), out var z) && z > 0 ? z : 50;
            var events = mine.Events.OrderBy(e => e.DaysAgo).ToList();
            return Results.Ok(new
            {
                NonComplianceEvents = events.Skip((page - 1) * size).Take(size).Select(e =>
                {
                    var date = DateTime.Today.AddDays(-e.DaysAgo);
                    return new
                    {
                        e.Id, EventId = e.Id, EventDate = date, EventType = e.ReasonCode == null ? null : data.Reasons.GetValueOrDefault(e.ReasonCode), Points = e.Type == "Demerit" ? 1 : 0,
                        DemeritDate = date, e.DemeritStatus, DemeritStatusDate = date, ExpiryDate = e.ExpiresInDays is int d ? DateTime.Today.AddDays(d) : default,
                        OpenEndedExpiryFlag = false, CapabilityInterviewResult = e.Type == "CapabilityInterview" ? e.Result : null,
                        CapabilityAssessmentResult = e.Type == "CapabilityAssessment" ? e.Result : null, ParticipationEventType = e.Type,
                    };
                }),
                NextPage = events.Count > page * size ? page + 1 : 0,
            });
        }));

        api.MapGet("/jobseeker/compliancestatus", (HttpRequest r, State s, MessagesState m, EffortState e) => For(r, s, (user, mine) =>
            Results.Ok(JobseekerApi.Dashboard(s, m, e, user, BearerToken(r))["ComplianceStatus"])));

        api.MapGet("/jobseeker/compliance/reasons", (HttpRequest r, State s) => For(r, s, (user, mine) =>
            data.Reasons.TryGetValue(Query(r, "reasonCode"), out var reason) ? Results.Ok(reason) : Results.NotFound()));

        api.MapGet("/jobseeker/characteristics", (HttpRequest r, State s) => For(r, s, (user, mine) =>
        {
            var c = mine.Characteristics?.DeepClone() as JsonObject ?? new JsonObject();
            c["JobSeekerId"] = JobseekerApi.Jobseekers.JobSeekers[user.UniqueName]["JobSeekerId"]?.DeepClone();
            c["DemeritPoints"] = mine.Events.Count(e => e.Type == "Demerit" && e.DemeritStatus == "CONF");
            c["TimeInCompliancePhase"] = TimeSpan.FromDays((int?)c["CompliancePhaseBeganDaysAgo"] ?? 0).ToString("c", CultureInfo.InvariantCulture);
            return Results.Ok(c);
        }));

        api.MapGet("/jobseeker/participationprofile", (HttpRequest r, State s) => For(r, s, (user, mine) => Results.Ok(mine.Profile)));
    }

    /// <summary>
    /// Approves the pending plan sent to the user that the body names (the version the user saw:
    /// its integrity number must still match); an approved plan of the same type is superseded.
    /// </summary>
    static bool Approve(UserPlans mine, Approval body)
    {
        var plan = mine.Plans.FirstOrDefault(p => p.PlanSequenceNumber == body?.PlanSequenceNumber && p.PlanType == body.PlanType && p.PlanSourceType == body.PlanSourceType
            && (body.PlanVersionNumber == null || p.PlanVersionNumber == body.PlanVersionNumber));
        if (plan == null || plan.PlanStatus != "P" || plan.JobSeekerApprovalStatus != "S" || plan.PlanIntegrityControlNumber != body.PlanIntegrityControlNumber)
            return false;
        foreach (var p in mine.Plans.Where(p => p.PlanType == plan.PlanType && p.PlanStatus == "A").Append(plan))
        {
            p.PlanStatus = p == plan ? "A" : "S";
            p.Updated = DateTime.Now;
        }
        plan.JobSeekerApprovalStatus = body.JobSeekerApprovalStatus ?? "M";
        plan.PlanIntegrityControlNumber++;
        return true;
    }

    static object Epp(Plan p) => new
    {
        LastUpdateDate = p.Updated.Date, LastUpdateTime = p.Updated.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
        p.PlanSequenceNumber, p.PlanVersionNumber, p.PlanType, p.PlanSourceType, DigitalType = "None", p.PlanStatus,
        PlanStatusAssignedDate = p.Updated, DateCreated = p.Updated, p.PlanIntegrityControlNumber, IsVoluntary = false, p.JobSeekerApprovalStatus,
    };
}
