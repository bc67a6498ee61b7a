/*
 * These tests render the settings page and the footer inside a NavigatorContext and drive them
 * through their markup. They then check what lands in the Fluxor global and home stores and in the
 * profile stub's stored bodies. Saving a storage name must reach both the global state's current
 * storage and the body held at the settings route. The footer must follow a name dispatched
 * straight to the store. The settings page must send a guest to the access-denied route. A
 * dispatched scope filter must show in the home page state and turn into an OData filter over role
 * container ids.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.FooterFeature.Components;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store;
using Evvitor.App.Navigator.UI.Features.SettingsFeature.Components;
using Evvitor.App.Navigator.UI.Extensions;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Fluxor;
using Microsoft.AspNetCore.Components;

namespace Evvitor.Tests.Navigator.InsightSettingsChat;

/// <summary>The settings page over the profile client, and a chosen scope filter as the store hands it on.</summary>
public class SettingsPageComponentTests
{
    [Fact]
    public void SavingAStorageNameStoresItAndMakesItTheCurrentStorageName()
    {
        using var context = new NavigatorContext();
        // The page needs both the company id and the storage id, because the settings route the
        // stub answers is built from them.
        var page = context.Render<SettingsPageComponent>(p => p.Add(c => c.CompanyId, "demo").Add(c => c.TenantId, NavigatorContext.StorageId));

        // The placeholder holds the stored name, so waiting for it means the profile settings have
        // loaded before the field is edited.
        page.WaitForAssertion(() => Assert.Equal("Demo process portal", page.Find("[data-id=input-storagename]").GetAttribute("placeholder")));
        // Change raises the input's change event, which is what the page's binding listens to.
        page.Find("[data-id=input-storagename]").Change("Plant portal");
        page.Find("[data-id=btnSave]").Click();

        // Saving is asynchronous, so the test waits for the confirmation text before it reads the
        // state or the stub.
        page.WaitForAssertion(() => Assert.Contains("Settings saved.", page.Markup));
        // The saved name must also become the current storage name in the global state, not only
        // in the profile request.
        Assert.Equal("Plant portal", context.Global.UserInfo.CurrentStorage.Name);
        // The profile stub keeps the last body written to each route, so the saved name must
        // appear in the settings route's entry.
        Assert.Contains("Plant portal", context.Profile[$"/api/profile/companies/demo/storages/{NavigatorContext.StorageId}/settings"]);
    }

    [Fact]
    public void AStorageNameFromElsewhereShowsInTheFooter()
    {
        using var context = new NavigatorContext();
        var footer = context.Render<FooterComponent>();
        Assert.Contains("Demo process portal", footer.Markup);

        // The action goes straight to the store, with no settings page rendered, as a rename made
        // elsewhere would.
        context.Services.GetRequiredService<IDispatcher>().Dispatch(new SetCurrentStorageNameAction("Plant portal"));

        // The footer re-renders only on the state change, so the test waits instead of reading the
        // markup at once.
        footer.WaitForAssertion(() => Assert.Contains("Plant portal", footer.Markup));
    }

    /// <summary>
    /// Guest is expected to be sent away and Owner to stay; no other roles are tried.
    /// </summary>
    [Theory]
    [InlineData(UserRole.Guest, true)]
    [InlineData(UserRole.Owner, false)]
    public void OnlyAdminsAndOwnersStayOnTheSettingsPage(UserRole role, bool denied)
    {
        using var context = new NavigatorContext(role);
        context.Render<SettingsPageComponent>(p => p.Add(c => c.CompanyId, "demo").Add(c => c.TenantId, NavigatorContext.StorageId));

        // The redirect happens during the first render, so the NavigationManager's URI already
        // shows it when Render returns.
        Assert.Equal(denied, context.Services.GetRequiredService<NavigationManager>().Uri.EndsWith("/error/access-denied"));
    }

    [Fact]
    public void AChosenScopeFilterCountsOnTheHomePageAndNarrowsSearchToItsRole()
    {
        using var context = new NavigatorContext();
        var role = Guid.Parse("aefcfad8-efc8-4849-b3aa-7efe4458a885");

        // The role's Guid is the only entry among the filter's lists; it goes in the third list,
        // and the closing flag is false.
        context.Services.GetRequiredService<IDispatcher>().Dispatch(new SetCurrentScopeFiltersAction(new([], [], [role], [], [], false)));

        // The home page state counts one current scope filter for this single role.
        Assert.Equal(1, context.Services.GetRequiredService<IState<HomePageState>>().Value.CurrentScopeFilters.Count());
        Assert.True(ScopeFilterUtils.TryGetScopeFilterString(context.Global.CurrentScopeFilters, out var filter));
        // The expected string holds the Guid upper-cased inside an any() lambda over
        // Roles/ContainerId, wrapped in two pairs of parentheses.
        Assert.Equal("((Roles/any(r: r/ContainerId eq 'AEFCFAD8-EFC8-4849-B3AA-7EFE4458A885')))", filter);
    }
}
