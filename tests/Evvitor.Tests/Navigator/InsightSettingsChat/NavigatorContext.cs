using System.Net;
using System.Text;
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Service.OpenAI.Client;
using Evvitor.Service.Profile.Client;
using Evvitor.Tests.Profile;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Refit;

namespace Evvitor.Tests.Navigator.InsightSettingsChat;

/// <summary>
/// A bunit context with the Navigator's services as its Program registers them: the Fluxor store over the
/// Navigator's global and home page features, starting from a signed-in <paramref name="role"/> of company "demo" and one storage;
/// the navigation, date and feature services; the Refit Navigator client and the chat client over
/// <see cref="Answers"/>; the profile client over <see cref="ProfileServiceStub"/>.
/// </summary>
public sealed class NavigatorContext : BunitContext
{
    public const string StorageId = "3f9c2b71-5d0e-4a8b-9c64-1e7f2a9d4b30";

    public NavigatorContext(UserRole role = UserRole.Admin)
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddLocalization();
        Services.AddBlazoredLocalStorage();
        // The global and home page features with their reducers; their effects would call services these jobs don't need.
        Services.AddFluxor(o => o.ScanTypes(typeof(GlobalState), typeof(GlobalReducers), typeof(HomePageState), typeof(HomePageReducers)));
        Services.AddScoped<IDateService, DateService>().AddScoped<IFeatureService, FeatureService>()
            .AddScoped<INavigationService, NavigationService>();
        var handler = new AnsweringHandler(this);
        Services.AddRefitClient<INavigatorApi>(new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() })))
            .ConfigureHttpClient(c => c.BaseAddress = new("http://localhost/"));
        Services.AddOpenAIChatClientV2("http://localhost/api/openai");
        // Every HttpClient the factory builds ends in the fake server (the profile stub answers before it).
        Services.ConfigureAll<Microsoft.Extensions.Http.HttpClientFactoryOptions>(o => o.HttpMessageHandlerBuilderActions.Add(b => b.PrimaryHandler = handler));
        Services.AddSingleton(Profile).AddTransient<ProfileServiceStub>()
            .AddTransientProfileClient<ProfileServiceStub>("http://localhost/api/profile");

        var store = Services.GetRequiredService<IStore>();
        store.InitializeAsync().GetAwaiter().GetResult();
        var storage = new StorageDto { Id = StorageId, Name = "Demo process portal" };
        var user = new UserDto { Id = "u1", Role = role, IsAuthenticated = true, CurrentStorage = storage, Storages = [storage] };
        store.Features["GlobalState"].RestoreState(new GlobalState { CurrentCompany = new("demo", "Demo"), TenantId = StorageId, UserInfo = user });
    }

    /// <summary>What the fake server answers, by path and query; unknown paths are 404.</summary>
    public Dictionary<string, (string ContentType, string Body)> Answers { get; } = new();

    /// <summary>What the profile service stub keeps, by path.</summary>
    public Dictionary<string, string> Profile { get; } = new();

    /// <summary>Every request sent to <see cref="Answers"/>, with its body.</summary>
    public List<(HttpRequestMessage Request, string Body)> Sent { get; } = new();

    public GlobalState Global => Services.GetRequiredService<IState<GlobalState>>().Value;

    private sealed class AnsweringHandler(NavigatorContext context) : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            context.Sent.Add((request, request.Content is null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            if (!context.Answers.TryGetValue(request.RequestUri!.PathAndQuery, out var answer))
            {
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            }

            // A stream of lines arrives a line at a time, as a server streams it.
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = answer.ContentType == "application/x-ndjson"
                    ? new StreamContent(new LineByLineStream(answer.Body.Split('\n')))
                    : new StringContent(answer.Body, Encoding.UTF8, answer.ContentType),
            };
        }
    }

    private sealed class LineByLineStream(string[] lines) : Stream
    {
        private int _next;

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            if (_next == lines.Length)
            {
                return 0;
            }

            await Task.Delay(20, cancellationToken);
            var bytes = Encoding.UTF8.GetBytes(lines[_next++] + "\n");
            bytes.CopyTo(buffer);
            return bytes.Length;
        }

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            => ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

        public override int Read(byte[] buffer, int offset, int count) => ReadAsync(buffer, offset, count).GetAwaiter().GetResult();
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
