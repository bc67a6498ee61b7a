/*
 * Filters a details widget's journal elements by name text, type, role and application, and builds
 * the option lists the filter dropdowns show from those same elements. Types come from each
 * element's consolidated type key or raw type, applications from related "systems" elements, and
 * roles from six role relations grouped by relation. The change handlers replace the selected
 * sets, and FilteredElements is recomputed on every read, so the shown list always matches the
 * current selections. ResetFiltersHandler depends on the dropdown references being assigned before
 * it runs.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

/// <summary>
///     Represents a component for managing journal widgets.
/// </summary>
[Authorize]
public partial class DetailsWidgetComponent
{
    /// <summary>
    /// Feeds both the filtered output and every dropdown option list; the empty default lets those
    /// queries run before the parent sets it.
    /// </summary>
    [Parameter]
    public ImmutableList<JournalElement> Elements { get; set; } = ImmutableList<JournalElement>.Empty;

    /// <summary>
    ///     Property that retrieves the current logged in user.
    /// </summary>
    [Parameter]
    public UserDto CurrentUser { get; set; }

    [Parameter]
    public string ElementTypeName { get; set; }

    [Parameter]
    public string FilterPlaceholder { get; init; }

    [Parameter]
    public bool IsDiagramType { get; init; }

    [Parameter]
    public string ObjectListTitle { get; init; }

    [Parameter]
    public EventCallback<UiElement> OnOpenActionModal { get; init; }

    [Parameter]
    public Guid ParentId { get; init; }

    [Parameter]
    public string RootJournalName { get; init; }

    private FlatFilterDropdown<MultiselectItem> ApplicationsDropdown { get; set; }

    /// <summary>
    /// Each selected item counts once and non-blank text adds one, so two types, one role and the
    /// text "abc" give 4.
    /// </summary>
    private int FilterCount => SelectedApplications.Count + SelectedTypes.Count + SelectedRoles.Count +
                               (!string.IsNullOrWhiteSpace(FilterText) ? 1 : 0);

    /// <summary>
    ///     This is the list of elements that will be displayed in the tree-ui after
    ///     they have passed the search criteria.
    ///     This is a filtered subset of the total element-list.
    /// </summary>
    private ImmutableList<JournalElement> FilteredElements => Elements.Where(element =>
            MatchesTextFilter(element) &&
            MatchesTypeFilter(element) &&
            MatchesRolesFilter(element) &&
            MatchesApplicationFilter(element))
        .ToImmutableList();

    private string FilterText { get; set; }

    private LayeredFilterDropdown<MultiselectItem> RolesDropdown { get; set; }

    private HashSet<MultiselectItem> SelectedApplications { get; set; } = [];

    private HashSet<AggregatedInfoModel> SelectedRoles { get; set; } = [];

    private HashSet<MultiselectItem> SelectedTypes { get; set; } = [];

    private FlatFilterDropdown<MultiselectItem> TypeDropdown { get; set; }

    [Inject]
    private IDateService DateService { get; set; }
    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Distinct uses MultiselectItem's equality, which decides whether a system related to several
    /// elements appears once.
    /// </summary>
    private List<MultiselectItem> AllApplications()
    {
        var applications = Elements
            .SelectMany(x =>
                x.GetAggregatedRelatedElements("systems"))
            .Select(x => new MultiselectItem { Id = x.VersionId.ToString(), Name = x.Name }).Distinct()
            .OrderBy(x => x.Name)
            .ToList();
        return applications;
    }

    /// <summary>
    /// The Id is the consolidated type key when present, otherwise the raw Type; MatchesTypeFilter
    /// compares against the same expression, so the two must stay in step.
    /// </summary>
    private List<MultiselectItem> AllTypes()
    {
        var allTypes = Elements
            .Select(x => new MultiselectItem
            {
                Id = x.ConsolidatedType?.Key ?? x.Type,
                Name = x.ConsolidatedTypeName
            }).Distinct()
            .OrderBy(x => x.Name)
            .ToList();
        return allTypes;
    }

    /// <summary>
    /// Builds one group per distinct RelationName and Relation pair, each listing the people or
    /// groups reached through that relation.
    /// </summary>
    private List<AggregatedInfoBase<MultiselectItem>> GetAllAggregatedRoles()
    {
        // Predefined list of role types
        var allRoles = Elements
            .SelectMany(x =>
                x.GetAggregatedRelatedElements("responsibleRole",
                    "responsibleAlternativeRole", "accountableRole", "supportedRole", "consultedRole", "informedRole"))
            .ToList();

        var roleList = new List<AggregatedInfoBase<MultiselectItem>>();

        // Groups are ordered by the first item of Relation using RoleAndGroupComparer, then by
        // Relation descending.
        foreach (var role in allRoles.Select(x => new { RelationName = x.RelationName, Relation = x.Relation})
                     .Distinct()
                     .ToList()
                     .OrderBy(x => x.Relation.FirstOrDefault().ToString(), new RoleAndGroupComparer())
                     .ThenByDescending(x => x.Relation)
                )
            roleList.Add(new AggregatedInfoBase<MultiselectItem>
            {
                Name = role.RelationName,
                Elements = allRoles
                    .Where(x => x.Relation == role.Relation)
                    .Select(x => new MultiselectItem { Id = x.VersionId.ToString(), Name = x.Name }).Distinct()
                    .OrderBy(x => x.Name)
                    .ToList()
            });

        // Groups left with no members are dropped so the dropdown shows no empty sections.
        return roleList.Where(x => x.Elements.Count > 0).ToList();
    }

    private bool MatchesApplicationFilter(JournalElement element)
    {
        // An empty selection lets every element pass; otherwise an element passes when any of its
        // systems has a version id equal to any selected Id.
        return SelectedApplications.Count == 0 || SelectedApplications.Any(y =>
            element.GetAggregatedRelatedElements("systems").Any(z => z.VersionId.ToString() == y.Id));
    }

    private bool MatchesRolesFilter(JournalElement element)
    {
        // Selected roles are matched on ItemId against the version ids of the element's related
        // elements across all six role relations, not only the relation the role was picked from.
        return SelectedRoles.Count == 0 || SelectedRoles.Any(r =>
            element.GetAggregatedRelatedElements("responsibleRole", "responsibleAlternativeRole",
                    "accountableRole", "supportedRole", "consultedRole", "informedRole")
                .Any(re => re.VersionId.ToString() == r.ItemId));
    }

    private bool MatchesTextFilter(JournalElement element)
    {
        // Blank or whitespace text lets every element through.
        if (!string.IsNullOrWhiteSpace(FilterText))
        {
            // An element without a name never matches once text is entered.
            return element.Name?.Contains(FilterText, StringComparison.OrdinalIgnoreCase) ?? false;
        }

        return true;
    }

    private bool MatchesTypeFilter(JournalElement element)
    {
        return SelectedTypes.Count == 0 || SelectedTypes.Any(y => y.Id == (element.ConsolidatedType?.Key ?? element.Type));
    }

    /// <summary>
    /// The handler keeps the set it is given instead of copying it.
    /// </summary>
    private void OnApplicationsFilterChanged(HashSet<MultiselectItem> applicationList) =>
        SelectedApplications = applicationList;

    private void OnFilterTextChanged(string filterText) => FilterText = filterText;

    private void OnRoleFilterChanged(HashSet<AggregatedInfoModel> roleList) => SelectedRoles = roleList;

    private void OnTypeFilterChanged(HashSet<MultiselectItem> typeList) => SelectedTypes = typeList;

    private async Task ResetFiltersHandler()
    {
        // The type dropdown is always cleared; role and application dropdowns are cleared only for
        // diagram types.
        await TypeDropdown.ClearFilterAsync();
        if(IsDiagramType)
        {
            await RolesDropdown.ClearFilterAsync();
            await ApplicationsDropdown.ClearFilterAsync();
        }
        // The text filter has no dropdown reference, so it is reset by clearing FilterText
        // directly.
        FilterText = string.Empty;
    }
}
