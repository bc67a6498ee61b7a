/*
 * Shows the journal page for one element. Once the user's current storage is known, it searches
 * for the element by ElementId, picks a journal subcomponent from the element's type and may add a
 * header dropdown for choosing the graphic view. A load starts from the CurrentUser selection
 * callback and from OnParametersSetAsync, whichever runs while a storage is set. Either path
 * instead sends the user to the element's external URL when the "navigator-disablejournal" feature
 * is activated. LoadElement fills Element, then SetContent builds the Content and HeaderDropdown
 * fragments and clears IsLoading. The selected graphic view lives in the Fluxor JournalState and
 * changes only through dispatched actions.
 */
using System.Globalization;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Search;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Header;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ArchitectureElementJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.BasicJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.DocumentJournal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ProcessJournal;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals;

[Authorize]
public partial class JournalComponent : FluxorComponent
{
    #region Properties

    private RenderFragment Content { get; set; }

    private JournalElement Element { get; set; } = new JournalElement();

    /// <summary>
    /// Live data applies to process types, diagram category types and the "processHouse" type, and
    /// is worked out again from Element on each read.
    /// </summary>
    private bool IsLiveDataSupported =>
        Constants.IsProcessType(Element?.Type) ||
        Constants.GetDiagramCategoryTypes().Contains(Element?.Type) ||
        Element?.Type == "processHouse";

    /// <summary>
    /// Starts true so the first render shows loading. LoadElement sets it again on each load, and
    /// only SetContent clears it, so a failed search leaves it true.
    /// </summary>
    private bool IsLoading { get; set; } = true;

    private bool IsRequested { get; set; }

    #endregion

