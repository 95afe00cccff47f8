// Stand-in for the app's back end: programs and self-help (internship vacancies, the signed-in
// user's internship agreements, their PDF, approval and feedback; local activities; interview
// practice videos; Job Outlook occupation indicators). State in memory, seeded from
// Data/programs.json; approving and giving feedback change what later reads return.
using System.Globalization;
using System.Text;
using System.Text.Json;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public sealed class ProgramsSeed
{
    public List<Internship> Internships { get; set; } = new();
    /// <summary>Each user's internship agreements, by UniqueName.</summary>
    public Dictionary<string, List<Agreement>> Agreements { get; set; } = new();
    public List<LocalActivity> Activities { get; set; } = new();
    public List<Video> Videos { get; set; } = new();
    /// <summary>The industries (ADW OC1 codes) each user's interview practice recommends, by UniqueName.</summary>
    public Dictionary<string, List<string>> InterviewIndustries { get; set; } = new();
    /// <summary>Job Outlook indicators by ANZSCO code (the name is the ADW AZ4 description).</summary>
    public Dictionary<string, Outlook> Outlooks { get; set; } = new();
}

public sealed record Internship(long Id, string Title, string Description, string Host, string Broker, string Suburb, string State, string Postcode,
    double Latitude, double Longitude, string IndustryCode, string OccupationCode, string WorkType, string Incentive, string Hours,
    int Places, int AddedDaysAgo, int ClosesInDays);

/// <summary>Dates are days from today; status is an ADW WJA code, signatory statuses TOSIGN or SIGNED.</summary>
public sealed class Agreement
{
    public int AgreementId { get; set; }
    public int AgreementReferralId { get; set; }
    public string EmployerName { get; set; }
    public string EmployerAbn { get; set; }
    public string Status { get; set; }
    public string EndReasonCode { get; set; }
    public int StartDays { get; set; }
    public int EndDays { get; set; }
    public byte HoursPerWeek { get; set; }
    public string HostSignature { get; set; }
    public string InternSignature { get; set; }
    public DateTime? ApprovedOn { get; set; }
    /// <summary>The intern's answers (question code to answer code) once given.</summary>
    public Dictionary<string, string> Feedback { get; set; }
    public int FeedbackVersion { get; set; }
}

public sealed record LocalActivity(long Id, string Name, string Description, string TrainingRequirements, int StartDays, int EndDays, List<ActivityPlace> Places);
public sealed record ActivityPlace(int Sequence, string Address, string Suburb, string State, string Postcode, decimal Latitude, decimal Longitude);
public sealed record Video(string Title, string Url, string Duration, List<string> Industries, List<string> AnzscoCodes);
public sealed record Outlook(string Description, string Education, List<Indicator> Indicators);
public sealed record Indicator(string IndicatorType, string Data, string Description);

