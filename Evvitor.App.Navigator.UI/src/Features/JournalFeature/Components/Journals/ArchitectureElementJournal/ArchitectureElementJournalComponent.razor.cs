/*
 * Shows the journal page for one architecture element: an optional graphic, a profile and a
 * details widget that lists child objects. When the element's VersionId changes,
 * OnParametersSetAsync loads the graphic layout first, then the child elements, then dispatches a
 * Fluxor action that fetches attachments for all of the children's relations. Before each await it
 * captures the version id and compares it again afterwards, so that results arriving for an
 * element that has since been replaced are dropped. BuildRenderTree is written by hand: it picks
 * one graphic component by JournalGraphicKind, then renders the profile and details widgets in
 * every case.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Graphic;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Journals.ArchitectureElementJournal;

[Authorize]
public class ArchitectureElementJournalComponent : ComponentBase
{
    /// <summary>
    /// Union removes duplicates, so each type name from the four constant lists appears once; this
    /// list filters the content query for diagram-category elements.
    /// </summary>
    private readonly List<string> _supportedContentTypes =
    [
        ..Constants.GetContentTypes()
            .Union(Constants.GetArchitectureTypes())
            .Union(Constants.GetCategoryTypes())
            .Union(Constants.GetDomainTypes())
    ];

    /// <summary>
    /// Starts as Guid.Empty, so the first parameter set with a non-empty VersionId triggers
    /// loading; an element whose VersionId is Guid.Empty never loads anything.
    /// </summary>
    private Guid _previousElementId;

    [Parameter]
    public IArchitectureElementJournalElement Element { get; init; } = new JournalElement();

    [Parameter]
    public string CompanyId { get; init; }

    [Parameter]
    public UserDto CurrentUser { get; set; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Set only by LoadGraphicElement; null means no usable layout was found, and it is passed to
    /// GraphicComponent as is.
    /// </summary>
    public string GraphicJson { get; private set; }

    [Parameter]
    public JournalGraphicKind JournalGraphicKind { get; init; }

    [Inject]
    public IJournalService JournalService { get; init; }

    [Parameter]
    public EventCallback<UiElement> OnOpenActionModal { get; init; }

    [Parameter]
    public string TenantId { get; init; }

    private ImmutableList<JournalElement> ChildElements { get; set; } = ImmutableList<JournalElement>.Empty;

    [Inject]
    private IGraphicService GraphicService { get; init; }

    [Inject]
    private ISearchApi SearchApi { get; init; }


    protected override async Task OnParametersSetAsync()
    {
        // Reloading only on a version change keeps ordinary re-renders with the same element from
        // repeating the service calls.
        if (Element.VersionId != _previousElementId)
        {
            _previousElementId = Element.VersionId;
            var versionId = _previousElementId;
            await LoadGraphicElement();
            // A newer parameter set may have replaced _previousElementId during the await;
            // returning leaves all state to that newer run.
            if (versionId != _previousElementId)
                return;
            // Clearing and rendering here stops the previous element's child list from showing
            // while the new one loads.
            ChildElements = ImmutableList<JournalElement>.Empty;
            await InvokeAsync(StateHasChanged);
            ImmutableList<JournalElement> childElements;
            // Diagram categories get their contents filtered by _supportedContentTypes; other
            // elements get their direct children.
            if (IsDiagramCategory())
                childElements =
                    await JournalService.GetContentAsync(TenantId, CompanyId, Element, _supportedContentTypes);
            else
                childElements = await JournalService.GetChildElementsAsync(TenantId, CompanyId, Element);
            if (versionId != _previousElementId)
                return;
            ChildElements = childElements;

            await InvokeAsync(StateHasChanged);

            // Must run after ChildElements is assigned, because the relation ids are read from it.
            Dispatcher.Dispatch(new GetRelationsAttachmentsAction(GetUniqueChildElementRelationIds()));

            await InvokeAsync(StateHasChanged);
        }

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Flattens the AggregatedRelations of every child into container and version pairs; duplicates
    /// collapse only as far as IdentifiableElement's equality allows.
    /// </summary>
    private HashSet<IdentifiableElement> GetUniqueChildElementRelationIds()
    {
        return ChildElements
            .SelectMany(x => x.AggregatedRelations)
            .Select(x => new IdentifiableElement { ContainerId = x.ContainerId, VersionId = x.VersionId }).ToHashSet();
    }

    /// <summary>
    /// Decides both which service call loads the children and the IsDiagramType flag passed to the
    /// details widget.
    /// </summary>
    private bool IsDiagramCategory()
    {
        return Constants.GetDiagramCategoryTypes().Contains(Element.Type) ||
               Element.Type == "processHouse";
    }

    /// <summary>
    /// Clears GraphicJson first, so it stays empty when there is no element or no layouts, or when
    /// deserialization fails.
    /// </summary>
    private async Task LoadGraphicElement()
    {
        GraphicJson = null;
        var versionId = _previousElementId;
        var graphicElement = await GraphicService.GetGraphicElement(Element.ElementId, TenantId, CompanyId);
        // Same staleness check as in OnParametersSetAsync, so a late response cannot set
        // GraphicJson for a replaced element.
        if (versionId != _previousElementId)
            return;

        if (graphicElement is not null && !string.IsNullOrWhiteSpace(graphicElement.CompressedLayouts))
        {
            // The stored layouts are Brotli-compressed JSON, so they are decompressed before being
            // deserialized into a list of keyed layouts.
            var decompressString = graphicElement.CompressedLayouts.DecompressBrotliString();

            var resultLayouts = JsonConvert.DeserializeObject<List<ResultLayout>>(decompressString);

            if (resultLayouts is null)
            {
                Log.Error("Could not Deserialize the string {result} to List<ResultLayout>.", decompressString);
                return;
            }

            // Fallback order is roles swimlane, apps swimlane, flow, then the first entry.
            // Example: keys [flow_horizontal, tree] give flow_horizontal; an empty list gives
            // null.
            var defaultLayout = resultLayouts.Find(x => x.Key == "swimlane-roles_horizontal") ??
                                resultLayouts.Find(x => x.Key == "swimlane-apps_horizontal") ??
                                resultLayouts.Find(x => x.Key == "flow_horizontal") ??
                                resultLayouts.FirstOrDefault();

            // The roles swimlane is searched again with defaultLayout as the fallback, so for keys
            // [flow_horizontal, tree] the result is still flow_horizontal.
            var resultLayout = resultLayouts.Find(x => x.Key == "swimlane-roles_horizontal") ?? defaultLayout;

            // For this reference type default is null, so this skips the empty-list case and
            // leaves GraphicJson null.
            if (resultLayout != default)
            {
                // The layout value is read as a JSON token holding the graphic as a string, and
                // that raw string is what GraphicComponent receives.
                GraphicJson = (string)((JValue)resultLayout.Value).Value;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Sequence numbers are fixed per call site and never reused across branches, so Blazor's diff
    /// can match each frame even when the graphic kind changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        switch (JournalGraphicKind)
        {
            case JournalGraphicKind.Orchestration:
                builder.OpenComponent<ProcessOrchestrationComponent>(0);
                builder.AddComponentParameter(1, "ElementId", Element.ElementId);
                builder.CloseComponent();
                break;
            case JournalGraphicKind.Process:
                builder.OpenComponent<GraphicComponent>(2);
                builder.AddComponentParameter(3, "ElementId", Element.ElementId);
                builder.AddComponentParameter(4, "TenantId", TenantId);
                builder.AddComponentParameter(5, "ContentElements", ChildElements);
                builder.AddComponentParameter(6, "GraphicJson", GraphicJson);
                builder.AddComponentParameter(7, "CompanyId", CompanyId);
                builder.AddComponentParameter(8, "VersionId", Element.VersionId);
                builder.AddComponentParameter(9, "ContainerId", Element.ContainerId);
                builder.CloseComponent();
                break;
            case JournalGraphicKind.EditorGraphic:
                builder.OpenComponent<EditorGraphicComponent>(10);
                builder.AddComponentParameter(11, "ElementId", Element.ElementId);
                builder.AddComponentParameter(12, "TenantId", TenantId);
                builder.AddComponentParameter(13, "CompanyId", CompanyId);
                builder.CloseComponent();
                break;
        }

        builder.OpenComponent<ProfileComponent>(14);
        builder.AddComponentParameter(15, "Element", (IBasicJournalElement)Element);
        builder.CloseComponent();
        // Writes a line break as markup between the profile and details widgets.
        builder.AddMarkupContent(16, "\r\n");

        builder.OpenComponent<DetailsWidgetComponent>(17);
        builder.AddComponentParameter(18, "Elements", ChildElements);
        builder.AddComponentParameter(19, "ParentId", Element.ElementId);
        builder.AddComponentParameter(20, "RootJournalName", Element.Name);
        builder.AddComponentParameter(21, "ElementTypeName", Element.ConsolidatedTypeName);
        builder.AddComponentParameter(22, "FilterPlaceholder", Localizer["Journal_Objects_Search"].Value);
        builder.AddComponentParameter(23, "ObjectListTitle", Localizer["Journal_Details_ChildObjects"].Value);
        builder.AddComponentParameter(24, "IsDiagramType", IsDiagramCategory());
        // Passes the parent's OnOpenActionModal callback on to the details widget, with this
        // component as the receiver.
        builder.AddComponentParameter(25, "OnOpenActionModal",
            EventCallback.Factory.Create<UiElement>(this, OnOpenActionModal));
        builder.AddComponentParameter(26, "CurrentUser", CurrentUser);
        builder.CloseComponent();
    }
}
