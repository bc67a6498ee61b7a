using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.Json;
using Blazored.LocalStorage;
using Bunit;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Service.Search.Models.Search;
using Microsoft.Extensions.DependencyInjection;

namespace Evvitor.Tests.Navigator;

/// <summary>
/// CultureService's choice of culture, over the real local storage and JS services, with bunit's
/// JS interop standing in for the browser.
/// </summary>
public class CultureServiceTests : BunitContext
{
    private static readonly ReadOnlyDictionary<int, string> NoTexts = new(new Dictionary<int, string>());

    private static EvvitorCulture Culture(int lcid, bool isDefault = false, bool? isMandatory = null)
        => new("t", lcid, NoTexts, NoTexts, NoTexts, isDefault, 1031, isMandatory);

    // de-DE is the default; fr-FR is listed before the mandatory fr-CH.
    private static readonly ImmutableArray<EvvitorCulture> Available =
        [Culture(1031, isDefault: true), Culture(1036), Culture(4108, isMandatory: true)];

    [Theory]
    // A culture the user chose before wins over the browser, when it is available.
    [InlineData("fr-FR", true, "de-DE", true, "fr-FR")]
    // A stored culture the user did not choose, or one not available, gives way to the browser or the default.
    [InlineData("fr-FR", false, "de-DE", true, "de-DE")]
    [InlineData("it-IT", true, null, true, "de-DE")]
    // The browser language: exact LCID first, then the same language preferring a mandatory culture.
    [InlineData(null, false, "fr-CH", true, "fr-CH")]
    [InlineData(null, false, "fr-BE", true, "fr-CH")]
    // No match: the default culture, else en-US.
    [InlineData(null, false, "es-ES", true, "de-DE")]
    [InlineData(null, false, "es-ES", false, "en-US")]
    public async Task GetStorageCultureAsync_PrefersStoredChoiceThenBrowserThenDefaultThenEnUs(
        string? stored, bool previouslySelected, string? browser, bool withDefault, string expected)
    {
        var service = CreateService(stored is null ? null : new StoredCulture(stored, previouslySelected), browser);
        var available = withDefault ? Available : Available.Select(c => c with { IsDefaultCulture = false }).ToImmutableArray();

        var culture = await service.GetStorageCultureAsync(available);

        Assert.Equal(expected, culture.Name);
    }

    [Fact]
    public async Task GetStorageCultureAsync_WithoutAvailableCultures_IsEnUsWhateverIsStored()
    {
        var service = CreateService(new StoredCulture("fr-FR", true), "de-DE");

        Assert.Equal("en-US", (await service.GetStorageCultureAsync([])).Name);
        Assert.Equal("en-US", (await service.GetStorageCultureAsync(default)).Name);
    }

    private ICultureService CreateService(StoredCulture? stored, string? browserLanguage)
    {
        Services.AddBlazoredLocalStorage();
        JSInterop.Setup<string>("localStorage.getItem", "BlazorCulture")
            .SetResult(stored is null ? null! : JsonSerializer.Serialize(stored));
        JSInterop.Setup<string>("getBrowserLanguage").SetResult(browserLanguage!);
        // The navigation service is only used when a culture is set, which these tests don't do.
        return new CultureService(Services.GetRequiredService<ISyncLocalStorageService>(), new JSService(JSInterop.JSRuntime), null!);
    }
}
