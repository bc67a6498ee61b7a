/*
 * Blazor component that turns a list of journey elements into three sorted, de-duplicated lists
 * (roles, inputs/outputs and other related-element types) for its markup to show. Clicking an
 * element sends a Fluxor action that opens a detail modal.
 */
using System.Collections.Immutable;
using Ljbc1994.Blazor.IntersectionObserver;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Components.GridCards;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Components;

[Authorize]
public partial class MatrixComponent : ComponentBase
{
    [Parameter] public ImmutableList<ProcessJourneyContentElement> Elements { get; init; } =
        ImmutableList<ProcessJourneyContentElement>.Empty;

    [Parameter] public ImmutableDictionary<Guid, ImmutableList<ProcessJourneyTask>> Tasks { get; init; } =
        ImmutableDictionary<Guid, ImmutableList<ProcessJourneyTask>>.Empty;

    [Parameter] public string ElementName { get; init; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; }

    private ImmutableList<ProcessJourneyRelation> AllInputOutputs { get; set; } = ImmutableList<ProcessJourneyRelation>.Empty;
    private ImmutableList<ProcessJourneyRelation> AllRoles { get; set; } = ImmutableList<ProcessJourneyRelation>.Empty;
    private ImmutableList<ProcessJourneySimplifiedType> AllTypes { get; set; } = ImmutableList<ProcessJourneySimplifiedType>.Empty;

    /// <summary>
    /// The three lists are rebuilt every time parameters are set, so they always match the current
    /// Elements.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Each element's roles are sorted by name before DistinctBy runs, so when elements share
        // an ElementId the copy from the earliest element is kept. The result is then ordered by
        // the relation's abbreviation using RoleAndGroupComparer.
        AllRoles = Elements
            .SelectMany(x => x.GetRoles().OrderBy(a => a.Name))
            .DistinctBy(x => x.ElementId)
            .OrderBy(x => Constants.GetResourceAbbreviation(x.Relation), new RoleAndGroupComparer())
            .ToImmutableList();

        // These are de-duplicated like the roles but never re-sorted, so the order is element
        // order first, then name within each element.
        AllInputOutputs = Elements
            .SelectMany(x => x.GetInputOutputs().OrderBy(a => a.Name))
            .DistinctBy(x => x.ElementId)
            .ToImmutableList();

        // Distinct uses ProcessJourneySimplifiedType's own equality, so entries with the same Type
        // and TypeName merge only if that type compares by value.
        AllTypes = Elements
            .SelectMany(x => x.FullRelatedElements)
            .Select(x => new ProcessJourneySimplifiedType() { Type = x.Type, TypeName = x.TypeName })
            .Where(x => !new[] { "inOut", "role" }.Contains(x.Type))
            .Distinct()
            .OrderBy(x => x.TypeName)
            .ToImmutableList();

        base.OnParametersSet();
    }

    private void ToggleDetail(Guid elementId)
    {
        // The modal gets the clicked id plus every element converted to detail form, not just the
        // clicked one.
        Dispatcher.Dispatch(new OpenDetailModalAction(elementId, Elements.Select(e => e.ToDetailElement()).ToList()));
    }
}
