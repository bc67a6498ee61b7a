/*
 * Renders the home widgets with bunit against the fixture's HTTP handler. Each test sets Answer to
 * script what the backend replies, often holding one reply behind a TaskCompletionSource so the
 * order of arrivals is fixed. It then drives the component through its markup and asserts on the
 * markup, the saved configuration or the Sent list. Widget results can land from a fetch's thread,
 * so Eventually renders again and retries, and Count plays the search backend by matching each
 * request body against an in-memory seed. The reducer test calls HomePageReducers directly,
 * without rendering.
 */
using System.Net;
using System.Text.RegularExpressions;
using Bunit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Components;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Models;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Shared.Widgets;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Evvitor.Base.Components;
using Evvitor.Service.Search.Client;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Evvitor.Tests.Navigator.Home;

/// <summary>
/// The home widgets as the page renders them, over the real widget service and Refit clients: the quick links
/// widget's read order and empty state, the overview's counts per facet and newest search, the slider and banner
/// editors' save, the banner editor's opening, and HomePageReducers.
/// </summary>
public class HomeWidgetsTests : HomeFixture
{
    [Fact]
    public void QuickLinks_ShowLocalStorageFirst_ThenTheWidgetsApisConfiguration()
    {
        // The gate keeps the API's answer back, so the first render can only show the copy from
        // local storage; releasing it later lets the API copy replace it.
        var gate = new TaskCompletionSource();
        Answer = async (_, _) => { await gate.Task; return (HttpStatusCode.OK, """{"elements":[{"icon":"i","titles":{"1033":"From API"},"urls":{"1033":"https://a.example/"}}]}"""); };
        // Sets up the getItem call WidgetService makes for user u1, tenant t1 and view "home", so
        // this copy is found before any HTTP answer.
        StoreLocally("QuickLinksWidgetConfiguration", new QuickLinksWidgetConfiguration
        {
            Elements = [new QuickLinkElement { Icon = "i", Titles = System.Collections.Immutable.ImmutableDictionary<int, string>.Empty.Add(1033, "From local storage") }],
        });

        var widget = RenderQuickLinks();

        // This must hold while the gate is still closed, which shows that local storage is read
        // first.
        widget.WaitForAssertion(() => Assert.Equal("From local storage", widget.Find("label").TextContent));
        gate.SetResult();
        // The API result comes in from the fetch's thread, so a plain WaitForAssertion would not
        // see it rendered.
        Eventually(widget, () => Assert.Equal("From API", widget.Find("label").TextContent));
    }

    [Fact]
    public void QuickLinks_WithNoConfigurationAnywhere_RenderNothing()
    {
        // Nothing is set up: getItem falls back to the loose JS default, and the default Answer is
        // a 404.
        var widget = RenderQuickLinks();

        // Waits until exactly one widgets request has gone out before the markup is checked.
        Eventually(widget, () => Assert.Single(Sent));
        Assert.Empty(widget.Markup.Trim());
    }

