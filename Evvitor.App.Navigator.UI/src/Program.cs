/*
 * Boots the Blazor WebAssembly client. It registers the UI control license, sets up Serilog
 * browser-console logging and mounts the root components, then registers services and HTTP
 * clients. It then builds the host and prepares a scope and the default culture before running.
 * ConfigureServices points the clients it registers at the page's base address, or at an API path
 * under it. It attaches AuthorizedHandler or HeaderVerifiedHandler per API. The concrete
 * authentication provider registration depends on the abstract one being registered first.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BlazorApplicationInsights;
using Blazored.LocalStorage;

using Ljbc1994.Blazor.IntersectionObserver;
using Markdig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Refit;
using Serilog;
using Serilog.Extensions.Logging;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.App.Navigator.UI.Authentication;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Base.Components.ViewConfiguration;
using Evvitor.Base.Components.ViewConfiguration.Extensions;
using Evvitor.Service.OpenAI.Client;
using Evvitor.Service.Profile.Client;
using Evvitor.Service.Search.Client;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Popups;
using Syncfusion.Licensing;
using JsonSerializerSettings = Newtonsoft.Json.JsonSerializerSettings;
using Evvitor.Service.Profile.UI.Components;
using Fluxor;

namespace Evvitor.App.Navigator.UI;

/// <summary>
/// Startup wiring only, kept out of coverage metrics.
/// </summary>
[ExcludeFromCodeCoverage]
public static class Program
{
   public static async Task Main(string[] args)
   {
      // Runs first so the license is in place before any Syncfusion component is created.
      SyncfusionLicenseProvider.RegisterLicense("<SYNCFUSION_LICENSE_KEY>");
      WebAssemblyHostBuilder builder = WebAssemblyHostBuilder.CreateDefault(args);

      // Logging is set up before other registrations so the static Serilog logger exists when
      // later startup code writes to it.
      ConfigureLogging(builder);

      // App mounts into the element with id app; HeadOutlet renders page head content after the
      // existing head children.
      builder.RootComponents.Add<App>("#app");
      builder.RootComponents.Add<HeadOutlet>("head::after");

      ConfigureServices(builder.Services, builder.HostEnvironment.BaseAddress);

      WebAssemblyHost host = builder.Build();

      // Resolved after Build and before RunAsync, so the scope and the default culture exist
      // before the first component renders.
      host.Services.GetRequiredService<ICustomScopeHolder>().CreateScope();
      host.Services.GetRequiredService<ICultureService>().InitializeDefaultCulture();

      await host.RunAsync();
   }

   /// <summary>
   /// Registers the app's services, clients and store; every HTTP client calls the host page's base address.
   /// </summary>
   public static void ConfigureServices(IServiceCollection services, string baseAddress)
   {
      services.AddOptions();

      services.AddAuthorizationCore();

      services.AddBlazorApplicationInsights();
      // TryAdd keeps any provider registered earlier. The cast below hands out that same scoped
      // instance under its concrete type, so the framework and code needing
      // BackendAuthenticationStateProvider members share one authentication state.
      services.TryAddScoped<AuthenticationStateProvider, BackendAuthenticationStateProvider>();
      services.TryAddScoped(sp => (BackendAuthenticationStateProvider)sp.GetRequiredService<AuthenticationStateProvider>());
      // Delegating handlers are transient because the HTTP client factory builds a fresh handler
      // chain for each pipeline, and a handler instance cannot sit in two chains.
      services.AddTransient<AuthorizedHandler>();
      services.AddTransient<HeaderVerifiedHandler>();
      services.AddTransient<AuthorizedSearchClientHandler>();
      services.AddIntersectionObserver();
      services.ConfigureToolTipComponents();
      // Singleton so the scope created in Main lasts for the whole app.
      services.AddSingleton<ICustomScopeHolder, CustomScopeHolder>();

      // The configure action runs each time the factory creates this typed client. The
      // localization header therefore carries the LCID of the culture current at that moment, for
      // example 1033 for en-US.
      services.AddHttpClient<AuthorizedHttpClient>(client =>
      {
         client.BaseAddress = new(baseAddress);
         client.DefaultRequestHeaders.Add("Navigator-Localization", $"{CultureInfo.CurrentCulture.LCID}");
      }).AddHttpMessageHandler<AuthorizedHandler>();
      // Unlike AuthorizedHttpClient, this client gets no message handler.
      services.AddHttpClient<OrchestrationGraphicHttpClientFactory>(client =>
      {
         client.BaseAddress = new(baseAddress);
      });

      // One settings object is shared by all Refit clients below. Property names are camel-cased,
      // and each serializer error message is written as a Serilog warning.
      RefitSettings refitSettings = new(new NewtonsoftJsonContentSerializer(new()
      {
         Error = (s, e) => Log.Warning(e.ErrorContext.Error.Message),
         ContractResolver = new CamelCasePropertyNamesContractResolver()
      }));

      // The auth, navigator, service bus and widgets APIs go through AuthorizedHandler; the
      // search, live data and subscription APIs use HeaderVerifiedHandler.
      services.AddRefitClient<IAuthServiceApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(baseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      services.AddRefitClient<ISearchApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(baseAddress); })
         .AddHttpMessageHandler<HeaderVerifiedHandler>();

      services.AddRefitClient<INavigatorApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(baseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      services.AddRefitClient<IServiceBusApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(baseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      services.AddRefitClient<IWidgetsApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(baseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      services.AddRefitClient<ILiveDataApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(baseAddress); })
         .AddHttpMessageHandler<HeaderVerifiedHandler>();

      services.AddRefitClient<ISubscriptionApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(baseAddress); })
         .AddHttpMessageHandler<HeaderVerifiedHandler>();
      // Scans this assembly for Fluxor features, reducers and effects, such as the journal store,
      // and connects the store to Redux DevTools.
      services.AddFluxor(options => options.ScanAssemblies(typeof(Program).Assembly).UseReduxDevTools());
      services.AddViewConfigurationFallback();

      services.AddScoped<IElementDictionarySearch, ElementDictionarySearch>();
      services.AddScoped<IDateService, DateService>();
      services.AddScoped<IFeatureService, FeatureService>();
      services.AddScoped<IFavoriteService, FavoriteService>();
      services.AddScoped<ILiveDataService, LiveDataService>();
      services.AddScoped<IGraphicService, GraphicService>();
      services.AddScoped<IJourneyService, JourneyService>();
      services.AddScoped<ISubscriptionService, SubscriptionService>();
      services.AddScoped<IWidgetService, WidgetService>();
      services.AddScoped<ICultureService, CultureService>();
      services.AddScoped<IJournalService, JournalService>();
      services.AddScoped<IDetailsService, DetailsService>();
      services.AddScoped<IJSService, JSService>();
      services.AddScoped<ILocalStorageServiceForSpecificRange, LocalStorageServiceForSpecificRange>();
      services.AddScoped<IDetailDataProviderFactory, DetailDataProviderFactory>();
      services.AddScoped<ISearchService, SearchService>();

      services.AddViewConfigurationFallback("ViewManagerFallback");
      services.ConfigureProcessJourneyComponents();

      services.AddLocalization();
      services.AddScoped<INavigationService, NavigationService>();

      services.AddSyncfusionBlazor();

      services.AddBlazoredLocalStorage();
      // Fully qualified because the app registers its own IJSService above; both interfaces exist
      // side by side as separate registrations.
      services.AddScoped<Evvitor.Base.Components.ToolTip.Services.IJSService, Evvitor.Base.Components.ToolTip.Services.JSService>();
      services.AddScoped<Evvitor.Base.Components.ToolTip.Services.IPopperService, Evvitor.Base.Components.ToolTip.Services.PopperService>();

      // Maps the non-generic IStringLocalizer to the app's own service, next to the generic
      // localizers added by AddLocalization.
      services.AddScoped<IStringLocalizer, StringLocalizerService>();

      // TrimEnd prevents a double slash, so a base of "/app/" gives "/app/api/search" and not
      // "/app//api/search"; the same applies to the openai and profile paths below.
      services.AddTransientSearchClient<HeaderVerifiedHandler>(baseAddress.TrimEnd('/') + "/api/search");
      services.AddOpenAIChatClientV2(baseAddress.TrimEnd('/') + "/api/openai");
      services.ConfigurePowerBIComponents();
      services.AddTransientProfileClient<HeaderVerifiedHandler>(baseAddress.TrimEnd('/') + "/api/profile");
      services.AddSingleton<ITenantAccessor, TenantAccessor>();
   }

   /// <summary>
   /// AddLogging invokes its callback at once, so Log.Logger is assigned before the parameterless
   /// AddSerilog below reads it.
   /// </summary>
   private static void ConfigureLogging(WebAssemblyHostBuilder builder)
   {
      builder.Services.AddLogging(loggingBuilder =>
      {
         // Only Error and above reach the browser console; the "%c" marker makes the console apply
         // the CSS that follows to the printed text.
         Log.Logger = new LoggerConfiguration()
            .WriteTo.BrowserConsole(outputTemplate: "%cserilog{_}color:white;background:#8c7574;border-radius:3px;padding:1px 2px;font-weight:600;{Message}{NewLine}{Exception}")
            .MinimumLevel.Error()
            .CreateLogger();

         Log.Information("Logger created");

         loggingBuilder.AddSerilog(Log.Logger);
      });

      // With no logger argument this provider uses the static Log.Logger set in the callback
      // above.
      builder.Logging.AddSerilog();
   }
}
