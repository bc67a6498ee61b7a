using System.Globalization;
using System.Net;
using System.Text;
using Bunit;
using Evvitor.Abstractions.Models.Element;
using Evvitor.Abstractions.Skills.ElementSearch;
using Evvitor.Service.Profile.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evvitor.Tests.Profile;

/// <summary>
/// The profile service in memory: a PUT body is kept under its path, and a GET of that path answers
/// it (404 while nothing is kept there).
/// </summary>
public sealed class ProfileServiceStub(Dictionary<string, string> stored) : DelegatingHandler
{
    /// <summary>
    /// A bunit context whose profile client is registered as the Navigator does it, over this stub,
    /// with an element search over <paramref name="elements"/>.
    /// </summary>
    public static BunitContext Context(Dictionary<string, string> stored, params IElement[] elements)
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddLocalization();
        context.Services.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>));
        context.Services.AddSingleton<IAsyncElementSearch>(new ElementSearchStub(elements));
        context.Services.AddSingleton(stored).AddTransient<ProfileServiceStub>()
            .AddTransientProfileClient<ProfileServiceStub>("http://host/api/profile");
        return context;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var path = request.RequestUri!.AbsolutePath;
        if (request.Method == HttpMethod.Put)
        {
            stored[path] = await request.Content!.ReadAsStringAsync(cancellationToken);
            return new HttpResponseMessage(HttpStatusCode.NoContent);
        }
        return stored.TryGetValue(path, out var body)
            ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") }
            : new HttpResponseMessage(HttpStatusCode.NotFound);
    }
}

/// <summary>
/// An element as the element search finds it.
/// </summary>
public sealed record TestElement(Guid ContainerId, string Name, string Type) : IElement
{
    public string Description => Name + " description";

    public string TypeName => Type + " name";

    public Guid VersionId { get; } = Guid.NewGuid();
}

/// <summary>
/// Finds the given elements by type ("*" for any name) or by container id.
/// </summary>
public sealed class ElementSearchStub(IElement[] elements) : IAsyncElementSearch
{
    public ValueTask<IEnumerable<IElement>> SearchAsync(string companyId, Guid storageId, CultureInfo culture, string searchTerm, params string[] types)
        => new(elements.Where(e => types.Contains(e.Type) && (searchTerm == "*" || e.Name.Contains(searchTerm))).ToList());

    public ValueTask<IEnumerable<IElement>> SearchByIdentifiersAsync(string companyId, Guid storageId, CultureInfo culture, IEnumerable<Guid> elementContainerIds)
        => new(elements.Where(e => elementContainerIds.Contains(e.ContainerId)).ToList());

    public ValueTask<IEnumerable<T>> SearchByIdentifiersAsync<T>(string companyId, Guid storageId, CultureInfo culture, IEnumerable<Guid> elementContainerIds) where T : IElement
        => new(elements.OfType<T>().Where(e => elementContainerIds.Contains(e.ContainerId)).ToList());
}
