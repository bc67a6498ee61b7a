/*
 * Renders a journal details widget: a list of journal elements on the left with previous/next
 * cycling, and the selected element's name, type, version text, navigation, description,
 * attachments and grouped resources on the right. Each parameter set rebuilds the list without
 * duplicate element ids and selects its first entry, so the selection lives only in component
 * state. A subscribed ShowSelectTasksModalAction opens a task selection modal; confirming it
 * stores the chosen tasks and opens a role assignment modal, whose confirmed actions are merged
 * per user into the "CurrentActions" local storage entry. Detail modals are opened by dispatching
 * OpenDetailModalAction, and a selection made there comes back through GoToSelected.
 */
using System.Collections.Immutable;
using System.Web;
using Blazored.LocalStorage;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.App.Navigator.UI.Shared.Ui.Buttons;
using Syncfusion.Blazor.Data;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;

/// <summary>
/// The markup is built by hand in BuildRenderTree; its sequence numbers mark fixed positions for
/// render diffing and should not be renumbered casually.
/// </summary>
[Authorize]
public class DetailsSelectorComponent : ComponentBase, IDisposable
{
    /// <summary>
    /// Rebuilt in OnParametersSet from Elements; DistinctBy keeps the first element per ElementId
    /// and preserves input order.
    /// </summary>
    private IReadOnlyCollection<JournalElement> FilteredElements { get; set; } = [];

    /// <summary>
    /// Recomputed on every read from the selected element's viewer links; an empty list when
    /// nothing is selected.
    /// </summary>
    private ImmutableList<Link> Attachments =>
        SelectedElement?.AggregatedViewerLinks.ToImmutableList() ?? ImmutableList<Link>.Empty;

    private bool ExpandDescription { get; set; }

    [Inject]
    private ILocalStorageService LocalStorageService { get; init; }

    private bool RoleAssignmentModalIsVisible { get; set; }

    [Parameter]
    public UserDto? CurrentUser { get; set; }

    private JournalElement? SelectedElement { get; set; }
    /// <summary>
    /// Guid.Empty when no element is selected; compared against each list entry to highlight the
    /// selected button.
    /// </summary>
    private Guid SelectedElementId => SelectedElement?.ElementId ?? Guid.Empty;

    /// <summary>
    /// Searched on every read; GoToNext and GoToPrevious treat -1 as not found and restart at index
    /// 0.
    /// </summary>
    private int SelectedElementIndex => FilteredElements.IndexOf(SelectedElement);

    /// <summary>
    /// Null until the task selection modal is confirmed; passed as-is to the role assignment modal.
    /// </summary>
    private HashSet<JournalElement>? SelectedTasks { get; set; }

    private bool TaskSelectModalIsVisible { get; set; }

    [Parameter]
    public string? ObjectListTitle { get; init; }

    [Parameter]
    public IReadOnlyCollection<JournalElement> Elements { get; init; } = [];

    [Parameter]
    public EventCallback<UiElement> OnOpenActionModal { get; init; }