public static class ProgramsApi
{
    public static void Map(RouteGroupBuilder api)
    {
        var dataDir = DataDir(api);
        var p = JsonSerializer.Deserialize<ProgramsSeed>(File.ReadAllText(Path.Combine(dataDir, "programs.json")), Json);
        var gate = new object();

        // Internship vacancies within the radius (metres) of the point, nearest first, filtered by
        // industry or occupation when given.
        api.MapGet("/v1/internship/vacancies", (HttpRequest r, State s) =>
        {
            if (s.Caller(r) == null) return Results.Unauthorized();
            if (!double.TryParse(Query(r, "lat"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(Query(r, "lon"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)
                || !int.TryParse(Query(r, "radius"), out var radius) || radius <= 0)
                return Results.BadRequest("lat, lon and a positive radius (metres) are required");
            var page = int.TryParse(Query(r, "pageNumber"), out var n) && n > 0 ? n : 1;
            var size = int.TryParse(Query(r, "pageSize"), out var z) && z > 0 ? z : 200;
            var found = p.Internships
                .Where(i => Query(r, "industryCode") is var ind && (ind.Length == 0 || i.IndustryCode == ind))
                .Where(i => Query(r, "occupationCode") is var occ && (occ.Length == 0 || i.OccupationCode == occ))
                .Select(i => (Internship: i, Km: Km(lat, lon, i.Latitude, i.Longitude)))
                .Where(x => x.Km * 1000 <= radius)
                .OrderBy(x => x.Km).ThenBy(x => x.Internship.Id)
                .ToList();
            return Results.Ok(new
            {
                Jobs = found.Skip((page - 1) * size).Take(size).Select(x => Vacancy(x.Internship, false)),
                Count = found.Count,
                IsRadiusExtended = false,
            });
        });

        api.MapGet("/v1/internship/vacancies/{id:long}", (long id, HttpRequest r, State s) =>
        {
            if (s.Caller(r) == null) return Results.Unauthorized();
            var internship = p.Internships.FirstOrDefault(i => i.Id == id);
            return internship == null ? Results.NotFound() : Results.Ok(Vacancy(internship, true));
        });

        api.MapGet("/v1/internship/agreements", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (gate)
                return Results.Ok(AgreementsOf(p, user).Select(a => AgreementModel(a, user)).ToList());
        });

        // The agreement as a one-page PDF, with its current signatures.
        api.MapGet("/v1/internship/agreements/{id:int}/pdf", (int id, HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (gate)
            {
                var a = AgreementsOf(p, user).FirstOrDefault(x => x.AgreementReferralId == id);
                if (a == null) return Results.NotFound();
                var internship = p.Internships.FirstOrDefault(i => i.Host == a.EmployerName);
                return Results.File(Pdf(new[]
                {
                    $"Internship Agreement {a.AgreementReferralId}",
                    $"Intern: {user.GivenName} (job seeker {user.UniqueName})",
                    $"Host organisation: {a.EmployerName} (ABN {a.EmployerAbn})",
                    internship == null ? "" : $"Internship: {internship.Title}, {internship.Suburb} {internship.State}",
                    $"From {Day(a.StartDays):dd MMM yyyy} to {Day(a.EndDays):dd MMM yyyy}, {a.HoursPerWeek} hours a week",
                    $"Host signature: {(a.HostSignature == "SIGNED" ? "signed" : "to sign")}",
                    $"Intern signature: {(a.InternSignature == "SIGNED" ? $"approved {a.ApprovedOn:dd MMM yyyy}" : "to sign")}",
                }), "application/pdf", $"InternshipAgreement{a.AgreementReferralId}.pdf");
            }
        });

        // The intern approves (signs) the agreement; false when it is not waiting for their signature.
        api.MapPut("/v1/internship/agreements/{id:int}/approve", (int id, HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (gate)
            {
                var a = AgreementsOf(p, user).FirstOrDefault(x => x.AgreementReferralId == id);
                if (a == null) return Results.NotFound();
                if (a.InternSignature != "TOSIGN" || a.Status != "ACT") return Results.Ok(false);
                a.InternSignature = "SIGNED";
                a.ApprovedOn = DateTime.Now;
                return Results.Ok(true);
            }
        });

        // Feedback forms of an ended agreement: the intern's (JSK) and the host's (EMP).
        api.MapGet("/v1/internshipfeedback/{id:int}", (int id, HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (gate)
            {
                var a = AgreementsOf(p, user).FirstOrDefault(x => x.AgreementReferralId == id);
                if (a == null) return Results.NotFound();
                return Results.Ok(a.Status != "END" ? Array.Empty<object>() : new[] { FeedbackItem(s, a, "JSK"), FeedbackItem(s, a, "EMP") });
            }
        });

        // Saves the intern's answers: every question of the CMS list IFQJ, each answered with an
        // ADW IRV code, on the form as last read (its check value).
        api.MapPut("/v1/internshipfeedback", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var body = await JsonSerializer.DeserializeAsync<FeedbackBody>(r.Body, Json);
            lock (gate)
            {
                var a = AgreementsOf(p, user).FirstOrDefault(x => x.AgreementReferralId == body?.AgreementReferralId);
                if (a == null || a.Status != "END" || body.FeedbackTypeCode != "JSK" || body.AgreementInternshipFeedbackItemId != FeedbackId(a, "JSK"))
                    return Results.NotFound();
                if (body.OptimisticConcurrencyCheckValue != $"{a.FeedbackVersion}")
                    return Results.Conflict("The feedback was changed since it was read");
                var questions = s.Seed.Cms.Lists.TryGetValue("IFQJ", out var list) ? list.Select(q => q.Code).ToHashSet() : [];
                var answers = s.Seed.Adw.Codes.TryGetValue("IRV", out var codes) ? codes.Select(c => c[0]).ToHashSet() : [];
                var responses = (body.Responses ?? []).GroupBy(x => x.QuestionCode ?? "").ToDictionary(g => g.Key, g => g.Last().ResponseCode ?? "");
                if (!questions.SetEquals(responses.Keys) || !responses.Values.All(answers.Contains))
                    return Results.BadRequest("Every question needs one of the answers offered");
                a.Feedback = responses;
                a.FeedbackVersion++;
                return Results.Ok(FeedbackItem(s, a, "JSK"));
            }
        });

        // Activities by postcode (its first address gives the point) or by point, within the
        // radius (km); or one activity's details at one of its places.
        api.MapGet("/Activity", (HttpRequest r, State s) =>
        {
            if (long.TryParse(Query(r, "activityId"), out var activityId))
            {
                var activity = p.Activities.FirstOrDefault(x => x.Id == activityId);
                var place = activity?.Places.FirstOrDefault(x => $"{x.Sequence}" == Query(r, "locationSequence"));
                return place == null ? Results.NotFound() : Results.Ok(ActivityModel(activity, place, true));
            }
            double lat, lng;
            var postcode = Query(r, "postcode");
            if (postcode.Length > 0)
            {
                var address = s.Seed.Addresses.FirstOrDefault(x => x[3] == postcode);
                if (address == null) return Results.Ok(new { TotalCount = 0, Results = Array.Empty<object>() });
                lat = double.Parse(address[4], CultureInfo.InvariantCulture);
                lng = double.Parse(address[5], CultureInfo.InvariantCulture);
            }
            else if (!double.TryParse(Query(r, "lat"), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                || !double.TryParse(Query(r, "lng"), NumberStyles.Float, CultureInfo.InvariantCulture, out lng))
                return Results.BadRequest("a postcode or lat and lng are required");
            var radius = int.TryParse(Query(r, "radius"), out var km) && km > 0 ? km : 10;
            var found = p.Activities
                .SelectMany(a => a.Places.Select(place => (Activity: a, Place: place, Km: Km(lat, lng, (double)place.Latitude, (double)place.Longitude))))
                .Where(x => x.Km <= radius && Day(x.Activity.EndDays) >= DateTime.Today);
            found = Query(r, "sortBy") switch
            {
                "Name" => found.OrderBy(x => x.Activity.Name, StringComparer.OrdinalIgnoreCase),
                "Location" => found.OrderBy(x => x.Place.Suburb, StringComparer.OrdinalIgnoreCase).ThenBy(x => x.Km),
                _ => found.OrderBy(x => x.Km),
            };
            var results = found.Select(x => ActivityModel(x.Activity, x.Place, false)).ToList();
            return Results.Ok(new { TotalCount = results.Count, Results = results });
        });

        // Videos of the industry (ADW OC1 code; empty for all), those of the user's industries recommended.
        api.MapGet("/Interview/practice", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var industry = Query(r, "industryCode");
            var mine = p.InterviewIndustries.TryGetValue(user.UniqueName, out var m) ? m : [];
            var names = s.Seed.Adw.Codes.TryGetValue("OC1", out var oc1) ? oc1.ToDictionary(c => c[0], c => c[1]) : [];
            var items = p.Videos
                .Where(v => industry.Length == 0 || v.Industries.Contains(industry))
                .Select(v => new
                {
                    v.AnzscoCodes, Industries = v.Industries.Select(i => names.GetValueOrDefault(i, i)), v.Url, v.Duration, v.Title,
                    Recommended = v.Industries.Intersect(mine).Any(),
                })
                .OrderByDescending(v => v.Recommended)
                .ToList();
            return Results.Ok(new { InterviewPracticeItems = items, TotalCount = items.Count });
        });

        api.MapGet("/joboutlook/occupations/{anzsco}/indicators", (string anzsco, State s) =>
        {
            var name = s.Seed.Adw.Codes.TryGetValue("AZ4", out var az4) ? az4.FirstOrDefault(c => c[0] == anzsco)?[1] : null;
            if (name == null || !p.Outlooks.TryGetValue(anzsco, out var outlook)) return Results.NotFound();
            return Results.Ok(new { Name = name, outlook.Description, outlook.Education, outlook.Indicators });
        });
    }

    sealed record FeedbackBody(int AgreementInternshipFeedbackItemId, int AgreementReferralId, string FeedbackTypeCode, string OptimisticConcurrencyCheckValue, List<FeedbackResponse> Responses);
    sealed record FeedbackResponse(string QuestionCode, string ResponseCode);

    static List<Agreement> AgreementsOf(ProgramsSeed p, User user) =>
        p.Agreements.TryGetValue(user.UniqueName, out var list) ? list : [];

    static DateTime Day(int days) => DateTime.Today.AddDays(days);

    static object Vacancy(Internship i, bool details) => new
    {
        i.Id, i.Title, Description = details ? i.Description : null, VacancyLocation = i.Suburb, i.WorkType, Tenure = (string)null,
        DateAdded = Day(-i.AddedDaysAgo), ExpiredDate = Day(i.ClosesInDays), StateCode = i.State, IsExternal = false, AvailablePosition = i.Places,
        Hours = i.Hours, IsBrokeredVacancy = i.Broker != null, IsInternship = true, Salary = i.Incentive, HoursDesc = i.Hours, NumPos = i.Places,
        Source = "Internship", LastModified = Day(-i.AddedDaysAgo), Lat = i.Latitude, Long = i.Longitude, i.OccupationCode, PostCode = i.Postcode,
        HostName = i.Host, BrokerName = i.Broker,
    };

    static object AgreementModel(Agreement a, User user) => new
    {
        a.AgreementId, a.AgreementReferralId, AgreementStatusCode = a.Status, AgreementStatusDate = Day(Math.Min(a.EndDays, 0)), AgreementTypeCode = "INT",
        a.EmployerAbn, a.EmployerName, EndDate = Day(a.EndDays), a.EndReasonCode, ExpectedHoursPerWeek = a.HoursPerWeek,
        JobSeekerId = long.Parse(user.UniqueName), MaximumAmountPayable = 1000m, StartDate = Day(a.StartDays),
        OriginalApprovalDate = a.ApprovedOn ?? DateTime.MinValue, SignatorySentDate = Day(a.StartDays - 14),
        JskSignatoryStatusCode = a.InternSignature, EmpSignatoryStatusCode = a.HostSignature,
        HasEvaluationFeedback = a.Feedback != null, SystemDateTime = DateTime.Now,
    };

    static int FeedbackId(Agreement a, string type) => a.AgreementReferralId * 10 + (type == "JSK" ? 1 : 2);

    static object FeedbackItem(State s, Agreement a, string type)
    {
        var questions = s.Seed.Cms.Lists.TryGetValue("IFQJ", out var list) ? list : [];
        var given = type == "JSK" ? a.Feedback : null;
        return new
        {
            AgreementInternshipFeedbackItemId = FeedbackId(a, type), a.AgreementReferralId, FeedbackTypeCode = type,
            FeedbackStatusCode = given != null ? "SUB" : "NEW", IsExpired = false, a.EmployerName, Comments = (string)null,
            Responses = given == null ? [] : questions.Where(q => given.ContainsKey(q.Code)).Select(q => new
            {
                AggreementInternshipFeedbackId = FeedbackId(a, type), QuestionCode = q.Code, ResponseCode = given[q.Code], QuestionDescription = q.Value,
            }).ToList(),
            OptimisticConcurrencyCheckValue = $"{a.FeedbackVersion}",
        };
    }

    static object ActivityModel(LocalActivity a, ActivityPlace place, bool details) => new
    {
        a.Id, a.Name, StartDate = Day(a.StartDays), EndDate = Day(a.EndDays), LocationSequence = place.Sequence, place.Suburb, place.State, place.Postcode,
        place.Longitude, place.Latitude,
        Description = details ? a.Description : null, TrainingFlag = details ? (a.TrainingRequirements != null ? "Y" : "N") : null,
        TrainingRequirements = details ? a.TrainingRequirements : null, Address = details ? place.Address : null,
    };

    /// <summary>Great-circle distance in kilometres.</summary>
    static double Km(double lat1, double lon1, double lat2, double lon2)
    {
        double Rad(double d) => d * Math.PI / 180;
        var h = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
        return 2 * 6371 * Math.Asin(Math.Sqrt(h));
    }

    /// <summary>A one-page PDF with one line of text for each line given.</summary>
    static byte[] Pdf(IEnumerable<string> lines)
    {
        static string Escape(string t) => t.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var text = "BT /F1 12 Tf 50 790 Td 16 TL " + string.Concat(lines.Select(l => $"({Escape(l)}) Tj T* ")) + "ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(text)} >>\nstream\n{text}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}
