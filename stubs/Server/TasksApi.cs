// Stand-in for the app's back end: the signed-in user's tasks to do (categorised by date, job
// referral answers), attendance (by agreement or per session with its code), appointments (list,
// notices and their letters as PDF files, personal appointments added, edited and deleted,
// provider timeslots booked and rescheduled). State in memory, seeded from Data/tasks.json.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using static Employment.Mobile.Server.State;

namespace Employment.Mobile.Server;

public static class TasksApi
{
    sealed class Seed
    {
        public Dictionary<string, UserTasks> Users { get; set; } = new();
        public SlotPlan Timeslots { get; set; } = new();
    }

    sealed class UserTasks
    {
        public List<ToDo> ToDos { get; set; } = new();
        public List<Appointment> Appointments { get; set; } = new();
    }

    sealed class ToDo
    {
        public string Id { get; set; }
        public string ToDoType { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Day { get; set; }
        public string At { get; set; }
        public bool IsConfirmable { get; set; }
        public bool IsConfirmed { get; set; }
        public JsonObject AppAction { get; set; }
        public Dictionary<string, string> Details { get; set; } = new();
        public string Conditions { get; set; }
        public List<Session> Sessions { get; set; } = new();
    }

    sealed class Session
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string At { get; set; }
        public int Minutes { get; set; }
        public string Code { get; set; }
        public bool Confirmed { get; set; }
    }

    sealed class Appointment
    {
        public long Id { get; set; }
        public string Category { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Reason { get; set; }
        public int Day { get; set; }
        public string At { get; set; }
        public DateTime Start { get; set; }
        public int Duration { get; set; }
        public string Format { get; set; }
        public string Location { get; set; }
        public string Employer { get; set; }
        public string AppointmentDetail { get; set; }
        public float? Latitude { get; set; }
        public float? Longtitude { get; set; }
        public string Contact { get; set; }
        public string ContactPhone { get; set; }
        public string Result { get; set; }
        public int? NotifiedDay { get; set; }
        public List<Letter> Letters { get; set; } = new();
    }

    sealed record Letter(string Type, bool Primary, long PrintRequestId);

    sealed class SlotPlan
    {
        public int Days { get; set; }
        public int[] Hours { get; set; } = [];
        public int Minutes { get; set; }
        public string Format { get; set; }
        public string Location { get; set; }
        public string Contact { get; set; }
        public string ContactPhone { get; set; }
    }

    // What the app posts (its models' names).
    sealed record ToDoRef(string Id, Dictionary<string, string> Details);
    sealed record SessionRef(long ActivityAttendanceId, string ReferenceCode);
    sealed record PersonalAppointment(long? Id, string Type, string Reason, DateTime StartDateTime, int Duration, string Employer, string Location, string AppointmentDetail);
    sealed record Booking(long AppointmentId, int TimeslotId, string ReasonCode, string Reason, string AppointmentType);

    static Seed _data;
    static long _nextId = 9000;

    const string DateFormat = "dMMMyyyy H:mm:ss";

    public static void Map(RouteGroupBuilder api)
    {
        _data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(DataDir(api), "tasks.json")), Json);
        foreach (var user in _data.Users.Values)
            foreach (var a in user.Appointments)
                a.Start = At(a.Day, a.At);

        api.MapGet("/categorizedtodosv2", (HttpRequest r, State s) => For(r, s, (user, tasks) =>
        {
            var all = tasks.ToDos.Select(t => (ToDo: t, Date: At(t.Day, t.At))).ToList();
            object Group(string name) => all.Where(x => When(x.ToDo, x.Date) == name).OrderBy(x => x.Date).Select(x => ToJson(x.ToDo, x.Date, name)).ToList();
            return Results.Ok(new
            {
                Outstanding = Group("Outstanding"), Today = Group("Today"), Upcoming = Group("Upcoming"), Historical = Group("Historical"),
                HasEvents = all.Count > 0,
            });
        }));

        api.MapPost("/getattendanceconfirmationdetailsv2", async (HttpRequest r, State s) => await ForToDo(r, s, (user, tasks, todo) =>
            Results.Ok(new
            {
                todo.Conditions,
                Sessions = todo.Sessions.Count == 0 ? null : todo.Sessions.Select(x =>
                {
                    var start = At(todo.Day, x.At);
                    return new
                    {
                        ActivityAttendanceId = x.Id, x.Name, StartDateTime = start, Duration = TimeSpan.FromMinutes(x.Minutes),
                        StartTime = start.TimeOfDay, EndTime = start.AddMinutes(x.Minutes).TimeOfDay, ReferenceCode = x.Confirmed ? "Confirmed" : "", x.Confirmed,
                    };
                }),
            })));

