// Stand-in for the app's back end: job vacancies (search, details, employer logos), the signed-in
// user's saved and viewed jobs, applications (online, with the employer's questions, or by email),
// job alerts (settings, the jobs of an alert, the notifications they make). State in memory
// (JobsState), seeded from Data/jobs.json and Data/Logos. A search's industry and occupation are
// codes of the ADW tables OC1 and AZ4.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public static class JobsApi
{
    public static void Map(RouteGroupBuilder api)
    {
        var jobs = JobsState.Load(DataDir(api));

        // Open to everyone; a signed-in caller also sees which results are saved or viewed.
        api.MapPost("/jobs/vacancysearch", async (HttpRequest r, State s) =>
        {
            var criteria = await JsonSerializer.DeserializeAsync<Criteria>(r.Body, Json) ?? new Criteria();
            var user = s.Caller(r)?.UniqueName;
            lock (jobs)
            {
                var found = Sort(jobs.Vacancies.Where(v => v.Open && Matches(v, criteria)), criteria.Sort).ToList();
                return Results.Ok(new
                {
                    SearchId = Guid.NewGuid(),
                    Results = found.Select(v => jobs.Model(v, user)),
                    TotalJobs = found.Count,
                    TotalPositions = found.Sum(v => v.Int("PositionsAvailable")),
                });
            }
        });

        // A closed vacancy answers with ClosedVacancy only; an unknown one with 404.
        api.MapGet("/jobs/vacancy", (HttpRequest r, State s) =>
        {
            lock (jobs)
            {
                var vacancy = jobs.Find(Query(r, "vacancyId"));
                if (vacancy == null) return Results.NotFound();
                if (!vacancy.Open)
                    return Results.Ok(new { ClosedVacancy = new { VacancyId = vacancy.Id, VacancyTitle = vacancy.Text("VacancyTitle"), Message = $"This job closed on {vacancy.Expiry:dd MMMM yyyy}." } });
                return Results.Ok(new { VacancyModel = jobs.Model(vacancy, s.Caller(r)?.UniqueName), vacancy.DaysOld });
            }
        });

        api.MapGet("/jobs/favouritejobs", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (jobs)
                return Results.Ok(jobs.History(user.UniqueName).Values.Where(h => h.IsFavourite == true).OrderByDescending(h => h.JobFavouriteDate)
                    .Select(h => h with { ExpiryDate = jobs.Find($"{h.JobID}")?.Expiry, JobTitle = jobs.Find($"{h.JobID}")?.Text("VacancyTitle") }));
        });

        api.MapPut("/jobs/favouritejob", (HttpRequest r, State s) => SetFavourite(r, s, jobs, true));
        api.MapDelete("/jobs/favouritejob", (HttpRequest r, State s) => SetFavourite(r, s, jobs, false));

        api.MapPost("/jobs/logvacancyview", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (jobs)
            {
                var vacancy = jobs.Find(Query(r, "vacancyId"));
                if (vacancy == null) return Results.NotFound();
                vacancy.Views++;
                var history = jobs.History(user.UniqueName);
                history[vacancy.Id] = jobs.Entry(user.UniqueName, vacancy.Id) with { IsViewed = true, ViewedOn = DateTime.Now };
                return Results.Ok(true);
            }
        });

        api.MapGet("/jobs/logo", (HttpRequest r) =>
            jobs.Logos.TryGetValue($"empid-{Query(r, "empid")}.png", out var file) ? SystemApi.File(file) : Results.NotFound());

        // The employer's questions, with the caller's application and answers once applied.
        api.MapGet("/JobApplicationQuestionnaire", (HttpRequest r, State s) => ForVacancy(r, s, jobs, Query(r, "JobId"), (user, vacancy) =>
        {
            var questionnaire = jobs.Questionnaires.GetValueOrDefault(vacancy.Id);
            var applied = jobs.Applications.LastOrDefault(a => a.User == user && a.JobID == vacancy.Id);
            return Results.Ok(new
            {
                JobID = vacancy.Id, QuestionnaireID = (long?)questionnaire?["QuestionnaireID"] ?? 0, ApplicationID = applied?.Id ?? 0,
                Questions = questionnaire?["Questions"], Answers = applied?.Answers ?? [],
            });
        }));

        api.MapPost("/JobApplyOnline", async (HttpRequest r, State s, EffortState effort) =>
        {
            var application = await JsonSerializer.DeserializeAsync<OnlineApplication>(r.Body, Json);
            return ForVacancy(r, s, jobs, $"{application?.JobID}", (user, vacancy) =>
            {
                var unanswered = jobs.Questionnaires.GetValueOrDefault(vacancy.Id)?["Questions"]?.AsArray()
                    .FirstOrDefault(q => (bool?)q["Required"] == true && !(application.Answers ?? []).Any(a => a.QuestionId == (long)q["QuestionId"] && (!string.IsNullOrWhiteSpace(a.AnswerText) || !string.IsNullOrEmpty(a.AnswerOptionCode))));
                var refusal = !vacancy.Open ? "This job is no longer open for applications."
                    : vacancy.Text("HowToApplyCode") is not ("APTR" or "EMAI") ? "This job does not take applications through the app."
                    : jobs.Applications.Any(a => a.User == user && a.JobID == vacancy.Id) ? "You have already applied for this job."
                    : application.ResumeID == 0 && !application.IncludeCareerProfile ? "Please include a résumé or your career profile."
                    : unanswered != null ? $"Please answer the employer's question: {unanswered["QuestionText"]}"
                    : null;
                return refusal != null ? Refused(refusal) : Results.Ok(jobs.Apply(user, vacancy, "ONL", application.Answers, effort));
            });
        });

        // True when the vacancy is still open, false when it closed after the caller viewed it.
        api.MapPost("/JobEmailContact", async (HttpRequest r, State s, EffortState effort) =>
        {
            var email = await JsonSerializer.DeserializeAsync<JsonObject>(r.Body, Json);
            return ForVacancy(r, s, jobs, $"{email?["JobID"]}", (user, vacancy) =>
            {
                if (new[] { "Email", "Name", "Phone", "AdditionalInfo" }.Any(f => string.IsNullOrWhiteSpace((string)email[f])) || (long?)email["ResumeID"] is null or 0)
                    return Refused("Your email address, name, phone number, comments and a résumé are needed to email the employer.");
                jobs.Apply(user, vacancy, "EML", null, effort);
                return Results.Ok(vacancy.Open);
            });
        });

        api.MapGet("/JobAlerts", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (jobs)
                return Results.Ok(jobs.AlertSettings.GetValueOrDefault(user.UniqueName) ?? new AlertSettings(false, false, "", ""));
        });

        // Alerts on need a method and frequency of the ADW tables JAM and JAF.
        api.MapPost("/JobAlerts", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var settings = await JsonSerializer.DeserializeAsync<AlertSettings>(r.Body, Json);
            bool Known(string table, string code) => s.Seed.Adw.Codes.TryGetValue(table, out var rows) && rows.Any(c => c[0] == code);
            if (settings == null || settings.JobAlertEnabled && !(Known("JAM", settings.JobAlertMethod) && Known("JAF", settings.JobAlertFrequency)))
                return Refused("Please choose how and how often job alerts are sent.");
            lock (jobs)
                jobs.AlertSettings[user.UniqueName] = settings with { JobAlertExists = true };
            return Results.Ok(true);
        });

        // The jobs of one of the caller's alerts.
        api.MapGet("/JobAlerts/{id:long}", (long id, HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (jobs)
            {
                var alert = jobs.Alerts.FirstOrDefault(a => a.AlertId == id && a.User == user.UniqueName);
                if (alert == null) return Results.NotFound();
                var found = jobs.AlertJobs(alert).Select(v => jobs.Job(v, s.Seed.Adw)).ToList();
                return Results.Ok(new { Jobs = found, found.Count, IsRadiusExtended = false });
            }
        });

        // The caller's notifications: one for each of their alerts while job alerts are on.
        api.MapGet("/Notification", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (jobs)
                return Results.Ok(jobs.AlertSettings.GetValueOrDefault(user.UniqueName)?.JobAlertEnabled != true ? []
                    : jobs.Alerts.Where(a => a.User == user.UniqueName).Select(a => new
                    {
                        MessageType = "JOAMSG", MessageDate = DateTime.Today, MIVELIA_ID = a.AlertId,
                        Message = $"{jobs.AlertJobs(a).Count()} job(s) match your job alert \"{a.Title}\"",
                    }).ToList());
        });
    }

    /// <summary>The signed-in caller and an existing vacancy, else 401 or 404.</summary>
    static IResult ForVacancy(HttpRequest r, State s, JobsState jobs, string vacancyId, Func<string, Vacancy, IResult> answer)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        lock (jobs)
        {
            var vacancy = jobs.Find(vacancyId);
            return vacancy == null ? Results.NotFound() : answer(user.UniqueName, vacancy);
        }
    }

    /// <summary>A refusal as the back end gives one: its message in a ValidationException, which the app shows.</summary>
    static IResult Refused(string message) => Results.Json(new
    {
        Message = "An error has occurred.", ExceptionMessage = message,
        ExceptionType = "Employment.Web.Hydra.Infrastructure.Exceptions.ValidationException",
    }, statusCode: 500);

    sealed record OnlineApplication(long JobID, long ResumeID, bool IncludeCareerProfile, List<Answer> Answers);

    static IResult SetFavourite(HttpRequest r, State s, JobsState jobs, bool favourite)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        lock (jobs)
        {
            var vacancy = jobs.Find(Query(r, "vacancyId"));
            if (vacancy == null) return Results.NotFound();
            var entry = jobs.Entry(user.UniqueName, vacancy.Id);
            jobs.History(user.UniqueName)[vacancy.Id] = entry with { IsFavourite = favourite, JobFavouriteDate = favourite ? DateTime.Now : entry.JobFavouriteDate };
            return Results.Ok(true);
        }
    }

    /// <summary>The search form's criteria (VacancySearchCriteria); Sort is VacancySearchOrder's number.</summary>
    public sealed class Criteria
    {
        public string Keyword { get; set; }
        public string Location { get; set; }
        public bool ExactWords { get; set; }
        public bool ExcludeCommission { get; set; }
        public bool ExcludeBusiness { get; set; }
        public bool ExcludeExternal { get; set; }
        public bool IsApprenticeJob { get; set; }
        public bool IsCommissionJob { get; set; }
        public bool IsBusinessJob { get; set; }
        public bool IsGovernmentJob { get; set; }
        public bool IsHarvestJob { get; set; }
        public bool IsIndigenousJob { get; set; }
        public bool IsWorkExperienceJob { get; set; }
        public string[] SpecialVacancyType { get; set; }
        public string Industry { get; set; }
        public string Occupation { get; set; }
        public int JobAge { get; set; }
        public string Tenure { get; set; }
        public string WorkType { get; set; }
        public string Salary { get; set; }
        public long? JobId { get; set; }
        public int Sort { get; set; }
    }

    public static bool Matches(Vacancy v, Criteria c)
    {
        if (c.JobId is long id) return v.Id == id;
        var text = $"{v.Text("VacancyTitle")} {v.Text("EmployerName")} {Regex.Replace(v.Text("VacancyDescription") ?? "", "<[^>]*>", " ")}";
        var keyword = c.Keyword?.Trim() ?? "";
        var words = c.ExactWords ? [keyword] : keyword.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var special = new Dictionary<string, bool> { ["AP"] = c.IsApprenticeJob, ["GO"] = c.IsGovernmentJob, ["HA"] = c.IsHarvestJob, ["IN"] = c.IsIndigenousJob, ["WE"] = c.IsWorkExperienceJob };
        return words.All(w => text.Contains(w, StringComparison.OrdinalIgnoreCase))
            && (string.IsNullOrEmpty(c.Location) || v.Text("LocationCode") == c.Location || v.Text("LocationCode").StartsWith(c.Location + "-", StringComparison.Ordinal))
            && (string.IsNullOrEmpty(c.Industry) || v.Text("AnszcoCode").StartsWith(c.Industry, StringComparison.Ordinal))
            && (string.IsNullOrEmpty(c.Occupation) || v.Text("AnszcoCode").StartsWith(c.Occupation, StringComparison.Ordinal))
            && (string.IsNullOrEmpty(c.Tenure) || v.Text("Tenure") == c.Tenure)
            && (string.IsNullOrEmpty(c.WorkType) || v.Text("WorkType") == c.WorkType)
            && (string.IsNullOrEmpty(c.Salary) || v.Text("Salary") == c.Salary)
            && (c.JobAge <= 0 || v.DaysOld <= c.JobAge)
            && !(c.ExcludeCommission && v.Flag("IsCommission")) && !(c.ExcludeBusiness && v.Flag("IsBusiness")) && !(c.ExcludeExternal && v.Flag("IsExternalJob"))
            && (!c.IsCommissionJob || v.Flag("IsCommission")) && (!c.IsBusinessJob || v.Flag("IsBusiness"))
            && special.Where(kv => kv.Value).All(kv => v.SpecialTypes.Contains(kv.Key))
            && (c.SpecialVacancyType == null || c.SpecialVacancyType.Length == 0 || c.SpecialVacancyType.Any(v.SpecialTypes.Contains));
    }

    static IEnumerable<Vacancy> Sort(IEnumerable<Vacancy> found, int order) => order switch
    {
        1 => found.OrderBy(v => v.Text("VacancyTitle")),
        2 => found.OrderByDescending(v => v.Text("VacancyTitle")),
        3 => found.OrderByDescending(v => v.DaysOld),
        5 => found.OrderBy(v => v.Text("VacancySuburb")).ThenBy(v => v.Text("VacancyTitle")),
        6 => found.OrderByDescending(v => v.Text("VacancySuburb")).ThenBy(v => v.Text("VacancyTitle")),
        _ => found.OrderBy(v => v.DaysOld),
    };
}

