/*
 * Resolves WidgetService from the fixture and drives it through the Refit widgets client. The
 * viewer-read test holds the fetch behind a gate to show that two early reads make a single
 * request, fire the subscribed callback, fill a cache and write local storage. The theory points
 * Serilog's global logger at a filtered sink so it sees only what one call logs. The save test
 * checks that a single POST goes out.
 */
using System.Net;
using Bunit;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Context;
using Serilog.Core;
using Serilog.Events;

namespace Evvitor.Tests.Navigator.Home;

/// <summary>
/// WidgetService over the real Refit widgets client: a viewer read is queued once per key and reaches the widget
/// through its subscription, a configuration nothing stores is no error, and a save posts the configuration.
/// </summary>
public class WidgetServiceTests : HomeFixture
{
    /// <summary>
    /// A quick links configuration in the camelCase shape the Refit client reads.
    /// </summary>
    private const string Json = """{"isEnabled":true,"elements":[{"icon":"fad fa-book","titles":{"1033":"Handbook"},"urls":{"1033":"https://h.example/"}}]}""";

    [Fact]
    public async Task ViewerRead_IsFetchedOnceThenNotifiedCachedAndKeptInLocalStorage()
    {
        var gate = new TaskCompletionSource();
        Answer = async (_, _) => { await gate.Task; return (HttpStatusCode.OK, Json); };
        var service = Services.GetRequiredService<IWidgetService>();
        var notified = new TaskCompletionSource();
        // The subscription key is the view id followed by the widget type.
        service.SubscribeToChange(() => notified.TrySetResult(), "homeQuickLinksWidgetConfiguration");

        // Both reads miss while the one fetch is under way.
        Assert.Null(await service.GetWidgetConfig<QuickLinksWidgetConfiguration>(Context, "home", "QuickLinksWidgetConfiguration", OperationMode.Viewer));
        // The second read also misses while the first fetch is still held; Sent later shows it
        // started no request of its own.
        Assert.Null(await service.GetWidgetConfig<QuickLinksWidgetConfiguration>(Context, "home", "QuickLinksWidgetConfiguration", OperationMode.Viewer));
        gate.SetResult();
        // Bounded wait, so a missing notification fails the test instead of hanging it.
        await notified.Task.WaitAsync(TimeSpan.FromSeconds(5));

        // Served from the cache: Sent still holds only the one request.
        var config = await service.GetWidgetConfig<QuickLinksWidgetConfiguration>(Context, "home", "QuickLinksWidgetConfiguration", OperationMode.Viewer);
        Assert.Equal("Handbook", config!.Elements.Single().Titles[1033]);
        var request = Assert.Single(Sent).Request;
        // A viewer read asks for the Viewer mode, with company and tenant taken from Context.
        Assert.Equal("/api/widgets/home/QuickLinksWidgetConfiguration/Viewer?companyId=demo&tenantId=t1", request.RequestUri!.PathAndQuery);
        // The local copy is written after the widget is told.
        for (var i = 0; i < 50 && JSInterop.Invocations["localStorage.setItem"].Count == 0; i++)
        {
            // The write can land after the notification, so the test polls for up to about 5
            // seconds.
            await Task.Delay(100);
        }

        // The key is user, "navigator-configuration", tenant, view and widget type, joined by
        // dots.
        Assert.Equal("u1.navigator-configuration.t1.home.QuickLinksWidgetConfiguration", JSInterop.Invocations["localStorage.setItem"][0].Arguments[0]);
    }

    [Theory]
    // Nothing stored (404): the widget gets no configuration and shows its empty state; a failing service is an error.
    [InlineData(HttpStatusCode.NotFound, false)]
    [InlineData(HttpStatusCode.InternalServerError, true)]
    public async Task EditorRead_WithoutConfiguration_IsNullAndOnlyAFailureIsLoggedAsError(HttpStatusCode status, bool logged)
    {
        // An empty body with the given status.
        Answer = (_, _) => Task.FromResult((status, ""));
        var sink = new Sink();
        // Other tests log at the same time: the sink takes only what this call logs.
        Log.Logger = new LoggerConfiguration().Enrich.FromLogContext()
            .Filter.ByIncludingOnly(e => e.Properties.ContainsKey(nameof(WidgetServiceTests))).WriteTo.Sink(sink).CreateLogger();

        SliderWidgetConfiguration config;
        // Events logged inside this using, awaited continuations included, carry the property the
        // filter asks for.
        using (LogContext.PushProperty(nameof(WidgetServiceTests), status))
        {
            config = await Services.GetRequiredService<IWidgetService>()
                .GetWidgetConfig<SliderWidgetConfiguration>(Context, "home", "SliderWidgetConfiguration", OperationMode.Edit);
        }

        // Both a 404 and a 500 give null.
        Assert.Null(config);
        // Serilog renders a string property with quotes, which is why the type name is compared in
        // quotes.
        Assert.Equal(logged, sink.Events.Any(e => e.Level == LogEventLevel.Error && e.Properties["Type"].ToString() == "\"SliderWidgetConfiguration\""));
    }

    [Fact]
    public async Task Save_PostsTheEditedConfigurationInEditMode_AndNothingForNull()
    {
        // An empty 204 answer.
        Answer = (_, _) => Task.FromResult((HttpStatusCode.NoContent, ""));
        var service = Services.GetRequiredService<IWidgetService>();
        var edited = new QuickLinksWidgetConfiguration { Elements = [new QuickLinkElement { Icon = "fad fa-book", Titles = System.Collections.Immutable.ImmutableDictionary<int, string>.Empty.Add(1033, "Desk") }] };

        await service.SaveWidgetConfig(this, Context, "home", "QuickLinksWidgetConfiguration", OperationMode.Edit, edited);
        // A null configuration must send nothing, which is why Sent holds a single request.
        await service.SaveWidgetConfig<QuickLinksWidgetConfiguration>(this, Context, "home", "QuickLinksWidgetConfiguration", OperationMode.Edit, null!);

        var (request, body) = Assert.Single(Sent);
        Assert.Equal(HttpMethod.Post, request.Method);
        // A save in Edit mode posts to a URL whose last segment is Base.
        Assert.Equal(OperationMode.Base, Enum.Parse<OperationMode>(request.RequestUri!.Segments[^1]));
        Assert.Contains("\"titles\":{\"1033\":\"Desk\"}", body);
    }

    private sealed class Sink : ILogEventSink
    {
        public List<LogEvent> Events { get; } = [];

        public void Emit(LogEvent logEvent)
        {
            // Emit can run on whichever thread logs.
            lock (Events)
            {
                Events.Add(logEvent);
            }
        }
    }
}
