// Stand-in for the app's back end: the signed-in job seeker's career profile (jobseeker/profile,
// social profiles, profile rules, careerprofile/* locations and occupations, occupations/* lookups),
// resumes and cover letters (ResumesAndCoverLetter) and document evidence (JobseekerDocument).
// State in memory, seeded from Data/careerprofile.json; a save changes what later reads return.
using System.Text.Json;
using System.Text.Json.Nodes;
using Newtonsoft.Json.Linq;
using static Employment.Mobile.Server.State;
#pragma warning disable CS0618 // Newtonsoft's own BsonReader/BsonWriter, as the app uses them

namespace Employment.Mobile.Server;

public static class CareerProfileApi
{
    public sealed record Skill(int Id, string Description, bool IsTopSkill, bool IsDeleted, string CreatedBy, DateTime CreatedOn, string UpdatedBy, DateTime UpdatedOn);
    public sealed record Licence(string LicenceCode, string StateCode);
    public sealed record Education(int EducationHistoryId, string EducationHistoryTypeCode, string Title, string Institution, string Achievements, int Year, long? ActivityId, bool IsUpdated);
    public sealed record Work(int WorkHistoryId, string EmployerName, string Title, string Description, DateTime? DateFrom, DateTime? DateTo, string IndustryCode, long? ActivityId, long? ReferralId, bool IsUpdated);
    public sealed record SocialProfile(int Id, long JobSeekerId, string PartialProfileUrl, string SocialNetworkingSiteCode, DateTime CreatedOn, DateTime UpdatedOn);
    public sealed record Document(int Id, string Type, string Name, string FileType, DateTime Updated, string Text, byte[] Bytes);

    public sealed class Profile
    {
        public long JobseekerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AboutMe { get; set; }
        public List<string> LocationCodes { get; set; } = new();
        public List<string> OccupationCodes { get; set; } = new();
        public List<Skill> Skills { get; set; } = new();
        public List<Licence> Licences { get; set; } = new();
        public List<Education> EducationHistory { get; set; } = new();
        public List<JsonObject> AvailableEducationHistory { get; set; } = new();
        public List<Work> WorkHistory { get; set; } = new();
        public List<JsonObject> AvailableWorkHistory { get; set; } = new();
        public List<SocialProfile> SocialProfiles { get; set; } = new();
    }

    public sealed class CareerProfileState
    {
        public Dictionary<string, int> Rules { get; set; } = new();
        public Dictionary<string, string> RetiredOccupations { get; set; } = new();
        public Dictionary<string, Profile> Profiles { get; set; } = new();
        public Dictionary<string, List<Document>> Documents { get; set; } = new();
        public List<(string User, string RequestId, string Title, byte[] Binary)> Evidence { get; } = new();
        public int NextId = 20000;
    }