    [Fact]
    public void Overview_CountsEachFacetForTheSearchArgs_AndRecountsWhenTheFilterChanges()
    {
        // The search answers how many seed names of the asked area contain the search term.
        var seed = new Dictionary<string, string[]> { ["processes"] = ["Order to Cash", "Invoicing", "Order Processing"], ["documents"] = ["Credit Policy"] };
        // Paths under /api/widgets get an overview configuration naming two areas; every other
        // request is taken as a search and answered with Count's total.
        Answer = (request, body) => Task.FromResult(request.RequestUri!.AbsolutePath.StartsWith("/api/widgets")
            ? (HttpStatusCode.OK, """{"areas":["processes","documents"],"areasOrder":["processes","documents"],"titles":{"1033":"Overview"}}""")
            : (HttpStatusCode.OK, "{\"totalCount\":" + Count(seed, body) + "}"));
        // The filter bar, sorting selector and access tab render nothing, so they need no services
        // of their own.
        ComponentFactories.AddStub<OverviewWidgetFilterBarComponent>();
        ComponentFactories.AddStub<SortingSelector>();
        ComponentFactories.AddStub<AccessInformationTab>();
        var args = new DashboardSearchArgs { CompanyId = "demo", TenantId = "t1", Areas = ["processes", "documents"] };

        var widget = Render<OverviewWidgetComponent>(p => p
            .AddCascadingValue(Context)
            .Add(x => x.WidgetView, "home")
            .Add(x => x.SearchArgs, args)
            .Add(x => x.AllFacets, [new AggregatedFacetInfo { FacetId = "processes", Name = "Processes" }, new AggregatedFacetInfo { FacetId = "documents", Name = "Documents" }]));
        // Joins the tab option texts, skipping the first option, for example "Processes (3) |
        // Documents (1)".
        string Tabs() => string.Join(" | ", widget.FindAll("select[name=tabs] option").Skip(1).Select(o => o.TextContent.Trim()));

        // With no search term Count matches every name: 3 processes and 1 document.
        Eventually(widget, () => Assert.Equal("Processes (3) | Documents (1)", Tabs()));
        // "order" matches "Order to Cash" and "Order Processing" (case ignored) but not
        // "Invoicing" or "Credit Policy", which gives 2 and 0.
        widget.Render(p => p.Add(x => x.SearchArgs, args with { SearchTerm = "order" }));
        widget.WaitForAssertion(() => Assert.Equal("Processes (2) | Documents (0)", Tabs()));
    }

    [Fact]
    public void HomePageReducers_KeepFiltersNonNull_ReplaceOneFacetsElements_AndResetAllButCompanyAndUser()
    {
        // A null filter must still leave CurrentScopeFilters non-null, with empty Roles.
        var state = HomePageReducers.OnSetCurrentScopeFiltersAction(new HomePageState { CompanyId = "demo", CurrentUserId = "u1", TenantId = "t1" }, new SetCurrentScopeFiltersAction(null!));
        Assert.Empty(state.CurrentScopeFilters.Roles);

        state = HomePageReducers.OnSetDashboardDocumentElementsAction(state, new SetDashboardElementsAction("processes", new ElementCollection([], 3)));
        state = HomePageReducers.OnSetDashboardDocumentElementsAction(state, new SetDashboardElementsAction("documents", new ElementCollection([], 1)));
        // A second "processes" entry replaces the first one's count of 3 with 5 instead of adding
        // an entry.
        state = HomePageReducers.OnSetDashboardDocumentElementsAction(state, new SetDashboardElementsAction("processes", new ElementCollection([], 5)));
        // Sorted by key so the check doesn't depend on dictionary order.
        Assert.Equal([("documents", 1L), ("processes", 5L)], state.Elements.OrderBy(x => x.Key).Select(x => (x.Key, x.Value.TotalCount)));

        state = HomePageReducers.ResetState(state, new ClearAllStatesAction());
        // The reset keeps CompanyId and CurrentUserId but clears TenantId to null and empties
        // Elements.
        Assert.Equal(("demo", "u1", null, 0), (state.CompanyId, state.CurrentUserId, state.TenantId, state.Elements.Count));
    }