        api.MapPost("/confirmattendancev2", async (HttpRequest r, State s) => await ForToDo(r, s, (user, tasks, todo) =>
        {
            if (!todo.IsConfirmable || todo.Sessions.Count > 0)
                return Results.Ok(Failed("This appointment can't be confirmed here. Contact your provider."));
            if (todo.IsConfirmed)
                return Results.Ok(Failed("Your attendance at this appointment is already recorded."));
            if (At(todo.Day, todo.At).Date > DateTime.Today)
                return Results.Ok(Failed("You can record your attendance on the day of the appointment."));
            Attended(todo);
            return Results.Ok(new { Result = 1, Message = "Attendance recorded" });
        }));

        api.MapPost("/confirmsessionattendancev2", async (HttpRequest r, State s) =>
        {
            var user = s.Caller(r);
            if (user == null) return Results.Unauthorized();
            var body = await JsonSerializer.DeserializeAsync<SessionRef>(r.Body, Json);
            lock (s.Gate)
            {
                var todo = Tasks(user).ToDos.FirstOrDefault(t => t.Sessions.Any(x => x.Id == body?.ActivityAttendanceId));
                var session = todo?.Sessions.First(x => x.Id == body.ActivityAttendanceId);
                if (session == null)
                    return Results.Ok(Failed("We couldn't find this session. Contact your provider to confirm it."));
                if (session.Confirmed)
                    return Results.Ok(Failed($"Your attendance at the {session.Name.ToLowerInvariant()} is already recorded."));
                if (!string.Equals(session.Code, body.ReferenceCode?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return Results.Ok(Failed("That code doesn't match this session. Check the code your facilitator gave you and try again."));
                session.Confirmed = true;
                if (todo.Sessions.All(x => x.Confirmed))
                    Attended(todo);
                return Results.Ok(new { Result = 1, Message = "Session confirmed" });
            }
        });

        api.MapPost("/savejobreferralsv2", async (HttpRequest r, State s) => await ForToDo(r, s, (user, tasks, todo, sent) =>
        {
            if (!todo.Details.ContainsKey("JOBREFERRALS"))
                return Results.Ok(Failed("This task has no job referrals."));
            var answers = JsonSerializer.Deserialize<List<JsonObject>>(sent.Details?.GetValueOrDefault("JOBREFERRALS") ?? "[]", Json);
            var held = JsonSerializer.Deserialize<List<JsonObject>>(todo.Details["JOBREFERRALS"], Json);
            foreach (var referral in held)
            {
                var answer = answers.FirstOrDefault(a => a["Code"]?.ToString() == referral["Code"]?.ToString());
                if (answer != null) referral["Status"] = answer["Status"]?.GetValue<bool>() == true;
            }
            todo.Details["JOBREFERRALS"] = JsonSerializer.Serialize(held);
            return Results.Ok(new { Result = 1, Message = "Saved" });
        }));

        api.MapGet("/Appointments", (HttpRequest r, State s) => For(r, s, (user, tasks) =>
            Results.Ok(new { List = tasks.Appointments.OrderBy(a => a.Start).Select(ToJson).ToList() })));

        api.MapPost("/Appointments", async (HttpRequest r, State s) => await ForPersonal(r, s, (tasks, body, _) =>
        {
            var appointment = new Appointment { Id = Interlocked.Increment(ref _nextId), Category = "PERS" };
            Fill(appointment, body);
            tasks.Appointments.Add(appointment);
            return Results.Ok(appointment.Id);
        }));

        api.MapPut("/Appointments", async (HttpRequest r, State s) => await ForPersonal(r, s, (tasks, body, held) =>
        {
            if (held == null) return Results.Ok(false);
            Fill(held, body);
            return Results.Ok(true);
        }));

        api.MapDelete("/Appointments", (HttpRequest r, State s) => For(r, s, (user, tasks) =>
            Results.Ok(long.TryParse(Query(r, "id"), out var id) && tasks.Appointments.RemoveAll(a => a.Id == id && a.Category == "PERS") > 0)));

        api.MapGet("/AppointmentNotifications", (HttpRequest r, State s) => For(r, s, (user, tasks) =>
        {
            var appointment = tasks.Appointments.FirstOrDefault(a => $"{a.Id}" == Query(r, "id"));
            var kind = appointment?.Category == "PROV" ? "PRVAPT" : "JSKRQM";
            if (appointment == null || kind != Query(r, "appointmentType"))
                return Results.Ok(Array.Empty<object>());
            return Results.Ok(appointment.Letters.Select(l => new { l.Type, PrimaryIndicator = l.Primary, l.PrintRequestId }));
        }));

        // The letter of a notice: a PDF made from the appointment it tells of.
        api.MapGet("/Notifications", (HttpRequest r, State s) => For(r, s, (user, tasks) =>
        {
            var appointment = tasks.Appointments.FirstOrDefault(a => a.Letters.Any(l => $"{l.PrintRequestId}" == Query(r, "id")));
            if (appointment == null) return Results.NotFound();
            var what = Describe(s, appointment);
            var lines = new List<string>
            {
                $"Dear {user.GivenName},", "",
                $"You have an appointment: {what}.",
                $"When: {appointment.Start.ToString("dddd d MMMM yyyy 'at' h:mm tt", CultureInfo.InvariantCulture)} ({appointment.Duration} minutes)",
                $"Where: {appointment.Location}",
                $"Contact: {appointment.Contact} on {appointment.ContactPhone}", "",
                "If you can't attend, contact your provider before the appointment.",
            };
            return Results.File(Pdf("Appointment letter", lines), "application/pdf", $"AppointmentLetter{Query(r, "id")}.pdf");
        }));

        api.MapGet("/Appointments/Timeslot", (HttpRequest r, State s) => For(r, s, (user, tasks) =>
            Results.Ok(new { AppointmentType = "PROV", Timeslots = FreeSlots(s).Select(x => x.Json) })));

        api.MapPost("/Appointments/Provider", async (HttpRequest r, State s) => await ForBooking(r, s, (tasks, body, slot) =>
        {
            var appointment = new Appointment { Id = Interlocked.Increment(ref _nextId), Category = "PROV", Type = body.ReasonCode, Title = body.ReasonCode };
            Book(appointment, slot);
            tasks.Appointments.Add(appointment);
            return Results.Ok(appointment.Id);
        }));

        api.MapPut("/Appointments/Provider", async (HttpRequest r, State s) => await ForBooking(r, s, (tasks, body, slot) =>
        {
            var appointment = tasks.Appointments.FirstOrDefault(a => a.Id == body.AppointmentId && a.Category == "PROV");
            if (appointment == null) return Results.BadRequest("No such provider appointment.");
            Book(appointment, slot);
            return Results.Ok(appointment.Id);
        }));
    }

    static UserTasks Tasks(User user) =>
        _data.Users.TryGetValue(user.UniqueName, out var tasks) ? tasks : _data.Users[user.UniqueName] = new UserTasks();

    static IResult For(HttpRequest r, State s, Func<User, UserTasks, IResult> answer)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        lock (s.Gate) return answer(user, Tasks(user));
    }

