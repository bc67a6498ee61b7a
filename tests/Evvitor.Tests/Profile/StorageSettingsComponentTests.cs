/*
 * Renders the storage settings panel over the stub profile service, seeding logo and name entries
 * under the storage's route and reading what a save writes to its settings entry. One test checks
 * the kept values and a trimmed save; the other checks the default logo and name passed as
 * parameters when nothing is stored.
 */
using Bunit;
using Evvitor.Service.Profile.UI.Components;

namespace Evvitor.Tests.Profile;

/// <summary>
/// The storage settings panel over the profile client.
/// </summary>
public class StorageSettingsComponentTests
{
    /// <summary>
    /// One storage id serves the class; each test builds its own context and dictionary, so the
    /// tests share no stored entries.
    /// </summary>
    private static readonly Guid _storageId = Guid.NewGuid();

    private static IRenderedComponent<StorageSettingsComponent> Render(BunitContext context, List<string> saved) =>
        context.Render<StorageSettingsComponent>(p => p
            .Add(c => c.CompanyId, "c1").Add(c => c.StorageId, _storageId)
            .Add(c => c.DefaultLogoUrl, "/default.svg").Add(c => c.DefaultStorageName, "Default")
            .Add(c => c.OnSaved, saved.Add));

    [Fact]
    public void ShowsTheKeptLogoAndNameAndSavesATrimmedNewName()
    {
        var route = $"/api/profile/companies/c1/storages/{_storageId}/";
        var stored = new Dictionary<string, string>
        {
            [route + "logo"] = """{"logoUrl":"/logos/a.png"}""",
            [route + "name"] = """{"storageName":"Plant A"}""",
        };
        using var context = ProfileServiceStub.Context(stored);
        var saved = new List<string>();
        var cut = Render(context, saved);

        // The kept name fills the input's placeholder, not its value; the wait covers the load
        // from the service.
        cut.WaitForAssertion(() => Assert.Equal("Plant A", cut.Find("#storageName").GetAttribute("placeholder")));
        // The kept logo URL gets a query suffix, while the default logo in the other test is used
        // unchanged.
        Assert.StartsWith("/logos/a.png?DummyTicks=", cut.Find("[data-id='imgLogo']").GetAttribute("src"));
        // Save is disabled before any name has been entered.
        Assert.True(cut.Find("[data-id='btnSave']").HasAttribute("disabled"));

        cut.Find("#storageName").Change(" Plant B ");
        cut.Find("[data-id='btnSave']").Click();

        // Both the OnSaved callback and the stored settings get the name without its surrounding
        // spaces.
        cut.WaitForAssertion(() => Assert.Equal(["Plant B"], saved));
        Assert.Contains("Plant B", stored[route + "settings"]);
    }

    [Fact]
    public void FallsBackToTheDefaultsWhenTheServiceKeepsNone()
    {
        using var context = ProfileServiceStub.Context([]);
        var cut = Render(context, []);

        cut.WaitForAssertion(() => Assert.Equal("/default.svg", cut.Find("[data-id='imgLogo']").GetAttribute("src")));
        Assert.Equal("Default", cut.Find("#storageName").GetAttribute("placeholder"));
    }
}
