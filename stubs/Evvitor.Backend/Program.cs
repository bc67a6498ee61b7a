// Part of the backend stand-in (stubs/Evvitor.Backend): hosts the built Navigator and maps the routes its clients call.
using Evvitor.Backend.Journal;
using Evvitor.Backend.Graphics;
using Evvitor.Backend.Actions;
using Evvitor.Backend.Chat;
using Evvitor.Backend.Navigator;
using Evvitor.Backend.Profile;
using Evvitor.Backend.Search;
using Evvitor.Backend.Subscriptions;
using Evvitor.Backend.Widgets;

var seedFolder = Path.Combine(AppContext.BaseDirectory, "Seed");
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(_ => SearchIndex.Load(seedFolder));
builder.Services.AddSingleton(_ => NavigatorSeed.Load(seedFolder));
builder.Services.AddSingleton<SubscriptionStore>();
builder.Services.AddSingleton(sp => new ProfileStore(
    (string)sp.GetRequiredService<SearchIndex>().Company["Id"]!, sp.GetRequiredService<NavigatorSeed>().StorageNames));
builder.Services.AddSingleton(_ => ActionStore.Load(seedFolder));

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapSearchRoutes();
app.MapNavigatorRoutes(seedFolder);
app.MapProfileRoutes();
app.MapWidgetRoutes();
app.MapJournalRoutes(seedFolder);
app.MapGraphicRoutes();
app.MapActionRoutes();
app.MapSubscriptionRoutes();
app.MapChatRoutes();
// An /api route nobody maps is a plain 404, not the app's index.html.
app.MapFallback("/api/{**rest}", () => Results.NotFound());
app.MapFallbackToFile("index.html");
app.Run();