    static Task<IResult> ForToDo(HttpRequest r, State s, Func<User, UserTasks, ToDo, IResult> answer) =>
        ForToDo(r, s, (user, tasks, todo, _) => answer(user, tasks, todo));

    static async Task<IResult> ForToDo(HttpRequest r, State s, Func<User, UserTasks, ToDo, ToDoRef, IResult> answer)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        var body = await JsonSerializer.DeserializeAsync<ToDoRef>(r.Body, Json);
        lock (s.Gate)
        {
            var tasks = Tasks(user);
            var todo = tasks.ToDos.FirstOrDefault(t => t.Id == body?.Id);
            return todo == null ? Results.Ok(Failed("We couldn't find this task. Reopen it from your tasks to do.")) : answer(user, tasks, todo, body);
        }
    }

    static async Task<IResult> ForPersonal(HttpRequest r, State s, Func<UserTasks, PersonalAppointment, Appointment, IResult> answer)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        var body = await JsonSerializer.DeserializeAsync<PersonalAppointment>(r.Body, Json);
        if (string.IsNullOrEmpty(body?.Reason) || body.Duration < 15)
            return Results.BadRequest("A personal appointment needs a reason and at least 15 minutes.");
        lock (s.Gate)
        {
            var tasks = Tasks(user);
            return answer(tasks, body, tasks.Appointments.FirstOrDefault(a => a.Id == body.Id && a.Category == "PERS"));
        }
    }

    static async Task<IResult> ForBooking(HttpRequest r, State s, Func<UserTasks, Booking, (DateTime Start, JsonObject Json), IResult> answer)
    {
        var user = s.Caller(r);
        if (user == null) return Results.Unauthorized();
        var body = await JsonSerializer.DeserializeAsync<Booking>(r.Body, Json);
        lock (s.Gate)
        {
            var slot = FreeSlots(s).FirstOrDefault(x => x.Json["TimeslotId"].GetValue<int>() == body?.TimeslotId);
            return slot.Json == null ? Results.BadRequest("That time is no longer free. Choose another.") : answer(Tasks(user), body, slot);
        }
    }

    static void Fill(Appointment a, PersonalAppointment body)
    {
        a.Type = body.Type;
        a.Reason = a.Title = body.Reason;
        a.Start = body.StartDateTime;
        a.Duration = body.Duration;
        a.Employer = body.Employer;
        a.Location = body.Location;
        a.AppointmentDetail = body.AppointmentDetail;
    }

    /// <summary>The provider's slots over the next weekdays that no one has booked; a slot's id is its start (yyMMddHH).</summary>
    static IEnumerable<(DateTime Start, JsonObject Json)> FreeSlots(State s)
    {
        var plan = _data.Timeslots;
        var booked = _data.Users.Values.SelectMany(u => u.Appointments).Where(a => a.Category == "PROV").Select(a => a.Start).ToHashSet();
        return Enumerable.Range(1, plan.Days * 2).Select(d => DateTime.Today.AddDays(d))
            .Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday).Take(plan.Days)
            .SelectMany(d => plan.Hours.Select(h => d.AddHours(h))).Where(t => !booked.Contains(t))
            .Select(t => (t, new JsonObject
            {
                ["TimeslotId"] = int.Parse(t.ToString("yyMMddHH", CultureInfo.InvariantCulture)), ["StartDateTime"] = t, ["EndDateTime"] = t.AddMinutes(plan.Minutes),
                ["Contact"] = plan.Contact, ["ContactPhone"] = plan.ContactPhone, ["Format"] = plan.Format, ["Location"] = plan.Location,
            }));
    }

    static void Book(Appointment a, (DateTime Start, JsonObject Json) slot)
    {
        var plan = _data.Timeslots;
        a.Start = slot.Start;
        a.Duration = plan.Minutes;
        a.Format = plan.Format;
        a.Location = plan.Location;
        a.Contact = plan.Contact;
        a.ContactPhone = plan.ContactPhone;
    }

    /// <summary>Past tasks stay outstanding until done; past appointments (or tasks with a result) are history.</summary>
    static string When(ToDo t, DateTime d) => d.Date == DateTime.Today ? "Today" : d.Date > DateTime.Today ? "Upcoming"
        : t.ToDoType.StartsWith("Appointments") || t.Details.ContainsKey("RESULTCODE") ? "Historical" : "Outstanding";

    /// <summary>The user's to-dos still to do (outstanding, today's, upcoming), by date: the dashboard's.</summary>
    public static List<object> Pending(State s, User user)
    {
        lock (s.Gate)
            return Tasks(user).ToDos.Select(t => (ToDo: t, Date: At(t.Day, t.At))).Where(x => When(x.ToDo, x.Date) != "Historical")
                .OrderBy(x => x.Date).Select(x => ToJson(x.ToDo, x.Date, When(x.ToDo, x.Date))).ToList();
    }

    static void Attended(ToDo todo)
    {
        todo.IsConfirmed = true;
        todo.Details["RESULTCODE"] = "ATT";
        todo.Details["RESULT"] = "Attended";
    }

    static object Failed(string message) => new { Result = 3, Message = message };

    static DateTime At(int day, string time) => DateTime.Today.AddDays(day).Add(TimeSpan.Parse(time ?? "09:00", CultureInfo.InvariantCulture));

    static object ToJson(ToDo t, DateTime date, string category) => new
    {
        t.Id, DerivedTypeId = long.Parse(t.Id[1..]), t.ToDoType, t.Title, t.Description, t.IsConfirmable, t.IsConfirmed, t.AppAction,
        Category = category switch { "Outstanding" => 2, "Upcoming" => 3, "Today" => 4, _ => 5 },
        ToDoDate = date, t.Details,
    };

    static object ToJson(Appointment a) => new
    {
        a.Id, a.Category, a.Type, a.Title, a.Reason, a.Employer, a.Location, a.Duration, a.AppointmentDetail, a.Format, a.Latitude, a.Longtitude,
        a.Contact, a.ContactPhone, a.Result, IsRecurring = false, IsCompellable = a.Category != "PERS",
        StartDateTime = a.Start.ToString(DateFormat, CultureInfo.InvariantCulture),
        NotificationDate = a.NotifiedDay is int d ? DateTime.Today.AddDays(d).AddHours(9).ToString(DateFormat, CultureInfo.InvariantCulture) : null,
    };

    /// <summary>What an appointment is, in words: its type's or category's ADW description.</summary>
    static string Describe(State s, Appointment a)
    {
        string Code(string table, string code) =>
            s.Seed.Adw.Codes.TryGetValue(table, out var rows) ? rows.FirstOrDefault(x => x[0] == code)?[1] : null;
        return (a.Type != null ? Code("TYS", a.Type) : null) ?? Code("AGT", a.Category) ?? a.Title;
    }

    /// <summary>A one-page PDF: a title, then lines of text.</summary>
    internal static byte[] Pdf(string title, IEnumerable<string> lines)
    {
        var builder = new PdfDocumentBuilder();
        var bold = builder.AddStandard14Font(Standard14Font.HelveticaBold);
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        var page = builder.AddPage(PageSize.A4);
        page.AddText(title, 18, new PdfPoint(50, 780), bold);
        var y = 740.0;
        foreach (var line in lines)
        {
            page.AddText(line, 11, new PdfPoint(50, y), font);
            y -= 18;
        }
        return builder.Build();
    }
}