/// <summary>One seed vacancy: its fields as the seed gives them, and its views.</summary>
public sealed class Vacancy(JsonObject fields)
{
    public JsonObject Fields { get; } = fields;
    public long Id => (long)Fields["VacancyId"];
    public int DaysOld => Int("DaysOld");
    public DateTime Posted => DateTime.Today.AddDays(-DaysOld);
    public DateTime Expiry => DateTime.Today.AddDays(Int("ClosesInDays"));
    public bool Open => Int("ClosesInDays") >= 0;
    public string[] SpecialTypes => Fields["SpecialVacancyTypes"]?.AsArray().Select(n => (string)n).ToArray() ?? [];
    public long Views { get; set; }

    public string Text(string name) => (string)Fields[name] ?? "";
    public int Int(string name) => (int?)Fields[name] ?? 0;
    public bool Flag(string name) => (bool?)Fields[name] ?? false;
}

public sealed record Answer(long QuestionId, string AnswerText, string AnswerOptionCode);
/// <summary>An application for a job, online (with answers to the employer's questions) or by email.</summary>
public sealed record Application(int Id, string User, long JobID, string How, DateTime Date, List<Answer> Answers);
public sealed record AlertSettings(bool JobAlertExists, bool JobAlertEnabled, string JobAlertMethod, string JobAlertFrequency);
public sealed record Alert(long AlertId, string User, string Title, JobsApi.Criteria Criteria);