    [Fact]
    public async Task SliderEditor_SavesANewSlideWhoseImageWasChosenBeforeItsTitle()
    {
        // Each PUT is an image upload; it is answered 201 with the image URL as a JSON string,
        // which the handler also puts in Location.
        Answer = (request, _) => Task.FromResult(request.Method == HttpMethod.Put
            ? (HttpStatusCode.Created, "\"http://localhost/api/widgets/images/t1/home/sliderwidgetconfiguration/s1\"")
            : (HttpStatusCode.NotFound, ""));
        var editor = Render<SliderWidgetEditorComponent>(p => p
            .Add(x => x.Configuration, new SliderWidgetConfiguration()).Add(x => x.ApplicationContext, Context).Add(x => x.ViewId, "home").Add(x => x.LCID, 1033));

        // "Add new" creates an empty slide; its picture is chosen before its title is typed.
        editor.FindAll("button").First(b => b.TextContent == "Add new").Click();
        editor.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "slide.png", contentType: "image/png"));
        editor.Find("input[name=title]").Change("Chosen image first");
        // Save runs through InvokeAsync so it executes on the renderer's dispatcher.
        var saved = await editor.InvokeAsync(() => editor.Instance.Save(OperationMode.Edit));

        var slide = Assert.Single(saved.Elements);
        // The saved slide must hold both the title typed later and the uploaded image URL, each
        // under LCID 1033.
        Assert.Equal(("Chosen image first", "http://localhost/api/widgets/images/t1/home/sliderwidgetconfiguration/s1"), (slide.Titles[1033], slide.ImageUrls[1033]));
    }

    [Fact]
    public async Task SliderEditor_UploadsNoPictureOfASlideRemovedBeforeSave()
    {
        // Every request gets a 404; a PUT would still be recorded in Sent, which is what the last
        // assertion checks.
        Answer = (request, _) => Task.FromResult((HttpStatusCode.NotFound, ""));
        var editor = Render<SliderWidgetEditorComponent>(p => p
            .Add(x => x.Configuration, new SliderWidgetConfiguration()).Add(x => x.ApplicationContext, Context).Add(x => x.ViewId, "home").Add(x => x.LCID, 1033));

        editor.FindAll("button").First(b => b.TextContent == "Add new").Click();
        editor.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "slide.png", contentType: "image/png"));
        // Deletes the slide whose picture is still waiting to be uploaded.
        editor.FindAll("button").First(b => b.TextContent == "Delete").Click();
        var saved = await editor.InvokeAsync(() => editor.Instance.Save(OperationMode.Edit));

        Assert.Empty(saved.Elements);
        Assert.DoesNotContain(Sent, x => x.Request.Method == HttpMethod.Put);
    }

    [Fact]
    public async Task ABannerLinkToTheAppsHostOnAnotherPort_IsFollowedOutOfTheApp()
    {
        // The link is absolute and points to another port of localhost.
        await Services.GetRequiredService<Evvitor.App.Navigator.UI.Services.INavigationService>().NavigateToLink("https://localhost:8443/demo/t1/search");

        // The full URL, port included, must reach the navigation manager unchanged.
        Assert.Equal("https://localhost:8443/demo/t1/search", Services.GetRequiredService<Bunit.TestDoubles.BunitNavigationManager>().History.First().Uri);
    }

    [Fact]
    public void Overview_ShowsTheNewestSearch_WhenAnOlderSearchIsAnsweredLast()
    {
        var seed = new Dictionary<string, string[]> { ["processes"] = ["Order to Cash", "Invoicing", "Order Processing"], ["documents"] = ["Credit Policy"] };
        // Only the "invoic" search waits on this gate, so it can be answered after the later
        // "order" search.
        var gate = new TaskCompletionSource();
        Answer = async (request, body) =>
        {
            if (request.RequestUri!.AbsolutePath.StartsWith("/api/widgets"))
            {
                return (HttpStatusCode.OK, """{"areas":["processes","documents"],"areasOrder":["processes","documents"],"titles":{"1033":"Overview"}}""");
            }

            // The search for "invoic" is answered only after the newer search for "order".
            if (body.Contains("\"searchText\":\"invoic"))
            {
                // Holds this reply until the test releases it, after the newer result is already
                // shown.
                await gate.Task;
            }

            return (HttpStatusCode.OK, "{\"totalCount\":" + Count(seed, body) + "}");
        };
        ComponentFactories.AddStub<OverviewWidgetFilterBarComponent>();
        ComponentFactories.AddStub<SortingSelector>();
        ComponentFactories.AddStub<AccessInformationTab>();
        var args = new DashboardSearchArgs { CompanyId = "demo", TenantId = "t1", Areas = ["processes", "documents"] };

        var widget = Render<OverviewWidgetComponent>(p => p
            .AddCascadingValue(Context)
            .Add(x => x.WidgetView, "home")
            .Add(x => x.SearchArgs, args)
            .Add(x => x.AllFacets, [new AggregatedFacetInfo { FacetId = "processes", Name = "Processes" }, new AggregatedFacetInfo { FacetId = "documents", Name = "Documents" }]));
        string Tabs() => string.Join(" | ", widget.FindAll("select[name=tabs] option").Skip(1).Select(o => o.TextContent.Trim()));
        // The first counts come from the search with no term.
        Eventually(widget, () => Assert.Equal("Processes (3) | Documents (1)", Tabs()));

        // Two renders in a row start the "invoic" search and then the "order" search; only the
        // first one is held.
        widget.Render(p => p.Add(x => x.SearchArgs, args with { SearchTerm = "invoic" }));
        widget.Render(p => p.Add(x => x.SearchArgs, args with { SearchTerm = "order" }));
        Eventually(widget, () => Assert.Equal("Processes (2) | Documents (0)", Tabs()));
        // Lets the older answer arrive last; on its own it would give "Processes (1) | Documents
        // (0)", since only "Invoicing" contains "invoic".
        gate.SetResult();
        // Gives the late answer time to be handled, because Eventually would otherwise pass at
        // once on the state already shown.
        Thread.Sleep(500);

        // The newer search's counts must survive the late, older answer.
        Eventually(widget, () => Assert.Equal("Processes (2) | Documents (0)", Tabs()));
    }

    [Fact]
    public async Task FullSizeEditor_SavesTheTitleTypedAfterThePictureWasPicked_WithThePictureUnderItsLanguage()
    {
        // An upload is answered 201 with the f1 image URL.
        Answer = (request, _) => Task.FromResult(request.Method == HttpMethod.Put
            ? (HttpStatusCode.Created, "\"http://localhost/api/widgets/images/t1/home/fullsizewidgetconfiguration/f1\"")
            : (HttpStatusCode.NotFound, ""));
        AddFullSizeEditorServices();
        var editor = Render<FullSizeWidgetEditorComponent>(p => p
            .Add(x => x.Configuration, new FullSizeWidgetConfiguration()).Add(x => x.ApplicationContext, Context).Add(x => x.ViewId, "home").Add(x => x.LCID, 1033));

        // The picture is picked before any title exists, with LCID 1033 active.
        editor.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "banner.png", contentType: "image/png"));
        editor.Find("input[name=title]").Change("Typed after the pick");
        // Switching to 1031 after typing must not move the title or the picture away from 1033.
        await editor.InvokeAsync(() => editor.Instance.UpdateLcid(1031));
        var saved = await editor.InvokeAsync(() => editor.Instance.Save(OperationMode.Edit));

        Assert.Equal("Typed after the pick", saved.Element.Titles[1033]);
        // Exactly one image entry, keyed by the language that was active when the picture was
        // picked.
        Assert.Equal([(1033, "http://localhost/api/widgets/images/t1/home/fullsizewidgetconfiguration/f1")], saved.Element.ImageUrls.Select(x => (x.Key, x.Value)));
    }

    [Fact]
    public async Task FullSizeEditor_UploadsNoPictureThatWasDeletedBeforeSave()
    {
        Answer = (request, _) => Task.FromResult(request.Method == HttpMethod.Put
            ? (HttpStatusCode.Created, "\"http://localhost/api/widgets/images/t1/home/fullsizewidgetconfiguration/f1\"")
            : (HttpStatusCode.NotFound, ""));
        AddFullSizeEditorServices();
        var editor = Render<FullSizeWidgetEditorComponent>(p => p
            .Add(x => x.Configuration, new FullSizeWidgetConfiguration()).Add(x => x.ApplicationContext, Context).Add(x => x.ViewId, "home").Add(x => x.LCID, 1033));

        editor.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "banner.png", contentType: "image/png"));
        // Removes the picture that has not been uploaded yet.
        editor.Find("[data-id=btnDeleteImage]").Click();
        var saved = await editor.InvokeAsync(() => editor.Instance.Save(OperationMode.Edit));

        Assert.Empty(saved.Element.ImageUrls);
        Assert.DoesNotContain(Sent, x => x.Request.Method == HttpMethod.Put);
    }

    [Fact]
    public async Task FullSizeEditor_OpensForALinkedObjectTheSearchNoLongerFinds()
    {
        AddFullSizeEditorServices();
        // The store is set up and given a company and tenant, so the editor's object lookup has
        // the context it reads.
        await Services.GetRequiredService<IStore>().InitializeAsync();
        Services.GetRequiredService<IDispatcher>().Dispatch(new SetCompanyAction(new CompanyDto("demo", "Demo")));
        Services.GetRequiredService<IDispatcher>().Dispatch(new SetTenantIdAction("t1"));
        // A fresh container id, which the search client answering TotalCount 0 will not find.
        var configuration = new FullSizeWidgetConfiguration { IsRelatedToObject = true, ContainerId = Guid.NewGuid(), Element = new ImageButtonElement() };

        var editor = Render<FullSizeWidgetEditorComponent>(p => p
            .Add(x => x.Configuration, configuration).Add(x => x.ApplicationContext, Context).Add(x => x.ViewId, "home").Add(x => x.LCID, 1033));

        // The editor still opens, with an empty title instead of the object's name.
        editor.WaitForAssertion(() => Assert.Equal("", editor.Find("input[name=title]").GetAttribute("value") ?? ""));
        // The link to an object is kept even though the object could not be found.
        Assert.True(editor.Instance.EditedConfiguration.IsRelatedToObject);
    }

    /// <summary>The banner editor's tooltips as their reference alone, and its search client over a search that finds nothing (an object deleted since).</summary>
    private void AddFullSizeEditorServices()
    {
        // Each tooltip renders only its Reference content.
        ComponentFactories.AddStub<PopperTooltip>(p => p.Get(x => x.Reference));
        // Any ILogger<T> resolves to a no-op logger, and the search client sends its requests to a
        // handler that returns an empty result.
        Services.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>))
            .AddSingleton(new Evvitor.Tests.Search.StubHandler(_ => Evvitor.Tests.Search.StubHandler.Json("""{"TotalCount":0,"Values":[]}""")))
            .AddTransientSearchClient<Evvitor.Tests.Search.StubHandler>(Evvitor.Tests.Search.StubHandler.BaseUrl);
    }

    /// <summary>
    /// Cascades Context and asks for the "home" view's quick links.
    /// </summary>
    private IRenderedComponent<QuickLinksWidgetComponent> RenderQuickLinks()
        => Render<QuickLinksWidgetComponent>(p => p.AddCascadingValue(Context).Add(x => x.WidgetView, "home"));

    /// <summary>
    /// Renders again until the assertion holds: the widget service tells a widget of a loaded configuration from
    /// its fetch's thread, where bunit's renderer (unlike the browser's one thread) takes no StateHasChanged.
    /// </summary>
    private static void Eventually<T>(IRenderedComponent<T> widget, Action assertion) where T : IComponent
    {
        // Up to 51 tries 100 ms apart, about 5 seconds; once i reaches 50 the exception filter no
        // longer matches and the last failure is thrown.
        for (var i = 0; ; i++)
        {
            try
            {
                // Rendering again picks up state that was set from another thread.
                widget.Render();
                assertion();
                return;
            }
            catch (Exception) when (i < 50)
            {
                Thread.Sleep(100);
            }
        }
    }

    private static int Count(Dictionary<string, string[]> seed, string body)
    {
        // Takes the area from an "Area eq '…'" filter in the body; with no match the area is ""
        // and the count is 0.
        var area = Regex.Match(body, @"Area eq '(\w+)'").Groups[1].Value;
        // The capture stops at a quote or a star, so "order*" counts as "order"; with no
        // searchText the term is "" and every name matches.
        var term = Regex.Match(body, "\"searchText\":\"([^\"*]*)").Groups[1].Value;
        return seed.GetValueOrDefault(area, []).Count(name => name.Contains(term, StringComparison.OrdinalIgnoreCase));
    }
}