    #region Injected

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject]
    private IStateSelection<GlobalState, UserDto> CurrentUser { get; init; }

    #endregion

    private RenderFragment HeaderDropdown { get; set; }

    [Parameter]
    public string CompanyId { get; init; }

    [Parameter]
    public Guid ElementId { get; init; }

    [Parameter]
    public string TenantId { get; init; }

    [Inject]
    private IStateSelection<JournalState, JournalGraphicKind> JournalGraphicKind { get; set; }

    [Inject]
    private IStateSelection<GlobalState, StorageDto> Storage { get; init; }

    [Inject]
    private ISearchApi SearchApi { get; init; }
    
    [Inject]
    private IFeatureService FeatureService { get; init; }

    protected override void OnInitialized()
    {
        // The callback ignores user changes that have no current storage. StateHasChanged runs
        // after the awaited load so the new content is rendered.
        CurrentUser.Select(
            s => s.UserInfo,
            selectedValueChanged: async x =>
            {
                if (x?.CurrentStorage is null)
                {
                    return;
                }

                if (FeatureService.IsActivated("navigator-disablejournal"))
                {
                    await RedirectToBusinessManager();

                    return;
                }

                await LoadElement();

                StateHasChanged();
            });

        Storage.Select(
            state => state.UserInfo?.CurrentStorage);

        // SetContent reads this selected view to adjust the view, and the journal fragments pass
        // it on.
        JournalGraphicKind.Select(x => x.SelectedGraphicView);

        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        // The tenant is dispatched on every parameter set, before the storage check, so the store
        // follows the route's tenant even when no load happens yet.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));

        // With no storage yet, the load is left to the CurrentUser callback registered in
        // OnInitialized.
        if (CurrentUser.Value?.CurrentStorage is null)
        {
            return;
        }

        if (FeatureService.IsActivated("navigator-disablejournal"))
        {
            await RedirectToBusinessManager();

            return;
        }

        await LoadElement();

        await base.OnParametersSetAsync();
    }

    private async Task LoadChapters(JournalElement element)
    {
        // Chapters are the documents whose RootPath holds the element's ContainerId, upper-cased
        // inside the filter and ordered by ArchitectureOrder.
        var searchChaptersOptions =
            new EvvitorSearchOptions
            {
                CompanyId = CompanyId,
                CustomFilter = $"(RootPath/any(element: element/Id eq '{element.ContainerId.ToString().ToUpper()}'))",
                Lcid = CultureInfo.CurrentCulture.LCID,
                Tenant = TenantId,
                OrderBy = "ArchitectureOrder"
            };

        var chapterResponse = await SearchApi.GetSearchResultAsync(searchChaptersOptions);

        // On a failed or empty search, element.Chapters is left as it was.
        if (!chapterResponse.IsSuccessStatusCode || chapterResponse.Content is null || chapterResponse.Content.Values.Count == 0)
        {
            return;
        }

        element.Chapters = JournalElement.GetChapters(chapterResponse.Content.Values.Select(x => x.Document).ToList());
    }

    private async Task LoadElement()
    {
        IsLoading = true;
        IsRequested = true;

        // The filter matches either the current version of a container with this id or the version
        // with this id, so the route id may name either one. Size 1 keeps a single hit.
        var options =
            new JournalSearchOptions
            {
                CompanyId = CompanyId,
                CustomFilter = $"(ContainerId eq '{ElementId}' and IsCurrentVersion eq true or VersionId eq '{ElementId}')",
                Lcid = CultureInfo.CurrentCulture.LCID,
                Size = 1,
                Tenant = TenantId,
                Mode = ViewMode.Single
            };

        // An older load that answers after the route moved on to another element is dropped.
        var requestedElementId = ElementId;
        var response = await SearchApi.GetJournalElement(options);
        if (requestedElementId != ElementId)
        {
            return;
        }

        if (!response.IsSuccessStatusCode || response.Content is null || response.Content.Values.Count == 0)
        {
            // On a failed or empty search the element is reset and the not-found page is shown.
            Element = new JournalElement();
            NavigationService.NavigateToNotFound();
            return;
        }

        // Only the first hit is used.
        Element = response.Content.Values[0].Document;

        // Only document elements load chapters. The stale-route check is repeated because the
        // chapter search is a second await during which ElementId can change.
        if (Element.Type == "knowledgeStructureDocument")
        {
            await LoadChapters(Element);
            if (requestedElementId != ElementId)
            {
                return;
            }
        }

        SetContent(Element);

        // Every occurrence of the element's id in the current URI is replaced by its container id,
        // so a URL naming a version ends up naming the container.
        var path = NavigationService.Uri.Replace(Element.ElementId.ToString(), Element.ContainerId.ToString());
        await NavigationService.SetLocation(path);
    }

    /// <summary>
    /// With a null element, the modal opens with whatever element the store already holds.
    /// </summary>
    private void OpenActionModal(UiElement element)
    {
        if (element is not null)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(element));
        }

        Dispatcher.Dispatch(new SetActionModalVisibilityAction(true));
    }

    /// <summary>
    /// Finds the element with the same version-or-container filter as LoadElement, read as a
    /// NavigationElement, and leaves for its Url. A failed or empty search goes to the not-found
    /// page instead.
    /// </summary>
    private async Task RedirectToBusinessManager()
    {
        var options =
            SearchUtils.CreateEvvitorSearchOptions(
                TenantId, CompanyId, CultureInfo.CurrentCulture.LCID, 1, 1, SortBy.Elasticsearch);
        options.CustomFilter = $"(ContainerId eq '{ElementId}' and IsCurrentVersion eq true or VersionId eq '{ElementId}')";

        var element = await SearchApi.GetSearchResultAsync<NavigationElement>(options);

        if (!element.IsSuccessStatusCode || element.Content is null || element.Content.Values.Count == 0)
        {
            NavigationService.NavigateToNotFound();

            return;
        }

        var navigationElement = element.Content.Values[0].Document;

        await NavigationService.NavigateToExternal(navigationElement.Url);
    }

    private void SelectJournalGraphicView(JournalGraphicKind selectedGraphicView)
    {
        Dispatcher.Dispatch(new StoreSelectedGraphicViewAction(selectedGraphicView));
    }

    private void SetContent(JournalElement element)
    {
        if (element is null)
        {
            HeaderDropdown = null;
            Content = null;
            return;
        }

        // When an editor SVG exists, a view of None or EditorGraphic becomes EditorGraphic, and
        // any other chosen view is kept.
        if (element.CompressedEditorSvgExists)
        {
            if (JournalGraphicKind.Value is Models.JournalGraphicKind.None ||
                JournalGraphicKind.Value is Models.JournalGraphicKind.EditorGraphic)
            {
                SelectJournalGraphicView(Models.JournalGraphicKind.EditorGraphic);
            }
        }

        // Without an editor SVG, a stored EditorGraphic choice falls back to Process, since there
        // is no editor graphic to show.
        if (!element.CompressedEditorSvgExists &&
            JournalGraphicKind.Value is Models.JournalGraphicKind.EditorGraphic)
        {
            SelectJournalGraphicView(Models.JournalGraphicKind.Process);
        }

        // The graphic kinds activated by feature flags become the dropdown's choices and decide
        // whether it is shown.
        var processJournalGraphicKinds = FeatureFlags.GetActivatedValues<JournalGraphicKind>(FeatureService).ToList();

        var isArchitectureType = Constants.IsArchitectureType(element.Type);
        var isProcessType = Constants.IsProcessType(element.Type);

        // The dropdown is hidden when it would offer too few choices. A process without an editor
        // SVG needs at least three activated kinds, and an architecture element needs two. For
        // example, a process with no SVG and two kinds gets no dropdown, while a process with an
        // SVG always gets one. && binds before ||.
        if (isProcessType && !element.CompressedEditorSvgExists && processJournalGraphicKinds.Count < 3 ||
            isArchitectureType && processJournalGraphicKinds.Count < 2)
        {
            HeaderDropdown = null;
        }
        else if (isProcessType || isArchitectureType)
        {
            // The dropdown receives the whole selection, not its current value, as
            // GraphicViewMode, and reports picks through SelectJournalGraphicView.
            HeaderDropdown = builder =>
            {
                builder.OpenComponent<ProcessJournalHeaderDropdownComponent>(0);
                builder.AddAttribute(1, "OnSelectGraphicKind",
                    EventCallback.Factory.Create<JournalGraphicKind>(this, SelectJournalGraphicView));
                builder.AddAttribute(2, nameof(ProcessJournalHeaderDropdownComponent.GraphicKinds), processJournalGraphicKinds);
                builder.AddAttribute(3, nameof(ProcessJournalHeaderDropdownComponent.IsEditorGraphicExisting), element.CompressedEditorSvgExists);
                builder.AddAttribute(4, "GraphicViewMode", JournalGraphicKind);
                builder.CloseComponent();
            };
        }
        else
        {
            HeaderDropdown = null;
        }

        // Process is checked before architecture, so a type matching both gets the process
        // journal. Document and basic journals get no graphic kind.
        if (isProcessType)
        {
            Content = builder =>
            {
                builder.OpenComponent<ProcessJournalComponent>(0);
                builder.AddAttribute(1, "Element", element);
                builder.AddAttribute(2, "TenantId", TenantId);
                builder.AddAttribute(3, "CompanyId", CompanyId);
                builder.AddAttribute(4, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OpenActionModal));
                // The selection values are read when the fragment renders, not when SetContent
                // runs, so later store changes reach the child without rebuilding Content.
                builder.AddAttribute(5, "JournalGraphicKind", JournalGraphicKind.Value);
                builder.AddAttribute(6, "CurrentUser", CurrentUser.Value);
                builder.CloseComponent();
            };
        }
        else if (isArchitectureType)
        {
            Content = builder =>
            {
                builder.OpenComponent<ArchitectureElementJournalComponent>(0);
                builder.AddAttribute(1, "Element", element);
                builder.AddAttribute(2, "TenantId", TenantId);
                builder.AddAttribute(3, "CompanyId", CompanyId);
                builder.AddAttribute(4, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OpenActionModal));
                builder.AddAttribute(5, "JournalGraphicKind", JournalGraphicKind.Value);
                builder.AddAttribute(6, "CurrentUser", CurrentUser.Value);
                builder.CloseComponent();
            };
        }
        else if (element.Type == "knowledgeStructureDocument")
        {
            Content = builder =>
            {
                builder.OpenComponent<DocumentJournalComponent>(0);
                builder.AddAttribute(1, "Element", element);
                builder.AddAttribute(2, "TenantId", TenantId);
                builder.AddAttribute(3, "CompanyId", CompanyId);
                builder.AddAttribute(4, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OpenActionModal));
                builder.CloseComponent();
            };    
        }
        else
        {
            Content = builder =>
            {
                builder.OpenComponent<BasicJournalComponent>(0);
                builder.AddAttribute(1, "Element", element);
                builder.AddAttribute(2, "TenantId", TenantId);
                builder.AddAttribute(3, "CompanyId", CompanyId);
                builder.AddAttribute(4, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OpenActionModal));
                builder.AddAttribute(5, "CurrentUser", CurrentUser.Value);
                builder.CloseComponent();
            };
        }

        // This is the only place IsLoading is cleared, after both fragments are assigned.
        IsLoading = false;
    }
}