    [Parameter]
    public Guid ParentElementId { get; init; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private IActionSubscriber ActionSubscriber { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Chooses how resource abbreviations are ordered inside one relation type group; role and
    /// group share a comparer. Unknown keys yield null, and OrderBy then falls back to the default
    /// string comparer.
    /// </summary>
    private static ComparerBase GetResourceComparer(string key)
    {
        return key switch
        {
            "role" => new RoleAndGroupComparer(),
            "group" => new RoleAndGroupComparer(),
            "inOut" => new InputOutputComparer(),
            "system" => new ApplicationComparer(),
            _ => null,
        };
    }

    protected override void OnInitialized()
    {
        // The action arrives from the store rather than from a UI event on this component, so
        // StateHasChanged is called explicitly to show the modal.
        ActionSubscriber.SubscribeToAction<ShowSelectTasksModalAction>(
            this,
            (_) =>
            {
                OpenTaskSelectionModal();
                StateHasChanged();
            }
        );

        base.OnInitialized();
    }

    public void Dispose()
    {
        // Removes every subscription registered with this instance as subscriber; without it the
        // handler would keep firing after disposal.
        ActionSubscriber.UnsubscribeFromAllActions(this);
    }

    /// <summary>
    /// Runs whenever the parent supplies parameters, so any selection the user made is replaced by
    /// the first element; an empty list leaves SelectedElement null.
    /// </summary>
    protected override void OnParametersSet()
    {
        // PERF: Do not use .Distinct(), because it uses EqualityComparer<JournalElement>.Default, that uses reference comparison
        FilteredElements = Elements.DistinctBy(x => x.ElementId).ToList().AsReadOnly();

        // Auto select first element
        SelectElement(FilteredElements.FirstOrDefault());
    }

    private ImmutableList<JournalElementRelation> GetResources()
    {
        // Drops user-type relations and keeps one relation per container, version and relation
        // value; with no selection the result is empty.
        var relations =
            SelectedElement
                ?.AggregatedRelations.Where(x => !Constants.IsUserType(x.Type))
                .DistinctBy(x => new
                {
                    x.ContainerId,
                    x.VersionId,
                    x.Relation,
                })
                .ToImmutableList() ?? ImmutableList<JournalElementRelation>.Empty;

        // Groups are ordered by their Type key using TypeComparer, so resource types appear in a
        // fixed order regardless of input order.
        var grouped = relations.GroupBy(x => x.Type).OrderBy(x => x.Key, new TypeComparer());
        var newList = new List<JournalElementRelation>();
        // Inside each group entries are sorted by the relation's abbreviation with the group's
        // comparer, ties broken by name, then appended so groups stay contiguous.
        foreach (var group in grouped)
        {
            newList.AddRange(
                group
                    .OrderBy(x => Constants.GetResourceAbbreviation(x.Relation), GetResourceComparer(group.Key))
                    .ThenBy(x => x.Name)
            );
        }

        return newList.ToImmutableList();
    }

    /// <summary>
    /// Builds a line like "state (date) | label version"; e.g. StateName "Released", a ValidFrom
    /// date and Version "3" give "Released (short date) | &lt;localized Journal_Version&gt; 3".
    /// Every part is optional, and no selection gives an empty string.
    /// </summary>
    private string GetVersionText()
    {
        if (SelectedElement is null)
        {
            return string.Empty;
        }

        var version = string.IsNullOrWhiteSpace(SelectedElement.StateName) ? string.Empty : SelectedElement.StateName;

        string? validFrom = null;
        // ValidFrom wins over ReleasedOn; the date is shown only when the date service returns a
        // value, formatted with the current culture's short date pattern ("d").
        if (SelectedElement.ValidFrom.HasValue)
        {
            validFrom = DateService.ToStorageTime(SelectedElement.ValidFrom) is { } validFromDate
                ? $" ({validFromDate.ToString("d")})"
                : string.Empty;
        }
        else if (SelectedElement.ReleasedOn?.Date.ToUniversalTime() is { } releasedOn)
        {
            // Reached only when ValidFrom is null and ReleasedOn has a value.
            validFrom = DateService.ToStorageTime(SelectedElement.ReleasedOn) is { } releasedOnDate
                ? $" ({releasedOnDate.ToString("d")})"
                : string.Empty;
        }

        // The localized version label is added only when Version is not blank, so a missing
        // revision leaves no trailing separator.
        var revision = string.IsNullOrWhiteSpace(SelectedElement?.Version)
            ? string.Empty
            : $" | {Localizer["Journal_Version"]} {SelectedElement?.Version}";

        return $"{version}{validFrom}{revision}";
    }

    private void GoToNext()
    {
        var count = FilteredElements.Count;
        // Wraps forward: with 5 elements and index 4, (4 + 1) % 5 = 0 selects the first element
        // again. With no match the first element is selected; the buttons are disabled below two
        // elements.
        var nextIndex = SelectedElementIndex == -1 ? 0 : (SelectedElementIndex + 1) % count;
        SelectElement(FilteredElements.ElementAtOrDefault(nextIndex));
    }

    private void GoToPrevious()
    {
        // With 5 elements and index 0, (0 - 1 + 5) % 5 = 4 wraps to the last element.
        var count = FilteredElements.Count;
        //add count and follow by % for support negative resoult
        var prevIndex = SelectedElementIndex == -1 ? 0 : (SelectedElementIndex - 1 + count) % count;
        SelectElement(FilteredElements.ElementAtOrDefault(prevIndex));
    }

    private void GoToSelected(Guid selectedElementId)
    {
        // An id not in the filtered list gives index -1 and the method returns, leaving the
        // selection unchanged.
        var currentIndex = FilteredElements.IndexOf(FilteredElements.FirstOrDefault(x => x.ElementId == selectedElementId));
        if (currentIndex < 0 || currentIndex >= FilteredElements.Count)
        {
            return;
        }

        SelectElement(FilteredElements.ElementAtOrDefault(currentIndex));
        // Called back from the detail modal through the dispatched action rather than from this
        // component's own event, so a re-render is requested explicitly.
        StateHasChanged();
    }

    private async Task OnRoleAssignmentModalConfirmedHandler(List<UserAction> userActions)
    {
        // Nothing is stored when there is no current user or the user's Id does not parse as a
        // Guid.
        if (CurrentUser == null || !Guid.TryParse(CurrentUser.Id, out var userGuid))
        {
            return;
        }

        // The "CurrentActions" entry is keyed by user id. It is read first, as the action center's
        // StoreChanges does, so other users' and earlier actions are kept beside this batch.
        var userActionsDictionary =
            await LocalStorageService.GetItemAsync<Dictionary<Guid, List<UserAction>>>("CurrentActions") ?? new();
        // Appends each user's new actions after any already stored for that user; e.g. stored
        // {A:[a1]} plus batch [a2 for A, b1 for B] becomes {A:[a1, a2], B:[b1]}.
        foreach (var actionsOfUser in userActions.GroupBy(x => x.UserId))
        {
            userActionsDictionary[actionsOfUser.Key] = [.. userActionsDictionary.GetValueOrDefault(actionsOfUser.Key) ?? [], .. actionsOfUser];
        }

        // The whole dictionary is written back, replacing the previous "CurrentActions" entry.
        await LocalStorageService.SetItemAsync("CurrentActions", userActionsDictionary);
    }

    private void OnRoleAssignmentModalVisibilityChangedHandler(bool isVisible)
    {
        RoleAssignmentModalIsVisible = isVisible;
    }

    /// <summary>
    /// Chains the two modals: the tasks chosen here become the Elements of the role assignment
    /// modal, which is then made visible.
    /// </summary>
    private void OnTaskSelectionModalConfirmedHandler(HashSet<JournalElement> journalElements)
    {
        SelectedTasks = journalElements;
        //for the role assignment modal
        OnRoleAssignmentModalVisibilityChangedHandler(true);
    }

    private void OnTaskSelectionModalVisibilityChangedHandler(bool isVisible)
    {
        TaskSelectModalIsVisible = isVisible;
    }

    /// <summary>
    /// availableElements is handed to the detail modal; selectAction, when given, receives the id
    /// of the element picked there.
    /// </summary>
    private void OpenDetailsModal(
        Guid elementId,
        ICollection<IDetailElement> availableElements,
        Action<Guid> selectAction = null
    )
    {
        // Don't try to open the details modal if the selected nested elementId reference is empty
        if (elementId == Guid.Empty)
        {
            return;
        }

        // The modal reports a picked element; only its ElementId is forwarded, and a null
        // selectAction makes the pick a no-op here.
        Dispatcher.Dispatch(
            new OpenDetailModalAction(
                elementId,
                availableElements,
                elm => selectAction?.Invoke(elm.ElementId),
                null
            )
        );
    }

    private void OpenTaskSelectionModal()
    {
        TaskSelectModalIsVisible = true;
    }

    /// <summary>
    /// The only place the selection changes; null is accepted and renders an empty details pane.
    /// </summary>
    private void SelectElement(JournalElement element)
    {
        SelectedElement = element;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TaskSelectionModalComponent>(0);
        builder.AddComponentParameter(1, "IsVisible", TaskSelectModalIsVisible);
        builder.AddComponentParameter(
            2,
            "OnVisibilityChanged",
            EventCallback.Factory.Create<bool>(this, OnTaskSelectionModalVisibilityChangedHandler)
        );
        builder.AddComponentParameter(
            3,
            "OnModalConfirmed",
            EventCallback.Factory.Create<HashSet<JournalElement>>(this, OnTaskSelectionModalConfirmedHandler)
        );
        // The task modal gets all Elements, not the de-duplicated FilteredElements, so repeated
        // element ids can appear there.
        builder.AddComponentParameter(4, "Tasks", Elements.ToImmutableList());
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\r\n");

        builder.OpenComponent<RoleAssignmentModalComponent>(6);
        builder.AddComponentParameter(7, "IsVisible", RoleAssignmentModalIsVisible);
        builder.AddComponentParameter(
            8,
            "OnVisibilityChanged",
            EventCallback.Factory.Create<bool>(this, OnRoleAssignmentModalVisibilityChangedHandler)
        );
        builder.AddComponentParameter(
            9,
            "OnModalConfirmed",
            EventCallback.Factory.Create<List<UserAction>>(this, OnRoleAssignmentModalConfirmedHandler)
        );
        builder.AddComponentParameter(10, "ParentProcessId", ParentElementId);
        // May be null before any task selection has been confirmed.
        builder.AddComponentParameter(11, "Elements", SelectedTasks);
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\r\n");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "grid grid-cols-4 gap-4");

        // Element list
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "data-id", "FlowContainer");
        builder.AddAttribute(17, "class", "h-full relative col-span-4 lg:col-span-1 overflow-hidden");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "data-id", "FlowHeaderContainer");
        builder.AddAttribute(
            20,
            "class",
            "flex items-center justify-between bg-white rounded-t-lg p-2 border-b border-trueGray-200"
        );
        builder.OpenElement(21, "p");
        builder.AddAttribute(22, "class", "font-bold pl-1");
        builder.AddContent(23, ObjectListTitle);
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n            ");
        builder.OpenComponent<PreviousNextButtons>(25);
        builder.AddComponentParameter(26, "OnPreviousClicked", EventCallback.Factory.Create(this, GoToPrevious));
        builder.AddComponentParameter(27, "OnNextClicked", EventCallback.Factory.Create(this, GoToNext));
        // Both cycling buttons are disabled with fewer than two elements, where cycling would
        // change nothing.
        builder.AddComponentParameter(28, "IsNextDisabled", FilteredElements.Count < 2);
        builder.AddComponentParameter(29, "IsPreviousDisabled", FilteredElements.Count < 2);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(30, "\r\n        ");

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "relative lg:h-[calc(100%-45px)] rounded-b-lg overflow-hidden");
        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "data-id", "FlowElementsContainer");
        builder.AddAttribute(
            35,
            "class",
            "max-h-28 lg:max-h-[none] lg:absolute lg:inset-0 divide-y divide-trueGray-200 overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full"
        );
        // Sequence numbers repeat on every iteration with no @key, so buttons are matched to
        // elements by position when the list changes.
        foreach (var element in FilteredElements)
        {
            var isSelected = SelectedElementId == element.ElementId;

            builder.OpenElement(36, "button");
            // The data-id uses VersionId, while selection and de-duplication use ElementId.
            builder.AddAttribute(37, "data-id", $"element-{element.VersionId}");
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(
                39,
                "class",
                "bg-white last:rounded-b-lg w-full text-left space-x-1 relative cursor-pointer px-2 py-2 hover:bg-trueGray-100 transition-colors text-sm truncate "
                    + (isSelected ? "bg-blue-100 hover:bg-blue-100 text-blue-600 font-semibold" : "")
            );
            // Each button's handler captures that iteration's element, so clicking selects exactly
            // the element it shows.
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectElement(element)));

            builder.OpenComponent<PopperTooltip>(41);
            builder.AddComponentParameter(42, "ForceShow", true);
            builder.AddAttribute(
                43,
                "Reference",
                (RenderFragment)(
                    reference =>
                    {
                        reference.OpenElement(44, "i");
                        // The icon class comes from BpmnType, falling back to Type, lowercased;
                        // e.g. Type "Task" with no BpmnType gives "sy-task-icon". Selected entries
                        // are tinted blue.
                        reference.AddAttribute(
                            45,
                            "class",
                            $"fak text-lg fa-fw sy-icon sy-{(element.BpmnType ?? element.Type).ToLower()}-icon "
                                + (isSelected ? "text-blue-600" : "text-trueGray-500")
                        );
                        reference.CloseElement();
                    }
                )
            );
            // The tooltip shows the element's type name next to the icon.
            builder.AddAttribute(46, "ToolTip", (RenderFragment)(toolTip => toolTip.AddContent(47, element.TypeName)));
            builder.CloseComponent();
            builder.AddMarkupContent(48, "\r\n                        ");

            builder.OpenElement(49, "span");
            builder.AddContent(50, element.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(51, "\r\n\r\n    ");

        // Details of the selected element
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "col-span-4 lg:col-span-3 bg-white rounded-lg p-4 flex flex-col h-[max-content]");

        builder.OpenElement(54, "div");
        builder.AddAttribute(
            55,
            "class",
            "border-b border-trueGray-200 pb-4 mb-6 flex gap-4 items-start 2xl:items-center justify-between"
        );
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class");
        builder.OpenElement(58, "p");
        builder.AddAttribute(59, "class", "font-bold text-lg leading-none mb-1");
        // Name, type tag and version text are all blank when nothing is selected.
        builder.AddContent(60, SelectedElement?.Name);
        builder.CloseElement();
        builder.AddMarkupContent(61, "\r\n                ");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "flex items-center gap-2");
        builder.OpenComponent<Tag>(64);
        builder.AddComponentParameter(65, "Title", SelectedElement?.TypeName);
        builder.AddComponentParameter(66, "Color", "blue");
        builder.AddComponentParameter(67, "HoverTitle", SelectedElement?.TypeName);
        builder.CloseComponent();
        builder.AddMarkupContent(68, "\r\n                    ");
        builder.OpenElement(69, "span");
        builder.AddAttribute(70, "class", "block text-sm text-trueGray-500");
        builder.AddContent(71, GetVersionText());
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(72, "\r\n            ");

        builder.OpenComponent<DetailsNavigationComponent>(73);
        builder.AddComponentParameter(74, "SelectedElement", SelectedElement);
        builder.AddComponentParameter(75, "ParentElementId", ParentElementId);
        // Opening a detail modal from navigation offers all Elements as detail elements, and a
        // selection made in the modal moves this list's selection through GoToSelected.
        builder.AddComponentParameter(
            76,
            "OnOpenDetailsModal",
            EventCallback.Factory.Create<Guid>(
                this,
                elementId =>
                    OpenDetailsModal(
                        elementId,
                        Elements.Select<JournalElement, IDetailElement>(e => e.ToDetailElement()).ToList(),
                        GoToSelected
                    )
            )
        );
        // Forwards the parent's callback unchanged so action requests from the navigation reach
        // the parent.
        builder.AddComponentParameter(77, "OnOpenActionModal", EventCallback.Factory.Create<UiElement>(this, OnOpenActionModal));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(78, "\r\n        ");

        builder.OpenElement(79, "article");
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "grid gap-6 xl:grid-cols-3");

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "xl:col-span-2");
        builder.OpenComponent<DetailsDescriptionComponent>(84);
        builder.AddComponentParameter(85, "SelectedElement", SelectedElement);
        builder.AddComponentParameter(86, "ExpandDescription", ExpandDescription);
        // Toggling goes through an EventCallback, which re-renders this component so the
        // description child gets the new flag.
        builder.AddComponentParameter(
            87,
            "OnToggleExpandDescription",
            EventCallback.Factory.Create(this, () => ExpandDescription = !ExpandDescription)
        );
        builder.CloseComponent();
        builder.AddMarkupContent(88, "\r\n                    ");
        builder.OpenComponent<DetailsAttachmentsComponent>(89);
        // Attachments is rebuilt on each render from the current selection.
        builder.AddComponentParameter(90, "Attachments", Attachments);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(91, "\r\n                ");

        builder.OpenElement(92, "div");
        builder.AddAttribute(
            93,
            "class",
            "pt-6 border-t border-trueGray-200 xl:pl-6 xl:pt-0 xl:border-t-0 xl:border-l overflow-hidden"
        );
        builder.OpenComponent<DetailsResourceComponent>(94);
        // Resources are regrouped and sorted on every render of this component.
        builder.AddComponentParameter(95, "Resources", GetResources());
        // Detail modals opened from resources get the clicked relation list as available elements
        // and no selection callback, so picking there does not change this list's selection.
        builder.AddComponentParameter(
            96,
            "OnOpenDetailsModal",
            EventCallback.Factory.Create<(Guid, ImmutableList<JournalElementRelation>)>(
                this,
                args => OpenDetailsModal(args.Item1, args.Item2.ConvertAll<IDetailElement>(e => e.ToDetailElement()), null)
            )
        );
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
