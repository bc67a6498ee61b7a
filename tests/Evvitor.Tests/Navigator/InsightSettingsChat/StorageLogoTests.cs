/*
 * These tests check the top bar's StorageLogo component against the profile stub's logo route. The
 * component asks for the logo only once it has a storage id, and shows the returned URL with a
 * query suffix. When the image fails to load, it steps through two fallbacks: first the served
 * default logo, then the built-in asset.
 */
using Bunit;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.Tests.Navigator.InsightSettingsChat;

/// <summary>The top bar's logo: the storage's uploaded logo, asked for once the storage is known.</summary>
public class StorageLogoTests
{
    [Fact]
    public void AsksForTheStoragesLogoOnlyOnceTheStorageIdArrives()
    {
        using var context = new NavigatorContext();
        var route = $"/api/profile/companies/demo/storages/{NavigatorContext.StorageId}/logo";
        // The $$ raw string keeps the JSON braces literal while {{route}} inserts the route, so
        // the stub answers with a logo URL under the same route.
        context.Profile[route] = $$"""{"logoUrl":"{{route}}/image"}""";

        // With a null storage id there is nothing to ask for, so no img is rendered.
        var logo = context.Render<StorageLogo>(p => p.Add(c => c.CompanyId, "demo").Add(c => c.StorageId, null));
        Assert.Empty(logo.FindAll("img"));
        // Re-rendering with only the storage id keeps the company id set on the first render.
        logo.Render(p => p.Add(c => c.StorageId, NavigatorContext.StorageId));

        // Only the prefix is compared, because the DummyTicks value after it is not fixed.
        logo.WaitForAssertion(() => Assert.StartsWith(route + "/image?DummyTicks=", logo.Find("img").GetAttribute("src")));
    }

    [Fact]
    public void AnUploadedLogoThatFailsToLoad_GivesWayToTheDefaultLogoAndThenTheBuiltInOne()
    {
        using var context = new NavigatorContext();
        var route = $"/api/profile/companies/demo/storages/{NavigatorContext.StorageId}/logo";
        context.Profile[route] = $$"""{"logoUrl":"{{route}}/image"}""";

        var logo = context.Render<StorageLogo>(p => p.Add(c => c.CompanyId, "demo").Add(c => c.StorageId, NavigatorContext.StorageId));
        logo.WaitForAssertion(() => Assert.StartsWith(route + "/image?DummyTicks=", logo.Find("img").GetAttribute("src")));

        // The first error drops the uploaded logo for the served default logo.
        logo.Find("img").TriggerEvent("onerror", new Microsoft.AspNetCore.Components.Web.ErrorEventArgs());
        logo.WaitForAssertion(() => Assert.Equal("/api/logo/evvitor-logo.svg", logo.Find("img").GetAttribute("src")));
        // A second error leaves the served default for the built-in asset, the last step in the
        // chain.
        logo.Find("img").TriggerEvent("onerror", new Microsoft.AspNetCore.Components.Web.ErrorEventArgs());
        logo.WaitForAssertion(() => Assert.Equal("/assets/images/evvitor-logo.svg", logo.Find("img").GetAttribute("src")));
    }
}
