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
/// Startup wiring only; it is left out of coverage figures.
/// </summary>
[ExcludeFromCodeCoverage]
public static class Program
{
   public static async Task Main(string[] args)
   {
      SyncfusionLicenseProvider.RegisterLicense("<SYNCFUSION_LICENSE_KEY>");
      WebAssemblyHostBuilder builder = WebAssemblyHostBuilder.CreateDefault(args);

      ConfigureLogging(builder);

      // Mounts the root component on the element with id "app" in the host page.
      builder.RootComponents.Add<App>("#app");
      // HeadOutlet is appended to the end of the head element so pages can set title and meta
      // tags.
      builder.RootComponents.Add<HeadOutlet>("head::after");

      builder.Services.AddOptions();

      builder.Services.AddAuthorizationCore();

      builder.Services.AddBlazorApplicationInsights();
      builder.Services.TryAddScoped<AuthenticationStateProvider, BackendAuthenticationStateProvider>();
      // Registered a second time as the concrete type, resolved through the abstraction, so both
      // names give the same instance within a scope rather than two separate providers.
      builder.Services.TryAddScoped(sp => (BackendAuthenticationStateProvider)sp.GetRequiredService<AuthenticationStateProvider>());
      builder.Services.AddTransient<AuthorizedHandler>();
      builder.Services.AddTransient<HeaderVerifiedHandler>();
      builder.Services.AddTransient<AuthorizedSearchClientHandler>();
      builder.Services.AddIntersectionObserver();
      builder.Services.ConfigureToolTipComponents();
      builder.Services.AddSingleton<ICustomScopeHolder, CustomScopeHolder>();

      builder.Services.AddHttpClient<AuthorizedHttpClient>(client =>
      {
         client.BaseAddress = new(builder.HostEnvironment.BaseAddress);
         // The header value is read once, when each client is created, so a culture change only
         // reaches clients created after it.
         client.DefaultRequestHeaders.Add("Navigator-Localization", $"{CultureInfo.CurrentCulture.LCID}");
      }).AddHttpMessageHandler<AuthorizedHandler>();
      builder.Services.AddHttpClient<OrchestrationGraphicHttpClientFactory>(client =>
      {
         client.BaseAddress = new(builder.HostEnvironment.BaseAddress);
      });

      // One settings instance is shared by every Refit client, so all of them read and write
      // camelCase property names. A deserialisation error is logged as a warning instead of
      // failing the whole call.
      RefitSettings refitSettings = new(new NewtonsoftJsonContentSerializer(new()
      {
         Error = (s, e) => Log.Warning(e.ErrorContext.Error.Message),
         ContractResolver = new CamelCasePropertyNamesContractResolver()
      }));

      builder.Services.AddRefitClient<IAuthServiceApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(builder.HostEnvironment.BaseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      // Search, live data and subscriptions go through HeaderVerifiedHandler, while the other APIs
      // use AuthorizedHandler; keep each client's handler when adding or moving one.
      builder.Services.AddRefitClient<ISearchApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(builder.HostEnvironment.BaseAddress); })
         .AddHttpMessageHandler<HeaderVerifiedHandler>();

      builder.Services.AddRefitClient<INavigatorApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(builder.HostEnvironment.BaseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      builder.Services.AddRefitClient<IServiceBusApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(builder.HostEnvironment.BaseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      builder.Services.AddRefitClient<IWidgetsApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(builder.HostEnvironment.BaseAddress); })
         .AddHttpMessageHandler<AuthorizedHandler>();

