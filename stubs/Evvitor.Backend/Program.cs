// Part of the backend stand-in (stubs/Evvitor.Backend): hosts the built Navigator and maps the routes its clients call.
using Evvitor.Backend.Search;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(_ => SearchIndex.Load(Path.Combine(AppContext.BaseDirectory, "Seed")));

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapSearchRoutes();
app.MapFallbackToFile("index.html");
app.Run();
