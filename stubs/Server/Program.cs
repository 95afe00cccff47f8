// Stand-in for the app's back end and its myGov/ADFS sign-in services: a small working replacement
// on Kestrel, state in memory (State.cs) seeded from Data/seed.json. API routes sit under /api, as
// the manifest's BaseServiceUri (http://localhost:5080/api/) expects; static files under /Content.
// Start: dotnet run --project stubs/Server [--urls http://localhost:NNNN] [--data <folder>] [--user NAME]
// (--user: the seed user, by unique or given name, who signs in when the sign-in asks for no one)
using Employment.Mobile.Server;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]) && string.IsNullOrEmpty(builder.Configuration["http_ports"]))
    builder.WebHost.UseUrls("http://localhost:5080");
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
builder.Services.AddSingleton(State.Load(State.DataDir(builder.Configuration)));
builder.Services.AddSingleton(EffortState.Load(State.DataDir(builder.Configuration)));
builder.Services.AddSingleton(MessagesState.Load(State.DataDir(builder.Configuration)));

var app = builder.Build();
var api = app.MapGroup("/api");
SystemApi.Map(app, api);
ReferenceApi.Map(api);
AccountApi.Map(app, api);
JobseekerApi.Map(app, api);
CareerProfileApi.Map(api);
ProvidersApi.Map(api);
EffortApi.Map(api);
TasksApi.Map(api);
JobsApi.Map(api);
MessagesApi.Map(api);
ProgramsApi.Map(api);
MyDetailsApi.Map(api);
JobPlanApi.Map(api);
app.Run();