      builder.Services.AddRefitClient<ILiveDataApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(builder.HostEnvironment.BaseAddress); })
         .AddHttpMessageHandler<HeaderVerifiedHandler>();

      builder.Services.AddRefitClient<ISubscriptionApi>(refitSettings)
         .ConfigureHttpClient(client => { client.BaseAddress = new(builder.HostEnvironment.BaseAddress); })
         .AddHttpMessageHandler<HeaderVerifiedHandler>();
      // Scans only this assembly, so features, reducers and effects in other assemblies are not
      // registered here.
      builder.Services.AddFluxor(options => options.ScanAssemblies(typeof(Program).Assembly).UseReduxDevTools());
      builder.Services.AddViewConfigurationFallback();

      builder.Services.AddScoped<IElementDictionarySearch, ElementDictionarySearch>();
      builder.Services.AddScoped<IDateService, DateService>();
      builder.Services.AddScoped<IFeatureService, FeatureService>();
      builder.Services.AddScoped<IFavoriteService, FavoriteService>();
      builder.Services.AddScoped<ILiveDataService, LiveDataService>();
      builder.Services.AddScoped<IGraphicService, GraphicService>();
      builder.Services.AddScoped<IJourneyService, JourneyService>();
      builder.Services.AddScoped<ISubscriptionService, SubscriptionService>();
      builder.Services.AddScoped<IWidgetService, WidgetService>();
      builder.Services.AddScoped<ICultureService, CultureService>();
      builder.Services.AddScoped<IJournalService, JournalService>();
      builder.Services.AddScoped<IDetailsService, DetailsService>();
      builder.Services.AddScoped<IJSService, JSService>();
      builder.Services.AddScoped<ILocalStorageServiceForSpecificRange, LocalStorageServiceForSpecificRange>();
      builder.Services.AddScoped<IDetailDataProviderFactory, DetailDataProviderFactory>();
      builder.Services.AddScoped<ISearchService, SearchService>();

      // A second, named fallback next to the unnamed one registered above.
      builder.Services.AddViewConfigurationFallback("ViewManagerFallback");
      builder.Services.ConfigureProcessJourneyComponents();

      builder.Services.AddLocalization();
      builder.Services.AddScoped<INavigationService, NavigationService>();

      builder.Services.AddSyncfusionBlazor();

      builder.Services.AddBlazoredLocalStorage();
      builder.Services.AddScoped<Evvitor.Base.Components.ToolTip.Services.IJSService, Evvitor.Base.Components.ToolTip.Services.JSService>();
      builder.Services.AddScoped<Evvitor.Base.Components.ToolTip.Services.IPopperService, Evvitor.Base.Components.ToolTip.Services.PopperService>();

      builder.Services.AddScoped<IStringLocalizer, StringLocalizerService>();

      // TrimEnd stops a trailing slash on the base address from producing a double slash before
      // the path.
      builder.Services.AddTransientSearchClient<HeaderVerifiedHandler>(builder.HostEnvironment.BaseAddress.TrimEnd('/') + "/api/search");
      builder.Services.AddOpenAIChatClientV2(builder.HostEnvironment.BaseAddress.TrimEnd('/') + "/api/openai");
      builder.Services.ConfigurePowerBIComponents();
      builder.Services.AddTransientProfileClient<HeaderVerifiedHandler>(builder.HostEnvironment.BaseAddress.TrimEnd('/') + "/api/profile");
      builder.Services.AddSingleton<ITenantAccessor, TenantAccessor>();

      WebAssemblyHost host = builder.Build();

      // Must run after Build and before RunAsync, so the custom scope exists before any component
      // or service asks for it.
      host.Services.GetRequiredService<ICustomScopeHolder>().CreateScope();
      // Runs before RunAsync so the default culture is set before the first render and before
      // localised resources are read.
      host.Services.GetRequiredService<ICultureService>().InitializeDefaultCulture();

      await host.RunAsync();
   }

   private static void ConfigureLogging(WebAssemblyHostBuilder builder)
   {
      builder.Services.AddLogging(loggingBuilder =>
      {
         // Only Error and above reach the browser console, so the Information line below never
         // appears under this minimum level.
         Log.Logger = new LoggerConfiguration()
            .WriteTo.BrowserConsole(outputTemplate: "%cserilog{_}color:white;background:#8c7574;border-radius:3px;padding:1px 2px;font-weight:600;{Message}{NewLine}{Exception}")
            .MinimumLevel.Error()
            .CreateLogger();

         Log.Information("Logger created");

         // Wires the static logger into ILogger for services resolved from the container; the
         // builder.Logging call below does the same for the host's own logging.
         loggingBuilder.AddSerilog(Log.Logger);
      });

      builder.Logging.AddSerilog();
   }
}
