// Stand-in for the app's back end: employment service providers. Search and details (public); for
// the signed-in user their providers (placements), a request that a provider make contact, DES
// provider transfers within the user's limit and the provider choice at transition. State in
// memory, seeded from Data/providers.json; requests read and change only this state.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public sealed class ProviderSite
{
    public string SiteCode { get; set; }
    public string ContractType { get; set; }
    public string SpecialtyType { get; set; }
    public string ContractId { get; set; }
    public string ProviderName { get; set; }
    public string SiteName { get; set; }
    public string ContractDesc { get; set; }
    public string SpecialtyDesc { get; set; }
    public string Address { get; set; }
    public string Location { get; set; }
    public string State { get; set; }
    public string Postcode { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string SiteRating { get; set; }
    public string SiteRatingA { get; set; }
    public string SiteRatingB { get; set; }
    public string SiteRatingC { get; set; }
    public string Description { get; set; }
    public string ContactName { get; set; }
    public string PhoneAreaCode { get; set; }
    public string PhoneNumber { get; set; }
    public string FreecallNumber { get; set; }
    public string Email { get; set; }
    public string SiteUrl { get; set; }
    public List<JsonElement> ServiceDeliveryPlan { get; set; }
    /// <summary>The app's key of a provider: site code, contract type and specialty type joined.</summary>
    [JsonIgnore] public string Key => SiteCode + ContractType + SpecialtyType;
    [JsonIgnore] public string Phone => string.IsNullOrEmpty(PhoneAreaCode) ? PhoneNumber : $"({PhoneAreaCode}) {PhoneNumber}";
}

public sealed class Placement
{
    public string Site { get; set; }
    public DateTime Referred { get; set; }
    /// <summary>The reasons of the last request that the provider make contact (none: no request).</summary>
    public string[] ContactReasons { get; set; }
}

public sealed class ProviderJobseeker
{
    public long JobseekerId { get; set; }
    public string FirstGivenName { get; set; }
    public string Surname { get; set; }
    public bool IsSensitive { get; set; }
    /// <summary>Contact details an application for a job can include.</summary>
    public string EmailAddress { get; set; }
    public string MobilePhoneNumber { get; set; }
    public List<Placement> Placements { get; set; } = new();
    public int TransfersAllowed { get; set; }
    public int TransfersCompleted { get; set; }
    /// <summary>The site key the user chose at transition.</summary>
    public string Nominated { get; set; }
}

public sealed class ProvidersData
{
    public List<ProviderSite> Sites { get; set; } = new();
    public Dictionary<string, ProviderJobseeker> Jobseekers { get; set; } = new();

    public ProviderSite Find(string key) => Sites.FirstOrDefault(p => p.Key == key);
}

public static class ProvidersApi
{
    const string Des = "DES4";

    public static void Map(RouteGroupBuilder api)
    {
        var folder = DataDir(api);
        var data = JsonSerializer.Deserialize<ProvidersData>(File.ReadAllText(Path.Combine(folder, "providers.json")), Json);

        // Sites of a type (none: all) within the radius of a postcode or a point (neither: anywhere).
        api.MapGet("/Providers/Search", (HttpRequest r, State s) =>
        {
            var type = Query(r, "providerType");
            (double Lat, double Lng)? origin = null;
            if (Query(r, "postcode").Length > 0)
            {
                var place = s.Seed.Addresses.FirstOrDefault(a => a[3] == Query(r, "postcode"));
                if (place == null) return Results.Ok(new { Providers = Array.Empty<ProviderSite>(), Count = 0 });
                origin = (Number(place[4]), Number(place[5]));
            }
            else if (Query(r, "lat").Length > 0 && Query(r, "lng").Length > 0)
                origin = (Number(Query(r, "lat")), Number(Query(r, "lng")));
            var radius = Number(Query(r, "radius"));
            var found = data.Sites.Where(p => type.Length == 0 || p.ContractType == type)
                .Select(p => (Site: p, Km: origin is { } o ? Kilometres(o.Lat, o.Lng, p.Latitude, p.Longitude) : 0))
                .Where(x => radius <= 0 || x.Km <= radius).ToList();
            // ProviderSearchOrder: 1/2 name, 3/4 location, 5/6 star rating, 7/8 distance; even is descending.
            var sortBy = int.TryParse(Query(r, "sortBy"), out var n) && n is >= 1 and <= 8 ? n : 1;
            Func<(ProviderSite Site, double Km), object> by = ((sortBy - 1) / 2) switch
            {
                1 => x => x.Site.Location,
                2 => x => int.TryParse(x.Site.SiteRating, out var stars) ? stars : 0,
                3 => x => x.Km,
                _ => x => x.Site.SiteName,
            };
            var sorted = (sortBy % 2 == 0 ? found.OrderByDescending(by) : found.OrderBy(by)).ThenBy(x => x.Site.SiteName);
            var page = int.TryParse(Query(r, "page"), out var p) && p > 0 ? p : 1;
            var size = int.TryParse(Query(r, "pageSize"), out var z) && z > 0 ? z : 25;
            return Results.Ok(new { Providers = sorted.Skip((page - 1) * size).Take(size).Select(x => x.Site), Count = found.Count });
        });

        api.MapGet("/Providers/Get", (HttpRequest r) =>
            data.Find(Query(r, "siteCode") + Query(r, "contractType") + Query(r, "specialtyType")) is { } site ? Results.Ok(site) : Results.NotFound());

        api.MapGet("/providers/myproviders", (HttpRequest r, State s) => WithJobseeker(s, r, data, js =>
            Results.Ok(js.Placements.Select(p => (Placement: p, Site: data.Find(p.Site))).Select(x => new
            {
                ReferralDate = x.Placement.Referred, CommencementDate = x.Placement.Referred, x.Site.SiteName, Locality = x.Site.Location,
                x.Site.ProviderName, x.Site.ContractType, ContractDescription = x.Site.ContractDesc, SiteDescription = x.Site.SiteName,
                ContactPhone = x.Site.Phone, ContactAgentFreecall = x.Site.FreecallNumber, x.Site.Email, Website = x.Site.SiteUrl,
                x.Site.Address, Suburb = x.Site.Location, x.Site.State, x.Site.Postcode, HasHelpRequest = x.Placement.ContactReasons != null,
                x.Site.SiteCode, SpecialityType = x.Site.SpecialtyType, x.Site.Location,
                GeoLat = x.Site.Latitude.ToString(CultureInfo.InvariantCulture), GeoLong = x.Site.Longitude.ToString(CultureInfo.InvariantCulture),
            }))));

        // The user asks one of their providers to contact them, for reasons of the ADW CNP table.
        api.MapPost("/Providers", async (HttpRequest r, State s) =>
        {
            var body = await JsonSerializer.DeserializeAsync<ContactRequest>(r.Body, Json);
            var reasons = s.Seed.Adw.Codes.TryGetValue("CNP", out var rows) ? rows.Select(c => c[0]).ToHashSet() : [];
            return WithJobseeker(s, r, data, js =>
            {
                var placement = js.Placements.FirstOrDefault(p => data.Find(p.Site)?.SiteCode == body?.SiteCode);
                if (placement == null) return Results.BadRequest("SiteCode is not one of your providers");
                if (body.ReasonCodes is not { Length: > 0 } || !body.ReasonCodes.All(reasons.Contains))
                    return Results.BadRequest("ReasonCodes must name contact reasons");
                placement.ContactReasons = body.ReasonCodes;
                return Results.Ok(true);
            });
        });

        api.MapGet("/PlacementSites", (HttpRequest r, State s) => WithJobseeker(s, r, data, js => Results.Ok(new
        {
            js.JobseekerId, js.FirstGivenName, js.Surname, js.IsSensitive, js.EmailAddress, js.MobilePhoneNumber,
            PlacementDetails = js.Placements.Select((p, i) => (Placement: p, Site: data.Find(p.Site), Number: i + 1)).Select(x => new
            {
                x.Site.SiteName, x.Site.SiteCode, SiteEmailAddress = x.Site.Email, LocationName = x.Site.Location,
                CommencementDate = x.Placement.Referred, ReferralDate = x.Placement.Referred, ReferralSequenceNumber = x.Number,
            }),
        })));

        api.MapGet("/Jobseeker/participantinitiatedtransferlimit", (HttpRequest r, State s) => WithJobseeker(s, r, data, js =>
            Results.Ok(new { Completed = js.TransfersCompleted, MaximumAllowed = js.TransfersAllowed })));

        // The DES sites the user may transfer to (all but their own), or the one of the given key.
        api.MapGet("/Jobseeker/desprovidertransferlist", (HttpRequest r, State s) => WithJobseeker(s, r, data, js =>
        {
            var current = DesPlacement(js, data);
            var key = Query(r, "providerKey");
            return Results.Ok(current == null ? [] : data.Sites
                .Where(p => p.ContractType == Des && p.Key != current.Site && (key.Length == 0 || p.Key == key))
                .OrderBy(p => p.SiteName)
                .Select(p => new
                {
                    p.ContractId, p.SiteCode, ContractTypeCode = p.ContractType, SiteSpecialty = p.SpecialtyType,
                    SiteSpecialtyDescription = p.SpecialtyDesc, Description = p.SiteName, Locality = p.Location,
                }));
        }));

        // A transfer moves the user's DES placement to the chosen site and uses one of their transfers.
        api.MapPost("/Jobseeker/desprovidertransferto", async (HttpRequest r, State s) =>
        {
            var body = await JsonSerializer.DeserializeAsync<ContractRequest>(r.Body, Json);
            return WithJobseeker(s, r, data, js =>
            {
                var target = data.Find(body?.SiteCode + body?.ContractTypeCode + body?.SiteSpecialty);
                var current = DesPlacement(js, data);
                if (target == null || target.ContractType != Des || target.ContractId != body.ContractId)
                    return Results.BadRequest("Unknown DES provider contract");
                if (current == null || current.Site == target.Key || js.TransfersCompleted >= js.TransfersAllowed)
                    return Results.Ok(false);
                current.Site = target.Key;
                current.Referred = DateTime.Today;
                current.ContactReasons = null;
                js.TransfersCompleted++;
                return Results.Ok(true);
            });
        });

        // Provider choice at transition: the current and nominated providers, or the sites near a postcode.
        api.MapGet("/ProviderChoice", (HttpRequest r, State s) => WithJobseeker(s, r, data, js =>
        {
            var current = data.Find(js.Placements.FirstOrDefault()?.Site);
            if (Query(r, "postcode").Length > 0)
            {
                var place = s.Seed.Addresses.FirstOrDefault(a => a[3] == Query(r, "postcode"));
                return Results.Ok(place == null ? [] : data.Sites
                    .Where(p => p.ContractType == current?.ContractType && Kilometres(Number(place[4]), Number(place[5]), p.Latitude, p.Longitude) <= 50)
                    .Select(Transition));
            }
            return Results.Ok(new
            {
                CurrentProvider = Transition(current), DeptAllocatedProvider = Transition(current), LatestJskNominatedProvider = Transition(data.Find(js.Nominated)),
                TransitionChoiceCode = "Y", StartDate = DateTime.Today.AddDays(-7), EndDate = DateTime.Today.AddDays(30), RemoveDate = DateTime.Today.AddDays(30),
                IsTransitionPDFExists = false,
            });
        }));

        api.MapPost("/ProviderChoice", async (HttpRequest r, State s) =>
        {
            var body = await JsonSerializer.DeserializeAsync<ChoiceRequest>(r.Body, Json);
            return WithJobseeker(s, r, data, js =>
            {
                var site = data.Sites.FirstOrDefault(p => p.SiteCode == body?.GainingSiteCode && p.ContractId == body?.GainingContractID);
                if (site == null) return Results.BadRequest("Unknown provider site");
                js.Nominated = site.Key;
                return Results.Ok(true);
            });
        });
    }

    sealed record ContactRequest(string SiteCode, string[] ReasonCodes);
    sealed record ContractRequest(string ContractId, string SiteCode, string ContractTypeCode, string SiteSpecialty);
    sealed record ChoiceRequest(string GainingContractID, string GainingSiteCode);

    /// <summary>Runs the answer for the signed-in caller's jobseeker record, one request at a time (401 when not signed in).</summary>
    static IResult WithJobseeker(State s, HttpRequest r, ProvidersData data, Func<ProviderJobseeker, IResult> answer)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        lock (data)
            return data.Jobseekers.TryGetValue(user.UniqueName, out var js) ? answer(js) : Results.NotFound();
    }

    static Placement DesPlacement(ProviderJobseeker js, ProvidersData data) =>
        js.Placements.FirstOrDefault(p => data.Find(p.Site)?.ContractType == Des);

    static object Transition(ProviderSite p) => p == null ? null : new
    {
        OrgName = p.ProviderName, p.SiteCode, SiteDescription = p.SiteName, AddressLine1 = p.Address,
        Suburb = p.Location, PostCode = p.Postcode, p.State, p.ContractId, p.Latitude, p.Longitude, p.ContractType,
    };

    static double Number(string text) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

    /// <summary>Great-circle distance between two points.</summary>
    static double Kilometres(double lat1, double lng1, double lat2, double lng2)
    {
        double Rad(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(a));
    }
}
