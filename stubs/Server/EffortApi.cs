// Stand-in for the app's back end: job search effort and points. What each job seeker must report
// (Data/effort.json "Requirements") and what they reported (job applications, uploaded evidence,
// interviews, started jobs, paid and voluntary work, career profile and ad-hoc declarations) are kept
// in memory; every total the app reads (jobs applied for, points, banked points, re-engagement) is
// computed from those reports on each call, so a report changes what later reads return.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;
using static Employment.Mobile.Server.State;
using static Employment.Mobile.Server.EffortState;

namespace Employment.Mobile.Server;

public sealed class EffortSeed
{
    public Dictionary<string, Requirement> Requirements { get; set; } = new();
    public List<TaskPointValue> TaskPointValues { get; set; } = new();
    public List<Report> Reports { get; set; } = new();
}

public sealed class Requirement
{
    public bool Pbas { get; set; }
    /// <summary>Jobs (JSE) or points (PBAS) to report in each period.</summary>
    public int Target { get; set; }
    public int PeriodBeganDaysAgo { get; set; }
    public int PeriodLength { get; set; } = 28;
    public int BankedPointsTotal { get; set; }
    public int PastPeriods { get; set; }
    public int JseHistoryTarget { get; set; }
    public bool Diversification { get; set; }
    public ReEngagementRequirement ReEngagement { get; set; }
}

public sealed class ReEngagementRequirement
{
    public int Id { get; set; }
    public int Jobs { get; set; }
    public bool SuspensionConfirmed { get; set; }
    public string DeclarationText { get; set; }
    public string DeclarationDetailText { get; set; }
    public bool Declared { get; set; }
}

public sealed class TaskPointValue
{
    public long TaskPointValueId { get; set; }
    public string TaskType { get; set; }
    public string MiveliaActivationTaskName { get; set; }
    public string ActivationTaskCategory { get; set; }
    public string ActivationTaskDescription { get; set; }
    public int PointValue { get; set; }
    public string UnitType { get; set; }
    public bool ReEngagementAllowed { get; set; }
}

/// <summary>One thing a job seeker reported: its activity (a task type), date and the app's own fields.</summary>
public sealed class Report
{
    public long Id { get; set; }
    public string User { get; set; }
    public string TaskType { get; set; }
    /// <summary>The ad-hoc task type of an AdHocDeclaration.</summary>
    public string LinkType { get; set; }
    public int DaysAgo { get; set; }
    public DateTime Date { get; set; }
    public int Jobs { get; set; } = 1;
    public string File { get; set; }
    public byte[] FileBytes { get; set; }
    public Guid DocumentGuid { get; set; }
    public bool ReEngagement { get; set; }
    public int Version { get; set; } = 1;
    public JsonObject Body { get; set; } = new();
}

public sealed class EffortState
{
    public EffortSeed Seed { get; private init; }
    public List<Report> Reports => Seed.Reports;
    public readonly Dictionary<string, List<JsonObject>> Diversification = new();
    public long NextId = 5000;
    public readonly SemaphoreSlim Gate = new(1, 1);

    public static EffortState Load(string dataDir)
    {
        var seed = JsonSerializer.Deserialize<EffortSeed>(File.ReadAllText(Path.Combine(dataDir, "effort.json")), Json);
        var state = new EffortState { Seed = seed };
        for (var i = 0; i < seed.TaskPointValues.Count; i++) seed.TaskPointValues[i].TaskPointValueId = 900 + i;
        foreach (var r in seed.Reports)
        {
            r.Id = ++state.NextId;
            r.Date = Today.AddDays(-r.DaysAgo);
            if (r.File != null)
            {
                r.FileBytes = File.ReadAllBytes(Path.Combine(dataDir, "Effort", r.File));
                r.DocumentGuid = Guid.NewGuid();
                r.Body["DocumentName"] ??= Path.GetFileNameWithoutExtension(r.File);
                r.Body["FileType"] = Path.GetExtension(r.File).TrimStart('.');
            }
            Linked(r);
        }
        return state;
    }

    /// <summary>A seed report's own record gets the ids and date the app links and shows it by.</summary>
    static void Linked(Report r)
    {
        switch (r.TaskType)
        {
            case "JobInterviewJobSeekerCreated": r.Body["JobInterviewId"] = r.Id; r.Body["InterviewDate"] = r.Date; r.Body["StatusCode"] = "SUB"; break;
            case "CommencedJob": r.Body["CommencedJobId"] = r.Id; r.Body["CommencementDate"] = r.Date; r.Body["StatusCode"] = "SUB"; break;
            case "Volunteering": r.Body["WorkId"] = r.Id; r.Body["WorkReferenceId"] = r.Id; r.Body["UpdatedOn"] = r.Date; r.Body["StatusCode"] = "SUB"; break;
            case "PaidWork": r.Body["WorkReferenceId"] = r.Id; r.Body["LastUpdated"] = r.Date; break;
        }
    }