    public static void Map(RouteGroupBuilder api)
    {
        var dataDir = DataDir(api);
        var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "careerprofile.json")), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
        var rules = seed["Rules"].AsObject();
        var cp = new CareerProfileState
        {
            Rules = rules.Where(kv => kv.Value.GetValueKind() == JsonValueKind.Number).ToDictionary(kv => kv.Key, kv => kv.Value.GetValue<int>()),
            RetiredOccupations = seed["RetiredOccupations"].Deserialize<Dictionary<string, string>>(Json),
            Profiles = seed["Profiles"].Deserialize<Dictionary<string, Profile>>(Json),
            Documents = seed["Documents"].Deserialize<Dictionary<string, List<Document>>>(Json),
        };

        // Runs an action on the caller's profile under the state's lock; 401 when not signed in.
        IResult WithProfile(HttpRequest r, State s, Func<User, Profile, IResult> action)
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (cp) return cp.Profiles.TryGetValue(user.UniqueName, out var profile) ? action(user, profile) : Results.NotFound();
        }

        api.MapGet("/jobseeker/profile", (HttpRequest r, State s) => WithProfile(r, s, (_, p) => Results.Ok(p)));

        api.MapGet("/jobseeker/profilerules", (HttpRequest r, State s) => WithProfile(r, s, (_, _) => Results.Ok(rules)));

        // The whole profile comes back: About Me, skills (IsDeleted drops one), licences, education
        // and work history (id -1 is a new entry). Locations, occupations and social profiles have
        // calls of their own.
        api.MapPost("/jobseeker/profile", async (HttpRequest r, State s) =>
        {
            var body = await r.ReadFromJsonAsync<Profile>(Json);
            return WithProfile(r, s, (user, p) =>
            {
                var now = DateTime.Now;
                var skills = (body.Skills ?? new()).Where(k => !k.IsDeleted).Select(k =>
                    p.Skills.FirstOrDefault(o => o.Id == k.Id) is { } old
                        ? k with { CreatedBy = old.CreatedBy, CreatedOn = old.CreatedOn, UpdatedBy = user.UniqueName, UpdatedOn = old == k ? old.UpdatedOn : now }
                        : k with { Id = ++cp.NextId, CreatedBy = user.UniqueName, CreatedOn = now, UpdatedBy = user.UniqueName, UpdatedOn = now }).ToList();
                var licences = (body.Licences ?? new()).Distinct().ToList();
                var education = (body.EducationHistory ?? new()).Select(e => e.EducationHistoryId > 0 ? e : e with { EducationHistoryId = ++cp.NextId }).ToList();
                var work = (body.WorkHistory ?? new()).Select(w => w.WorkHistoryId > 0 ? w : w with { WorkHistoryId = ++cp.NextId }).ToList();

                var error = (body.AboutMe?.Length > 1000 ? "About Me is longer than 1000 characters" : null)
                    ?? (skills.Count > cp.Rules["MaxSkills"] ? $"No more than {cp.Rules["MaxSkills"]} skills" : null)
                    ?? (skills.Count(k => k.IsTopSkill) > cp.Rules["MaxTopSkills"] ? $"No more than {cp.Rules["MaxTopSkills"]} top skills" : null)
                    ?? (skills.Any(k => string.IsNullOrWhiteSpace(k.Description)) ? "A skill needs a description" : null)
                    ?? (licences.Count > cp.Rules["MaxLicences"] ? $"No more than {cp.Rules["MaxLicences"]} licences" : null)
                    ?? (licences.Any(l => !IsCode(s, "STT", l.StateCode) || !s.Seed.Adw.Related["LITY"].Any(c => c[2] == l.LicenceCode)) ? "Unknown state or licence" : null)
                    ?? (education.Count > cp.Rules["MaxEducationItems"] ? $"No more than {cp.Rules["MaxEducationItems"]} qualifications" : null)
                    ?? (education.Any(e => !IsCode(s, "QAL", e.EducationHistoryTypeCode) || string.IsNullOrWhiteSpace(e.Title) || e.Year < 1900 || e.Year > now.Year) ? "A qualification needs a known type, a title and a past year" : null)
                    ?? (work.Count > cp.Rules["MaxEmploymentItems"] ? $"No more than {cp.Rules["MaxEmploymentItems"]} jobs" : null)
                    ?? (work.Any(w => w.DateFrom == null || w.DateTo < w.DateFrom || !IsCode(s, "OC1", w.IndustryCode)) ? "A job needs a start date before its end date and a known industry" : null);
                if (error != null) return Results.BadRequest(error);

                p.AboutMe = body.AboutMe;
                p.Skills = skills;
                p.Licences = licences;
                p.EducationHistory = education;
                p.WorkHistory = work;
                return Results.Ok(p);
            });
        });

        api.MapPost("/jobseeker/profile/social", async (HttpRequest r, State s) =>
        {
            var body = await r.ReadFromJsonAsync<SocialProfile>(Json);
            return WithProfile(r, s, (_, p) =>
            {
                if (!IsProfileName(body?.PartialProfileUrl)) return Results.BadRequest("A profile name of up to 50 characters without spaces");
                if (p.SocialProfiles.Any(o => o.SocialNetworkingSiteCode == body.SocialNetworkingSiteCode)) return Results.Conflict("That social network's profile is there already");
                var created = body with { Id = ++cp.NextId, JobSeekerId = p.JobseekerId, CreatedOn = DateTime.Now, UpdatedOn = DateTime.Now };
                p.SocialProfiles.Add(created);
                return Results.Ok(created);
            });
        });

        api.MapPut("/jobseeker/profile/social", async (HttpRequest r, State s) =>
        {
            var body = await r.ReadFromJsonAsync<SocialProfile>(Json);
            return WithProfile(r, s, (_, p) =>
            {
                var i = p.SocialProfiles.FindIndex(o => o.Id == body?.Id);
                if (i < 0) return Results.NotFound();
                if (!IsProfileName(body.PartialProfileUrl)) return Results.BadRequest("A profile name of up to 50 characters without spaces");
                p.SocialProfiles[i] = p.SocialProfiles[i] with { PartialProfileUrl = body.PartialProfileUrl, UpdatedOn = DateTime.Now };
                return Results.Ok(p.SocialProfiles[i]);
            });
        });

        api.MapDelete("/jobseeker/profile/social/{id:int}", (int id, HttpRequest r, State s) =>
            WithProfile(r, s, (_, p) => p.SocialProfiles.RemoveAll(o => o.Id == id) > 0 ? Results.Ok(true) : Results.NotFound()));

        api.MapGet("/careerprofile/locations", (HttpRequest r, State s) => WithProfile(r, s, (_, p) => Results.Ok(p.LocationCodes)));

        api.MapPut("/careerprofile/locations", async (HttpRequest r, State s) =>
        {
            var codes = await r.ReadFromJsonAsync<List<string>>(Json) ?? new();
            return WithProfile(r, s, (_, p) =>
            {
                if (codes.Count > cp.Rules["MaxLocations"] || codes.Distinct().Count() < codes.Count || codes.Any(c => s.Seed.Regions.All(g => g.Code != c)))
                    return Results.BadRequest($"Up to {cp.Rules["MaxLocations"]} different known locations");
                p.LocationCodes = codes;
                return Results.Ok(codes);
            });
        });

        // A profile's occupations with their industry (the first digit of the code); a code no
        // longer in AZ4 is a legacy occupation.
        api.MapGet("/careerprofile/occupationList", (HttpRequest r, State s) => WithProfile(r, s, (_, p) => Results.Ok(p.OccupationCodes.Select(code =>
        {
            var current = s.Seed.Adw.Codes["AZ4"].FirstOrDefault(c => c[0] == code);
            return new
            {
                Code = code, Description = current?[1] ?? cp.RetiredOccupations.GetValueOrDefault(code, code),
                RelatedIndustryCode = code[..1], RelatedIndustryDescription = s.Seed.Adw.Codes["OC1"].FirstOrDefault(c => c[0] == code[..1])?[1],
                IsLegacyOccupation = current == null,
            };
        }))));

        // The whole list of codes: each a current occupation, or a legacy one the profile holds already.
        api.MapPut("/careerprofile/occupations", async (HttpRequest r, State s) =>
        {
            var codes = await r.ReadFromJsonAsync<List<string>>(Json) ?? new();
            return WithProfile(r, s, (_, p) =>
            {
                if (codes.Count > cp.Rules["MaxOccupations"] || codes.Distinct().Count() < codes.Count || codes.Any(c => !IsCode(s, "AZ4", c) && !p.OccupationCodes.Contains(c)))
                    return Results.BadRequest($"Up to {cp.Rules["MaxOccupations"]} different current occupations");
                p.OccupationCodes = codes;
                return Results.Ok(codes);
            });
        });

        api.MapGet("/occupations/industryList", (State s) => Results.Ok(new
        {
            Industries = s.Seed.Adw.Codes["OC1"].Select(c => new { Title = c[1], Code = c[0], Score = 0 }),
            SupportsAutoComplete = false,
        }));

        // Occupations of an industry (the first digit of their code), or those whose title holds the keyword.
        api.MapGet("/occupations/occupations", (HttpRequest r, State s) =>
        {
            var industry = Query(r, "industryCode");
            var keyword = Query(r, "keyWord");
            return Results.Ok(s.Seed.Adw.Codes["AZ4"]
                .Where(c => industry.Length > 0 ? c[0].StartsWith(industry, StringComparison.Ordinal) : keyword.Length > 0 && c[1].Contains(keyword, StringComparison.OrdinalIgnoreCase))
                .Select(c => new { Title = c[1], Code = c[0], Score = industry.Length > 0 ? 100 : 100 * keyword.Length / c[1].Length }));
        });

        api.MapGet("/ResumesAndCoverLetter", (HttpRequest r, State s) => WithProfile(r, s, (user, _) =>
        {
            var documents = cp.Documents[user.UniqueName];
            object Rows(string type) => documents.Where(d => d.Type == type).OrderByDescending(d => d.Updated).Select((d, i) => new
            {
                d.Id, d.Name, IsDefault = i == 0, LastUpdatedBy = user.GivenName, LastUpdatedOn = d.Updated.ToString("dd/MM/yyyy"), TimeStamp = d.Updated.ToString("s"),
            });
            return Results.Ok(new { Resumes = Rows("R"), CoverLetters = Rows("C") });
        }));

        api.MapGet("/ResumesAndCoverLetter/JobseekerDocument", (HttpRequest r, State s) => WithProfile(r, s, (user, _) =>
            cp.Documents[user.UniqueName].FirstOrDefault(d => $"{d.Id}" == Query(r, "jobseekerDocumentId")) is { } d
                ? Results.File(d.Bytes ?? System.Text.Encoding.UTF8.GetBytes(d.Text), MimeTypes.GetValueOrDefault(d.FileType, "application/octet-stream"), $"{d.Name}.{d.FileType}", lastModified: d.Updated)
                : Results.NotFound()));

        // A BSON JobSeekerDocument; the answer is the new document's id (BSON).
        api.MapPost("/ResumesAndCoverLetter", async (HttpRequest r, State s) =>
        {
            var body = await ReadBson(r);
            return WithProfile(r, s, (user, _) =>
            {
                var documents = cp.Documents[user.UniqueName];
                var type = (string)body["DocumentType"];
                var name = (string)body["DocumentName"] ?? "";
                var fileType = ((string)body["FileType"] ?? "").ToLowerInvariant();
                var bytes = body["DocumentBinary"]?.Type == JTokenType.Bytes ? (byte[])body["DocumentBinary"] : null;
                var error = (type != "R" && type != "C" ? "DocumentType is R or C" : null)
                    ?? (documents.Count(d => d.Type == type) >= cp.Rules["MaxDocuments"] ? $"No more than {cp.Rules["MaxDocuments"]} of a kind" : null)
                    ?? (name.Length is 0 or > 50 || !name.All(c => char.IsAsciiLetterOrDigit(c) || c == ' ') ? "A name of up to 50 letters, digits and spaces" : null)
                    ?? (!MimeTypes.ContainsKey(fileType) ? "docx, rtf or pdf" : null)
                    ?? (bytes == null || bytes.Length == 0 || bytes.Length > (type == "R" ? 2097152 : 1048576) ? "An empty or too large file" : null);
                if (error != null) return Results.BadRequest(error);
                var document = new Document(++cp.NextId, type, name, fileType, DateTime.Now, null, bytes);
                documents.Add(document);
                return Bson(new JArray(document.Id));
            });
        });

        api.MapDelete("/ResumesAndCoverLetter", (HttpRequest r, State s) => WithProfile(r, s, (user, _) =>
            cp.Documents[user.UniqueName].RemoveAll(d => $"{d.Id}" == Query(r, "documentId")) > 0 ? Results.Ok(true) : Results.NotFound()));

        // A BSON DocumentEvidence (a photo) filed against a request; the answer is its reference (BSON).
        api.MapPost("/JobseekerDocument/DocumentEvidence/{requestId}", async (string requestId, HttpRequest r, State s) =>
        {
            var body = await ReadBson(r);
            return WithProfile(r, s, (user, _) =>
            {
                var bytes = body["Binary"]?.Type == JTokenType.Bytes ? (byte[])body["Binary"] : null;
                if (bytes == null || bytes.Length == 0 || !new[] { ".jpg", ".jpeg", ".png" }.Contains(((string)body["Extension"])?.ToLowerInvariant()))
                    return Results.BadRequest("A jpg or png image");
                cp.Evidence.Add((user.UniqueName, requestId, (string)body["Title"] + (string)body["Extension"], bytes));
                return Bson(new JArray($"{requestId}-{cp.Evidence.Count(e => e.RequestId == requestId)}"));
            });
        });
    }

    static readonly Dictionary<string, string> MimeTypes = new()
    {
        ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document", ["rtf"] = "application/rtf", ["pdf"] = "application/pdf",
    };

    static bool IsCode(State s, string table, string code) => s.Seed.Adw.Codes[table].Any(c => c[0] == code);

    static bool IsProfileName(string name) => !string.IsNullOrEmpty(name) && name.Length <= 50 && !name.Any(char.IsWhiteSpace);

    static async Task<JObject> ReadBson(HttpRequest r)
    {
        using var body = new MemoryStream();
        await r.Body.CopyToAsync(body);
        body.Position = 0;
        return new Newtonsoft.Json.JsonSerializer().Deserialize<JObject>(new Newtonsoft.Json.Bson.BsonReader(body)) ?? new JObject();
    }

    static IResult Bson(JToken value)
    {
        using var body = new MemoryStream();
        using (var writer = new Newtonsoft.Json.Bson.BsonWriter(body)) value.WriteTo(writer);
        return Results.Bytes(body.ToArray(), "application/bson");
    }
}
