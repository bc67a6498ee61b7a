// Part of the backend stand-in (stubs/Evvitor.Backend): hosts the built Navigator and maps the routes its clients call.
using Evvitor.Backend.Chat;
using Evvitor.Backend.Navigator;
using Evvitor.Backend.Profile;
using Evvitor.Backend.Search;
using Evvitor.Backend.Widgets;

var seedFolder = Path.Combine(AppContext.BaseDirectory, "Seed");
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(_ => SearchIndex.Load(seedFolder));
builder.Services.AddSingleton(_ => NavigatorSeed.Load(seedFolder));
builder.Services.AddSingleton(sp => new ProfileStore(
    (string)sp.GetRequiredService<SearchIndex>().Company["Id"]!, sp.GetRequiredService<NavigatorSeed>().StorageNames));

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapSearchRoutes();
app.MapNavigatorRoutes(seedFolder);
app.MapProfileRoutes();
app.MapWidgetRoutes();
app.MapChatRoutes();
// An /api route nobody maps is a plain 404, not the app's index.html.
app.MapFallback("/api/{**rest}", () => Results.NotFound());
app.MapFallbackToFile("index.html");
app.Run();