    /// <summary>Today as the app's dates are: no time zone.</summary>
    public static DateTime Today => DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

    public TaskPointValue Task(string type) => Seed.TaskPointValues.FirstOrDefault(t => t.TaskType == type);

    public IEnumerable<Report> Of(User user) => Reports.Where(r => r.User == user.UniqueName);

    /// <summary>The reporting period of a requirement that holds a day: periods of PeriodLength days, the current one begun PeriodBeganDaysAgo.</summary>
    public static (DateTime Start, DateTime End) PeriodOf(Requirement q, DateTime day)
    {
        var current = Today.AddDays(-q.PeriodBeganDaysAgo);
        var start = current.AddDays(Math.Floor((day.Date - current).TotalDays / q.PeriodLength) * q.PeriodLength);
        return (start, start.AddDays(q.PeriodLength - 1));
    }

    public static bool In(Report r, (DateTime Start, DateTime End) p) => r.Date.Date >= p.Start && r.Date.Date <= p.End;

    /// <summary>The periods of a requirement, current first: points periods for PBAS, job search periods otherwise, then any JSE history.</summary>
    public static IEnumerable<(DateTime Start, DateTime End, bool Pbas)> Periods(Requirement q)
    {
        for (var i = 0; i <= q.PastPeriods + (q.Pbas && q.JseHistoryTarget > 0 ? 1 : 0); i++)
        {
            var p = PeriodOf(q, Today.AddDays(-i * q.PeriodLength));
            yield return (p.Start, p.End, q.Pbas && i <= q.PastPeriods);
        }
    }

    static readonly string[] Applications = ["JobApplicationManual", "JobApplicationBulkUpload"];
    public static bool IsApplication(Report r) => Applications.Contains(r.TaskType);

    /// <summary>Points a report earns: a PerPeriod activity once a period, paid work by whole hours, evidence by jobs.</summary>
    public int Points(Report r)
    {
        var q = Seed.Requirements.GetValueOrDefault(r.User);
        var task = Task(r.LinkType ?? r.TaskType);
        if (task == null) return 0;
        if (task.UnitType == "PerPeriod" && r.TaskType != "PaidWork"
            && Reports.Any(o => o.User == r.User && o.Id < r.Id && o.TaskType == r.TaskType && o.LinkType == r.LinkType && q != null && In(o, PeriodOf(q, r.Date))))
            return 0;
        return r.TaskType switch
        {
            "PaidWork" => task.PointValue * (int)Works(r).Where(w => !Bool(w, "IsDeleted")).Sum(w => Dec(w, "HoursWorked")),
            "JobApplicationBulkUpload" => task.PointValue * r.Jobs,
            _ => task.PointValue,
        };
    }

    public static IEnumerable<JsonObject> Works(Report r) => (r.Body["PaidWorkReports"] as JsonArray ?? []).OfType<JsonObject>();

    public int JobsFor(User user, (DateTime Start, DateTime End) p, bool reEngagement) =>
        Of(user).Where(r => IsApplication(r) && In(r, p) && r.ReEngagement == reEngagement).Sum(r => r.Jobs);

    public int ReEngagementMet(User user) => Of(user).Where(r => IsApplication(r) && r.ReEngagement).Sum(r => r.Jobs);

    /// <summary>The user's open re-engagement requirement: not declared and not yet met.</summary>
    public ReEngagementRequirement OpenReEngagement(User user, Requirement q) =>
        q?.ReEngagement is { Declared: false } re && ReEngagementMet(user) < re.Jobs ? re : null;

    /// <summary>Whether the user has a re-engagement declaration to make (points/reengagementdeclaration answers one).</summary>
    public bool DeclarationOpen(User user) => OpenReEngagement(user, Seed.Requirements.GetValueOrDefault(user.UniqueName))?.DeclarationText != null;

