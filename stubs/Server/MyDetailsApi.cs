// Stand-in for the app's back end: the signed-in job seeker's registration details (contact details
// they may update), their digital service type and the exit of a digital volunteer. Details are
// seeded from Data/mydetails.json; the digital service type is the job seeker's of JobseekerApi and
// whether they report points their requirement's of EffortApi, so an exit changes what later
// dashboards and details return.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public sealed class MyDetailsSeed
{
    /// <summary>Registration details by user (UniqueName), as the app reads them.</summary>
    public Dictionary<string, JsonObject> Details { get; set; } = new();
}

public static class MyDetailsApi
{
    public static void Map(RouteGroupBuilder api)
    {
        var dataDir = DataDir(api);
        var d = JsonSerializer.Deserialize<MyDetailsSeed>(File.ReadAllText(Path.Combine(dataDir, "mydetails.json")), Json);
        var js = JobseekerApi.Jobseekers;

        api.MapGet("/jobseeker/details", (HttpRequest r, State s, EffortState e) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (js.Gate)
            {
                if (!d.Details.TryGetValue(user.UniqueName, out var details)) return Results.NotFound();
                var answer = (JsonObject)details.DeepClone();
                answer["DigitalJobSeekerInfo"] = js.JobSeekers[user.UniqueName]["DigitalJobSeekerInfo"]?.DeepClone();
                answer["IsPBAS"] = e.Seed.Requirements.GetValueOrDefault(user.UniqueName)?.Pbas ?? false;
                return Results.Ok(answer);
            }
        });

        // The phone numbers and email the user may change, checked as the app checks them.
        api.MapPost("/jobseeker/details", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var body = await JsonSerializer.DeserializeAsync<ContactDetails>(r.Body, Json);
            lock (js.Gate)
            {
                if (!d.Details.TryGetValue(user.UniqueName, out var details)) return Results.NotFound();
                var email = body?.EmailAddress?.EmailAddress ?? "";
                if (body?.EmailAddress?.EmailId != (int?)details["EmailId"] || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                    return Results.BadRequest("A valid email address is required");
                var home = body.PhoneNumbers?.FirstOrDefault(p => p.Type == "HOME");
                var mobile = body.PhoneNumbers?.FirstOrDefault(p => p.Type == "MOBL");
                var homeNumber = (home?.AreaCode ?? "") + (home?.Number ?? "");
                if (homeNumber.Length > 0 && !Regex.IsMatch(homeNumber, @"^(\d{10}|6723\d{4,5})$"))
                    return Results.BadRequest("The home phone needs its area code and 8 digits");
                if (!Regex.IsMatch(mobile?.Number ?? "", @"^(|04\d{8}|6723[58]\d{4})$") || (string.IsNullOrEmpty(mobile?.Number) && (string)details["NotificationOption"] == "S"))
                    return Results.BadRequest("The mobile number must be 10 digits starting with 04, and is needed for SMS notifications");
                details["EmailAddress"] = email;
                details["HomePhoneAreaCode"] = home?.AreaCode ?? "";
                details["HomePhoneNumber"] = home?.Number ?? "";
                details["MobilePhoneNumber"] = mobile?.Number ?? "";
                return Results.Ok(true);
            }
        });

        api.MapGet("/Jobseeker/digitalinfotype", (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            lock (js.Gate)
                return js.JobSeekers.TryGetValue(user.UniqueName, out var seed) ? Results.Ok(seed["DigitalJobSeekerInfo"]?.DeepClone()) : Results.NotFound();
        });

        // A digital volunteer leaves the volunteer service: with the declaration and one of the
        // exit reasons (ADW VOUC) of their kind of volunteer; false otherwise.
        api.MapPut("/JobseekerDigital/ExitVolunteer", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var body = await JsonSerializer.DeserializeAsync<VolunteerExit>(r.Body, Json);
            lock (js.Gate)
            {
                if (!js.JobSeekers.TryGetValue(user.UniqueName, out var seed) || seed["DigitalJobSeekerInfo"] is not JsonObject info) return Results.NotFound();
                var kind = (string)info["DigitalVolunteerType"];
                var reasons = s.Seed.Adw.Related.TryGetValue("VOUC", out var rows) ? rows.Where(x => x[0] == kind).Select(x => x[2]).ToList() : [];
                if ((bool?)info["IsVolunteer"] != true || body?.HasDeclaredExitVolunteerServices != true || !reasons.Contains(body.ExitReason))
                    return Results.Ok(false);
                seed["DigitalJobSeekerInfo"] = new JsonObject { ["IsVolunteer"] = false, ["DigitalVolunteerType"] = "None", ["DigitalType"] = "None", ["ExitReason"] = body.ExitReason };
                return Results.Ok(true);
            }
        });
    }

    sealed record ContactDetails(Email EmailAddress, List<Phone> PhoneNumbers);
    sealed record Email(int EmailId, string EmailAddress);
    sealed record Phone(int Id, string AreaCode, string Number, string Type);
    sealed record VolunteerExit(string ExitReason, bool HasDeclaredExitVolunteerServices);
}