/// <summary>A user's record of one job (the app's JobHistory).</summary>
public sealed record JobHistory(int JobHistoryId, long JobID, bool? IsViewed, DateTime? ViewedOn, bool? IsFavourite, DateTime JobFavouriteDate, DateTime? ExpiryDate, string JobTitle);

public sealed class JobsState
{
    public List<Vacancy> Vacancies { get; private init; }
    public Dictionary<string, StoredFile> Logos { get; private init; }
    public Dictionary<long, JsonObject> Questionnaires { get; private init; }
    public List<Alert> Alerts { get; private init; }
    public Dictionary<string, AlertSettings> AlertSettings { get; private init; }
    public readonly List<Application> Applications = new();
    readonly Dictionary<string, Dictionary<long, JobHistory>> _histories = new(StringComparer.OrdinalIgnoreCase);
    int _nextHistoryId = 1;

    public static JobsState Load(string dataDir)
    {
        var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "jobs.json")), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
        var logos = Path.Combine(dataDir, "Logos");
        var state = new JobsState
        {
            Vacancies = seed["Vacancies"].AsArray().Select(v => new Vacancy(v.AsObject())).ToList(),
            Logos = Directory.Exists(logos)
                ? Directory.GetFiles(logos).ToDictionary(Path.GetFileName, f => new StoredFile(Path.GetFileName(f), File.ReadAllBytes(f), File.GetLastWriteTime(f), $"\"{Path.GetFileNameWithoutExtension(f)}\""), StringComparer.OrdinalIgnoreCase)
                : new(),
            Questionnaires = seed["Questionnaires"].AsObject().ToDictionary(kv => long.Parse(kv.Key), kv => kv.Value.AsObject()),
            Alerts = seed["Alerts"].Deserialize<List<Alert>>(Json),
            AlertSettings = new(seed["AlertSettings"].Deserialize<Dictionary<string, AlertSettings>>(Json).Select(kv => KeyValuePair.Create(kv.Key, kv.Value with { JobAlertExists = true })), StringComparer.OrdinalIgnoreCase),
        };
        foreach (var (user, ids) in seed["Favourites"]?.AsObject() ?? new JsonObject())
            foreach (var id in ids.AsArray().Select(n => (long)n))
                state.History(user)[id] = state.Entry(user, id) with { IsFavourite = true, JobFavouriteDate = DateTime.Today.AddDays(-7) };
        return state;
    }

    public Vacancy Find(string id) => long.TryParse(id, out var n) ? Vacancies.FirstOrDefault(v => v.Id == n) : null;

    public Dictionary<long, JobHistory> History(string user) =>
        _histories.TryGetValue(user, out var h) ? h : _histories[user] = new();

    public JobHistory Entry(string user, long id) =>
        History(user).TryGetValue(id, out var h) ? h : new JobHistory(_nextHistoryId++, id, false, null, false, default, null, null);

    /// <summary>Records an application; it also shows among the job applications the user reported (the effort stand-in's).</summary>
    public int Apply(string user, Vacancy vacancy, string how, List<Answer> answers, EffortState effort)
    {
        var application = new Application(Applications.Count + 1, user, vacancy.Id, how, DateTime.Now, answers ?? []);
        Applications.Add(application);
        effort.Gate.Wait();
        try
        {
            effort.Reports.Add(new Report
            {
                Id = ++effort.NextId, User = user, TaskType = "JobApplicationManual", Date = DateTime.Today,
                Body = new JsonObject
                {
                    ["JobTitle"] = vacancy.Text("VacancyTitle"), ["AgentName"] = vacancy.Text("EmployerName"), ["ApplicationMethod"] = how,
                    ["JobLocation"] = $"{vacancy.Text("VacancySuburb")} {vacancy.Text("VacancyState")} {vacancy.Text("VacancyPostCode")}",
                },
            });
        }
        finally { effort.Gate.Release(); }
        return application.Id;
    }

    public IEnumerable<Vacancy> AlertJobs(Alert alert) =>
        Vacancies.Where(v => v.Open && JobsApi.Matches(v, alert.Criteria)).OrderBy(v => v.DaysOld);

    /// <summary>The vacancy as the app's Job (a job alert's list), work type and tenure by their ADW descriptions.</summary>
    public object Job(Vacancy v, AdwSeed adw)
    {
        string Describe(string table, string code) => adw.Codes.TryGetValue(table, out var rows) ? rows.FirstOrDefault(c => c[0] == code)?[1] : null;
        return new
        {
            Id = v.Id, Title = v.Text("VacancyTitle"), Description = (string)Model(v, null)["VacancyAnnotatedDescription"],
            VacancyLocation = $"{v.Text("VacancySuburb")}, {v.Text("VacancyState")}", WorkType = Describe("TFP", v.Text("WorkType")), Tenure = Describe("TNU", v.Text("Tenure")),
            DateAdded = v.Posted, EmployerID = v.Int("EmployerId"), EmployerLogo = $"empid={v.Int("EmployerId")}", StateCode = v.Text("VacancyState"),
            ExpiredDate = v.Expiry, IsExternal = v.Flag("IsExternalJob"), AvailablePosition = v.Int("PositionsAvailable"), Hours = v.Text("JobHoursDescription"),
        };
    }

    /// <summary>The vacancy as the app's VacancySearchModel, with what the user has saved or viewed.</summary>
    public JsonObject Model(Vacancy v, string user)
    {
        var model = v.Fields.DeepClone().AsObject();
        var history = user != null && History(user).TryGetValue(v.Id, out var h) ? h : null;
        var plain = Regex.Replace(v.Text("VacancyDescription"), "<[^>]*>", "").Trim();
        model["VacancyAnnotatedDescription"] = plain.Length > 120 ? plain[..117] + "..." : plain;
        foreach (var name in new[] { "CreationDate", "ModifiedDate", "DisplayFromDate" })
            model[name] = v.Posted;
        model["ExpiryDate"] = v.Expiry;
        model["IsNewJob"] = v.DaysOld <= 2;
        model["IsFavourite"] = history?.IsFavourite == true;
        model["ViewCount"] = v.Views;
        model["RelativeLogoUrl"] = Logos.ContainsKey($"empid-{v.Int("EmployerId")}.png") ? $"jobs/logo?empid={v.Int("EmployerId")}" : null;
        model["IsCommission"] = v.Flag("IsCommission");
        model["IsHarvest"] = v.SpecialTypes.Contains("HA");
        model["IsApprentice"] = v.SpecialTypes.Contains("AP");
        model["IsGovernmentJob"] = v.SpecialTypes.Contains("GO");
        model["SpecialVacancyTypes"] = new JsonArray(v.SpecialTypes.Select(t => (JsonNode)t).ToArray());
        model["LocationCodeLevel1"] = v.Text("LocationCode").Split('-')[0];
        model.Remove("ClosesInDays");
        return model;
    }
}