    public static string Str(JsonObject o, string name) => o[name] is JsonValue v && v.TryGetValue<string>(out var s) ? s : null;
    public static bool Bool(JsonObject o, string name) => o[name] is JsonValue v && v.TryGetValue<bool>(out var b) && b;
    public static decimal Dec(JsonObject o, string name) => o[name] is JsonValue v && v.TryGetValue<decimal>(out var d) ? d : 0;
    public static DateTime? Date(JsonObject o, string name) =>
        o[name] is JsonValue v && (v.TryGetValue<DateTime>(out var d) || (v.TryGetValue<string>(out var s) && DateTime.TryParse(s, out d))) && d.Year > 1 ? d : null;
}

public static class EffortApi
{
    static readonly FileExtensionContentTypeProvider ContentTypes = new();

    public static void Map(RouteGroupBuilder api)
    {
        api.MapGet("/Applications", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var from = DateTime.TryParse(Query(r, "startDate"), out var f) ? f : DateTime.MinValue;
            var to = DateTime.TryParse(Query(r, "endDate"), out var t) ? t : DateTime.MaxValue.Date;
            return Results.Ok(e.Of(u).Where(x => IsApplication(x) && EffortState.In(x, (from, to))).OrderByDescending(x => x.Date).ThenByDescending(x => x.Id).Select(x => History(x, q)).ToList());
        }));

        api.MapGet("/Applications/reengagementnumbers", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var open = e.OpenReEngagement(u, q);
            var met = e.ReEngagementMet(u);
            var required = q?.ReEngagement?.Jobs ?? 0;
            object series = null;
            if (open != null && bool.TryParse(Query(r, "includeRequirements"), out var include) && include)
                series = new
                {
                    ReEngagementRequirements = new[] { new { ReEngagementRequirementId = open.Id, ReEngagementType = "JSE", ReEngagementStatusCode = "OPN",
                        JobSearchRequirementReEngagement = new { ReEngagementRequirementId = open.Id, JobCountRequired = open.Jobs, JobCountSubmitted = met,
                            JobSearchReEngagementEfforts = e.Of(u).Where(x => IsApplication(x) && x.ReEngagement)
                                .Select(x => new { ApplicationEmailHistoryId = x.Id, JobCountReported = x.Jobs, CreatedOn = x.Date }) } } },
                };
            return Results.Ok(new
            {
                HasCurrentReengagementRequirement = open != null, ReengagementRequirement = required, ReengagementMet = met,
                ReengagementTarget = Math.Max(0, required - met), SuspensionConfirmed = q?.ReEngagement?.SuspensionConfirmed ?? false,
                ReEngagementRequirementSeries = series,
            });
        }));

        // A job applied for outside the app: a new one (POST, optionally straight to re-engagement) or a change (PUT).
        api.MapPost("/Applications", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            var body = await Body(r);
            var report = new Report { User = u.UniqueName, TaskType = "JobApplicationManual", Body = body, Date = EffortState.Date(body, "ApplicationSentDate") ?? Today };
            report.ReEngagement = e.OpenReEngagement(u, q) != null && ((bool.TryParse(Query(r, "addToReEngagement"), out var add) && add) || EffortState.Bool(body, "IsSavedToReEngagement"));
            report.Id = ++e.NextId;
            e.Reports.Add(report);
            return Results.Ok(Application(report, q));
        }));

        api.MapPut("/Applications", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            var body = await Body(r);
            var report = e.Of(u).FirstOrDefault(x => x.Id == (long?)body["ID"] && x.TaskType == "JobApplicationManual");
            if (report == null) return Results.NotFound();
            report.Body = body;
            report.Date = EffortState.Date(body, "ApplicationSentDate") ?? report.Date;
            report.Version++;
            return Results.Ok(Application(report, q));
        }));

        api.MapGet("/jobeffort/jobsearcheffortswithhistory", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) => Results.Ok(new
        {
            JobSearchEfforts = Efforts(e, u, q).Where(p => !p.Pbas).Select(p => Jse(e, u, q, p)),
            PointsEfforts = Efforts(e, u, q).Where(p => p.Pbas).Select(p => Points(e, u, q, p)),
        })));

        api.MapGet("/jobeffort/jobsearchefforts", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, (u, q) => Results.Ok(Efforts(e, u, q).Where(p => !p.Pbas).Select(p => Jse(e, u, q, p)))));

        // Evidence of several job applications, sent as BSON (answered in BSON too).
        api.MapPost("/jobeffort/uploadevidence", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            using var buffer = new MemoryStream();
            await r.Body.CopyToAsync(buffer);
            buffer.Position = 0;
#pragma warning disable CS0618 // the app itself sends it with Newtonsoft's BsonWriter
            var evidence = new Newtonsoft.Json.JsonSerializer().Deserialize<Evidence>(new Newtonsoft.Json.Bson.BsonReader(buffer));
            if (evidence?.FileItem?.Data == null || evidence.FileItem.Data.Length == 0 || evidence.NumberOfJobsApplied < 1)
                return Results.BadRequest("A file and the number of jobs are required");
            var report = new Report
            {
                Id = ++e.NextId, User = u.UniqueName, TaskType = "JobApplicationBulkUpload", Date = Today, Jobs = evidence.NumberOfJobsApplied,
                FileBytes = evidence.FileItem.Data, DocumentGuid = Guid.NewGuid(),
                ReEngagement = evidence.AddToReEngagement && e.OpenReEngagement(u, q) != null,
                Body = new JsonObject { ["JobTitle"] = evidence.DocumentTitle, ["DocumentName"] = evidence.DocumentTitle, ["FileType"] = evidence.FileItem.FileType, ["ApplicationMethod"] = "UPLO" },
            };
            e.Reports.Add(report);
            var answer = new MemoryStream();
            using (var writer = new Newtonsoft.Json.Bson.BsonWriter(answer))
                new Newtonsoft.Json.JsonSerializer().Serialize(writer, Application(report, q));
#pragma warning restore CS0618
            return Results.Bytes(answer.ToArray(), "application/bson");
        }));

        api.MapDelete("/jobeffort/deletejobapplication", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, (u, q) => Results.Ok(e.Reports.RemoveAll(x => x.User == u.UniqueName && IsApplication(x) && $"{x.Id}" == Query(r, "jobApplicationId")) > 0)));

        api.MapGet("/jobeffort/downloadevidence", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var report = e.Of(u).FirstOrDefault(x => $"{x.Id}" == Query(r, "applicationHistoryId") && x.FileBytes != null && $"{x.DocumentGuid}" == Query(r, "documentGuid"));
            return report == null ? Results.NotFound() : FileOf(report);
        }));

        api.MapPost("/jobeffort/movetoreengagement", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var report = e.Of(u).FirstOrDefault(x => IsApplication(x) && $"{x.Id}" == Query(r, "applicationId"));
            if (report == null) return Results.NotFound();
            if (e.OpenReEngagement(u, q) == null) return Results.BadRequest("There is no re-engagement requirement to move this to");
            report.ReEngagement = true;
            return Results.Ok(History(report, q));
        }));

        api.MapGet("/jobeffort/diversificationdeclaration", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var made = q == null ? null : e.Diversification.GetValueOrDefault(u.UniqueName)?.LastOrDefault(d => EffortState.Date(d, "CreatedOn") >= EffortState.PeriodOf(q, Today).Start);
            return made == null ? Results.NotFound() : Results.Ok(made);
        }));

        api.MapPost("/jobeffort/creatediversificationdeclaration", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            var body = await Body(r);
            if ((body["DiversificationDeclarationOptions"] as JsonArray)?.Count is null or 0 && string.IsNullOrWhiteSpace(EffortState.Str(body, "TextAnswer")))
                return Results.BadRequest("Choose at least one answer");
            body["DiversificationDeclarationId"] = ++e.NextId;
            body["CreatedOn"] = Today;
            (e.Diversification.TryGetValue(u.UniqueName, out var list) ? list : e.Diversification[u.UniqueName] = new()).Add(body);
            return Results.Ok(body);
        }));

        api.MapGet("/points/efforts", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, (u, q) => Results.Ok(Efforts(e, u, q).Where(p => p.Pbas).Select(p => Points(e, u, q, p)))));

        api.MapGet("/points/effortsWithHistory", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) => Results.Ok(new
        {
            PointsEfforts = Efforts(e, u, q).Where(p => p.Pbas).Select(p => Points(e, u, q, p)),
            JobSearchEfforts = Efforts(e, u, q).Where(p => !p.Pbas).Select(p => Jse(e, u, q, p)),
        })));

        api.MapGet("/points/availableactivationtasks", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
            Results.Ok(q?.Pbas == true && Query(r, "pointPeriodId") == PeriodId(PeriodOf(q, Today).Start).ToString() ? e.Seed.TaskPointValues : [])));

        api.MapPost("/points/createorupdatejobinterview", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, async (u, q) => Save(e, u, "JobInterviewJobSeekerCreated", "JobInterviewId", "InterviewDate", await Body(r))));
        api.MapPost("/points/deletejobinterview", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, (u, q) => Delete(e, u, "JobInterviewJobSeekerCreated", Query(r, "jobInterviewId"))));
        api.MapPost("/points/createorupdatecommencedjob", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, async (u, q) => Save(e, u, "CommencedJob", "CommencedJobId", "CommencementDate", await Body(r))));
        api.MapPost("/points/deletecommencedjob", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, (u, q) => Delete(e, u, "CommencedJob", Query(r, "commencedJobId"))));

        api.MapPost("/points/createcareerprofileupdate", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            if (!bool.TryParse(Query(r, "acceptedDeclaration"), out var accepted) || !accepted) return Results.BadRequest("The declaration must be accepted");
            e.Reports.Add(new Report { Id = ++e.NextId, User = u.UniqueName, TaskType = "CareerProfileJobSeekerDeclaration", Date = Today });
            return Results.Ok(true);
        }));

        api.MapPost("/points/createactivationtask", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            var body = await Body(r);
            var task = e.Task(EffortState.Str(body, "ActivationTaskLinkType"));
            if (EffortState.Str(body, "ActivationTaskType") != "AdHocDeclaration" || task?.ActivationTaskCategory != "ADHOC")
                return Results.BadRequest("Unknown ad-hoc task");
            e.Reports.Add(new Report { Id = ++e.NextId, User = u.UniqueName, TaskType = "AdHocDeclaration", LinkType = task.TaskType, Date = Today });
            return Results.Ok(true);
        }));

        api.MapDelete("/points/deleteactivationtask", (HttpRequest r, State s, EffortState e) =>
            Call(r, s, e, (u, q) => Results.Ok(e.Reports.RemoveAll(x => x.User == u.UniqueName && x.TaskType == "AdHocDeclaration" && $"{x.Id}" == Query(r, "activationTaskId")) > 0)));

        // Paid work: one report a period, its employers and hours in PaidWorkReports.
        api.MapPost("/points/createorupdatepaidworkreport", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            if (q == null) return Results.NotFound();
            var body = await Body(r);
            var report = e.Of(u).FirstOrDefault(x => x.TaskType == "PaidWork" && ((long?)body["WorkReferenceId"] is > 0 and var id ? x.Id == id : EffortState.In(x, EffortState.PeriodOf(q, Today))));
            if (report == null)
                e.Reports.Add(report = new Report { Id = ++e.NextId, User = u.UniqueName, TaskType = "PaidWork", Date = Today });
            foreach (var work in EffortState.Works(new Report { Body = body }))
            {
                if ((long?)work["WorkId"] is null or 0) work["WorkId"] = ++e.NextId;
                work["WorkReferenceId"] = report.Id;
                work["WorkType"] = "PaidWork";
            }
            report.Body = body;
            report.Body["LastUpdated"] = Today;
            report.Body["WorkReferenceId"] = report.Id;
            return Results.Ok(true);
        }));

        api.MapPost("/points/deletepaidworkreport", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            var body = await Body(r);
            return Results.Ok(e.Reports.RemoveAll(x => x.User == u.UniqueName && x.TaskType == "PaidWork" && x.Id == (long?)body["WorkReferenceId"]) > 0);
        }));

        // Voluntary work with its evidence (a FileItem), or one employer's row of a paid work report.
        api.MapPost("/points/createorupdatework", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            var body = await Body(r);
            var file = body["FileItem"] as JsonObject;
            body.Remove("FileItem");
            var answer = Save(e, u, "Volunteering", "WorkId", null, body);
            var report = e.Of(u).First(x => x.Id == (long?)body["WorkId"]);
            report.Body["WorkReferenceId"] = report.Id;
            report.Body["UpdatedOn"] = Today;
            if (EffortState.Str(file ?? new JsonObject(), "Data") is { } data)
            {
                report.FileBytes = Convert.FromBase64String(data);
                report.DocumentGuid = Guid.NewGuid();
                report.Body["EvidenceReference"] = report.DocumentGuid;
                report.Body["DocumentName"] = EffortState.Str(file, "FileName");
                report.Body["FileType"] = EffortState.Str(file, "FileType");
            }
            return answer;
        }));

        api.MapPost("/points/deletework", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var id = Query(r, "workId");
            var volunteering = e.Of(u).FirstOrDefault(x => x.TaskType == "Volunteering" && $"{x.Id}" == id);
            if (volunteering != null)
            {
                e.Reports.Remove(volunteering);
                volunteering.Body["IsDeleted"] = true;
                return Results.Ok(volunteering.Body);
            }
            var work = e.Of(u).Where(x => x.TaskType == "PaidWork").SelectMany(EffortState.Works).FirstOrDefault(w => $"{(long?)w["WorkId"]}" == id);
            if (work == null) return Results.NotFound();
            work["IsDeleted"] = true;
            return Results.Ok(work);
        }));

        api.MapGet("/points/workevidencedocument", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var report = e.Of(u).FirstOrDefault(x => $"{x.Id}" == Query(r, "workId") && x.FileBytes != null && $"{x.DocumentGuid}" == Query(r, "evidenceReference"));
            return report == null ? Results.NotFound()
                : Results.Ok(new { Data = report.FileBytes, FileType = EffortState.Str(report.Body, "FileType"), FileName = EffortState.Str(report.Body, "DocumentName") });
        }));

        api.MapGet("/points/paidworkemployers", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
            Results.Ok(e.Of(u).Where(x => x.TaskType == "PaidWork").SelectMany(EffortState.Works).Select(w => EffortState.Str(w, "EmployerName"))
                .Where(n => !string.IsNullOrEmpty(n)).Distinct().OrderBy(n => n))));

        api.MapGet("/points/pointsbreakdown", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            if (q == null || !DateTime.TryParse(Query(r, "date"), out var day)) return Results.BadRequest("date is required");
            var period = EffortState.PeriodOf(q, day);
            var rows = e.Of(u).Where(x => EffortState.In(x, period) && !x.ReEngagement).OrderBy(x => x.Date)
                .Select(x => $"<tr><td>{x.Date:dd MMM yyyy}</td><td>{Name(e, x)}</td><td>{e.Points(x)}</td></tr>");
            var total = e.Of(u).Where(x => EffortState.In(x, period) && !x.ReEngagement).Sum(e.Points);
            return Results.Ok($"<h2>Points {period.Start:dd MMM yyyy} to {period.End:dd MMM yyyy}</h2><table>{string.Concat(rows)}<tr><th colspan='2'>Total</th><th>{total} of {q?.Target}</th></tr></table>");
        }));

        api.MapGet("/points/informationbanner", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
            Query(r, "bannerType") != "TargetMet" ? Results.NotFound() : Results.Ok(new
            {
                Title = "You have reported enough points",
                Description = $"Points you report above {q?.Target} this period are banked, up to {q?.BankedPointsTotal}.",
                MessageType = 6, // Critical: the green banner
                PointsInformationBannerType = "TargetMet",
            })));

        api.MapGet("/points/reengagementdeclaration", (HttpRequest r, State s, EffortState e) => Call(r, s, e, (u, q) =>
        {
            var open = e.OpenReEngagement(u, q);
            return open?.DeclarationText == null ? Results.NotFound() : Results.Ok(new
            {
                ReEngagementDeclarationId = 0, ReEngagementRequirementId = open.Id, DeclarationCMSItemCode = "ReEngagementDeclaration",
                DetailCMSItemCode = "ReEngagementDeclarationDetail", open.DeclarationText, open.DeclarationDetailText,
            });
        }));

        api.MapPost("/points/reengagementdeclaration", (HttpRequest r, State s, EffortState e) => Call(r, s, e, async (u, q) =>
        {
            var body = await Body(r);
            var open = e.OpenReEngagement(u, q);
            if (open == null || (int?)body["ReEngagementRequirementId"] != open.Id) return Results.BadRequest("No such re-engagement requirement is open");
            open.Declared = true;
            return Results.Ok(true);
        }));
    }

    sealed record Evidence(string DocumentTitle, int NumberOfJobsApplied, bool AddToReEngagement, FileItem FileItem);
    sealed record FileItem(byte[] Data, string FileType, string FileName);

    /// <summary>Runs a call for its signed-in job seeker, one call at a time; 401 without one.</summary>
    static IResult Call(HttpRequest r, State s, EffortState e, Func<User, Requirement, IResult> answer) =>
        Call(r, s, e, (u, q) => Task.FromResult(answer(u, q))).Result;

    static async Task<IResult> Call(HttpRequest r, State s, EffortState e, Func<User, Requirement, Task<IResult>> answer)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        await e.Gate.WaitAsync();
        try { return await answer(user, e.Seed.Requirements.GetValueOrDefault(user.UniqueName)); }
        finally { e.Gate.Release(); }
    }

    static async Task<JsonObject> Body(HttpRequest r) => await JsonSerializer.DeserializeAsync<JsonObject>(r.Body, Json) ?? new JsonObject();

    static bool IsApplication(Report r) => EffortState.IsApplication(r);

    static long PeriodId(DateTime start) => long.Parse(start.ToString("yyyyMMdd"));

    static IEnumerable<(DateTime Start, DateTime End, bool Pbas)> Efforts(EffortState e, User u, Requirement q) =>
        q == null ? [] : EffortState.Periods(q);

    static string Name(EffortState e, Report r) => e.Task(r.LinkType ?? r.TaskType)?.MiveliaActivationTaskName ?? r.TaskType;

    /// <summary>A new activity record (id 0) or a change to one of the caller's; its date from the record's own date field.</summary>
    static IResult Save(EffortState e, User u, string taskType, string idName, string dateName, JsonObject body)
    {
        var id = (long?)body[idName] ?? 0;
        var report = id > 0 ? e.Of(u).FirstOrDefault(x => x.Id == id && x.TaskType == taskType) : null;
        if (id > 0 && report == null) return Results.NotFound();
        if (report == null) e.Reports.Add(report = new Report { Id = ++e.NextId, User = u.UniqueName, TaskType = taskType });
        report.Date = (dateName == null ? null : EffortState.Date(body, dateName)) ?? (id > 0 ? report.Date : Today);
        if (report.FileBytes != null) body["EvidenceReference"] = report.DocumentGuid;
        report.Body = body;
        body[idName] = report.Id;
        body["StatusCode"] = "SUB";
        body["CreatedOn"] ??= Today;
        body["UpdatedOn"] = Today;
        return Results.Ok(body);
    }

    static IResult Delete(EffortState e, User u, string taskType, string id)
    {
        var report = e.Of(u).FirstOrDefault(x => x.TaskType == taskType && $"{x.Id}" == id);
        if (report == null) return Results.NotFound();
        e.Reports.Remove(report);
        return Results.Ok(report.Body);
    }

    static IResult FileOf(Report r)
    {
        var name = $"{EffortState.Str(r.Body, "DocumentName") ?? "evidence"}.{EffortState.Str(r.Body, "FileType") ?? "bin"}";
        return Results.File(r.FileBytes, ContentTypes.TryGetContentType(name, out var type) ? type : "application/octet-stream", name);
    }

    static Dictionary<string, object> Jse(EffortState e, User u, Requirement q, (DateTime Start, DateTime End, bool Pbas) p)
    {
        var target = q.Pbas ? q.JseHistoryTarget : q.Target;
        var applied = e.JobsFor(u, (p.Start, p.End), false);
        var effort = Dates(p);
        effort["JobsearchTarget"] = target;
        effort["JobsAppliedFor"] = applied;
        effort["JobsRemaining"] = Math.Max(0, target - applied);
        effort["HasCurrentDiversificationRequirement"] = q.Diversification && (bool)effort["IsCurrentApplicationPeriod"];
        return effort;
    }

    static Dictionary<string, object> Points(EffortState e, User u, Requirement q, (DateTime Start, DateTime End, bool Pbas) p)
    {
        var reports = e.Of(u).Where(x => EffortState.In(x, (p.Start, p.End))).ToList();
        var reported = reports.Where(x => !x.ReEngagement).Sum(e.Points);
        var effort = Dates(p);
        effort["PointPeriodId"] = PeriodId(p.Start);
        effort["PointTarget"] = q.Target;
        effort["PointsReported"] = reported;
        effort["PointsRemaining"] = Math.Max(0, q.Target - reported);
        effort["BankedPointsTotal"] = q.BankedPointsTotal;
        effort["BankedPoints"] = Math.Min(q.BankedPointsTotal, Math.Max(0, reported - q.Target));
        effort["PointsInformationBannerType"] = (bool)effort["IsCurrentApplicationPeriod"] && reported >= q.Target ? "TargetMet" : "none";
        effort["ActivationTasksDetails"] = new
        {
            PointPeriodId = PeriodId(p.Start),
            ActivationTasks = reports.Select(x => new
            {
                ActivationTaskId = x.Id, PointPeriodId = PeriodId(p.Start), ActivationTaskLinkId = x.Id,
                ReEngagementRequirementId = x.ReEngagement ? q.ReEngagement?.Id : null,
                ActivationTaskValue = e.Points(x), AssessedTaskValue = e.Points(x), ActivationTaskType = x.TaskType,
                ActivationTaskName = Name(e, x), ActivationTaskDescription = e.Task(x.LinkType ?? x.TaskType)?.ActivationTaskDescription,
                StatusCode = "SUB", ActivationTaskLinkType = x.LinkType ?? x.TaskType, UnitType = e.Task(x.LinkType ?? x.TaskType)?.UnitType,
                StartDate = x.Date, CreatedDate = x.Date,
            }),
            JobApplications = reports.Where(IsApplication).Select(x => Application(x, q)),
            JobInterviews = reports.Where(x => x.TaskType == "JobInterviewJobSeekerCreated").Select(x => x.Body),
            CommencedJobs = reports.Where(x => x.TaskType == "CommencedJob").Select(x => x.Body),
            PaidWorkReports = reports.Where(x => x.TaskType == "PaidWork").Select(x => x.Body),
            VolunteerWorks = reports.Where(x => x.TaskType == "Volunteering").Select(x => x.Body),
        };
        return effort;
    }

    static Dictionary<string, object> Dates((DateTime Start, DateTime End, bool Pbas) p)
    {
        var today = Today;
        var current = p.Start <= today && today <= p.End;
        return new()
        {
            ["IsCurrentApplicationPeriod"] = current, ["PreviousPeriodOpen"] = false, ["StartDate"] = p.Start, ["EndDate"] = p.End,
            ["PeriodLength"] = (p.End - p.Start).Days + 1, ["DaysElapsed"] = current ? (today - p.Start).Days + 1 : (p.End - p.Start).Days + 1,
            ["DaysRemaining"] = current ? (p.End - today).Days : 0, ["UnacceptableJobs"] = 0,
        };
    }

    /// <summary>The app's JobApplication of a report (its Evidence for uploaded evidence).</summary>
    static Dictionary<string, object> Application(Report r, Requirement q)
    {
        var b = r.Body;
        var evidence = r.TaskType == "JobApplicationBulkUpload";
        return new()
        {
            ["Id"] = r.Id, ["ApplicationId"] = r.Id, ["JobTitle"] = EffortState.Str(b, "JobTitle"), ["JobLocation"] = EffortState.Str(b, "JobLocation"),
            ["AgentName"] = EffortState.Str(b, "AgentName"), ["ContactName"] = EffortState.Str(b, "ContactName"), ["AgentPhone"] = EffortState.Str(b, "AgentPhone"),
            ["AgentEmailAddress"] = EffortState.Str(b, "AgentEmail"), ["ApplicationMethod"] = evidence ? "UPLO" : EffortState.Str(b, "ApplicationMethod"),
            ["ApplicationSentDate"] = r.Date, ["Notes"] = EffortState.Str(b, "Notes"), ["Version"] = $"{r.Version}",
            ["IsAdvertised"] = EffortState.Bool(b, "IsAdvertised"), ["IsSavedToReEngagement"] = r.ReEngagement,
            ["ReEngagementRequirementId"] = r.ReEngagement ? q?.ReEngagement?.Id : null, ["RequirementTypeCode"] = q?.Pbas == true ? "PBAS" : "JSE",
            ["Evidence"] = !evidence ? null : new Dictionary<string, object>
            {
                ["JobApplicationEvidenceId"] = r.Id, ["JobApplicationId"] = r.Id, ["NumberOfJobs"] = r.Jobs,
                ["DocumentId"] = r.DocumentGuid, ["DocumentName"] = EffortState.Str(b, "DocumentName"),
            },
        };
    }

    /// <summary>The app's ApplicationHistory of a report, as the job search effort list shows it.</summary>
    static Dictionary<string, object> History(Report r, Requirement q)
    {
        var b = r.Body;
        var evidence = r.TaskType == "JobApplicationBulkUpload";
        return new()
        {
            ["ID"] = r.Id, ["ApplicationID"] = r.Id, ["JobTitle"] = EffortState.Str(b, "JobTitle"), ["JobLocation"] = EffortState.Str(b, "JobLocation"),
            ["AgentName"] = EffortState.Str(b, "AgentName"), ["ContactName"] = EffortState.Str(b, "ContactName"), ["AgentPhone"] = EffortState.Str(b, "AgentPhone"),
            ["AgentEmailAddress"] = EffortState.Str(b, "AgentEmail"), ["ApplicationMethod"] = evidence ? "UPLO" : EffortState.Str(b, "ApplicationMethod"),
            ["ApplicationSentDate"] = r.Date, ["Notes"] = EffortState.Str(b, "Notes"), ["Version"] = BitConverter.GetBytes(r.Version),
            ["IsSavedToReEngagement"] = r.ReEngagement, ["ReEngagementRequirementId"] = r.ReEngagement ? q?.ReEngagement?.Id : null,
            ["NumberOfJobs"] = evidence ? r.Jobs : null, ["DocumentStoreGuid"] = evidence ? r.DocumentGuid : Guid.Empty,
            ["EvidenceDocumentTitle"] = evidence ? EffortState.Str(b, "DocumentName") : null,
        };
    }
}
