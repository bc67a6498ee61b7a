/*
 * Drives the scope filter panel through a stub profile service whose stored state is a plain
 * dictionary keyed by request path. Tests can seed stored filters there and read back what a save
 * wrote. The first test picks a role through the search box, saves, then renders a fresh panel
 * over the same dictionary to see the role loaded again. The second seeds a stored state and
 * checks that toggling one more state keeps the stored ones.
 */
using Bunit;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.Service.Profile.UI.Components;

namespace Evvitor.Tests.Profile;

/// <summary>
/// The scope filter panel, saving and reading back through its profile client.
/// </summary>
public class ScopeFilterComponentTests
{
    [Fact]
    public void SavesTheChosenRoleAndShowsItAgainWhenRenderedAnew()
    {
        // Both renders share this dictionary, so the second render reads what the first one's save
        // wrote.
        var stored = new Dictionary<string, string>();
        var role = new TestElement(Guid.NewGuid(), "Quality manager", "role");
        using var context = ProfileServiceStub.Context(stored, role, new TestElement(Guid.NewGuid(), "Plant", "location"));
        var storageId = Guid.NewGuid();
        var changes = new List<ScopeFilterValueDto>();
        // A local function gives both renders the same company, storage and callback; changes
        // collects every value the panel reports through OnScopeFilterChanged.
        IRenderedComponent<ScopeFilterComponent> Render() => context.Render<ScopeFilterComponent>(p => p
            .Add(c => c.CompanyId, "c1").Add(c => c.StorageId, storageId).Add(c => c.Lcid, 127).Add(c => c.IsVisible, true)
            .Add(c => c.OnScopeFilterChanged, changes.Add));

        var first = Render();
        var input = first.Find("[data-id='inputSearchElement-Role']");
        Assert.Equal("Search roles ...", input.GetAttribute("placeholder"));
        input.Focus();
        // The matching search result is not present until the input is focused, so the test waits
        // for it instead of finding it at once.
        first.WaitForElement($"[data-id='searchedElement-Role-{role.ContainerId}']").Click();
        first.Find("[data-id='btnSave']").Click();

        // The test expects the panel to render no markup once the save has gone through.
        first.WaitForAssertion(() => Assert.Empty(first.Markup));
        Assert.Equal([role.ContainerId], Assert.Single(changes).Roles);
        // The save is stored under the company and storage path, and the stored text holds the
        // chosen role's id.
        Assert.Contains(role.ContainerId.ToString(), stored[$"/api/profile/companies/c1/storages/{storageId}/scopefilter"]);

        var again = Render();
        // The reloaded filter is not shown at once, so the test waits; the tag shows the role's
        // name, not its id.
        again.WaitForAssertion(() => Assert.Equal("Quality manager", again.Find(".sy-tag span").TextContent));
        Assert.Equal([role.ContainerId], changes[^1].Roles);
        // The save's change and one from loading again, not one per load.
        Assert.Equal(2, changes.Count);
    }

    [Fact]
    public void SavingKeepsTheStoredStateAndAddsTheToggledOne()
    {
        var storageId = Guid.NewGuid();
        var path = $"/api/profile/companies/c1/storages/{storageId}/scopefilter";
        var stored = new Dictionary<string, string>
        {
            [path] = """{"value":{"locations":[],"organizations":[],"roles":[],"states":["Valid"],"tags":[],"showOnlyValidObjects":false}}""",
        };
        using var context = ProfileServiceStub.Context(stored, new TestElement(Guid.NewGuid(), "Quality manager", "role"));
        var cut = context.Render<ScopeFilterComponent>(p => p
            .Add(c => c.CompanyId, "c1").Add(c => c.StorageId, storageId).Add(c => c.Lcid, 127).Add(c => c.IsVisible, true));

        cut.WaitForElement("[data-id='btnReleased']").Click();
        cut.Find("[data-id='btnSave']").Click();

        // The stored "Valid" stays first and the toggled "released" follows it, so saving merges
        // with the loaded state rather than replacing it.
        cut.WaitForAssertion(() => Assert.Contains("\"states\":[\"Valid\",\"released\"]", stored[path]));
    }
}
