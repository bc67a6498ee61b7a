/*
 * Renders up and down arrow buttons, each with a tooltip, for the element at ElementIndex in
 * ElementsList. The list belongs to the parent: a click builds a reordered copy and hands it back
 * through ElementsListChanged. The up button is hidden for the first element and the down button
 * for the last, which keeps every move within the list's bounds.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Base.Components;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Shared.Widgets;

[Authorize]
public class WidgetOrderButtonsComponent<TRecord> : ComponentBase
{
    private enum MoveDirection { Up, Down }

    [Parameter, EditorRequired]
    public int ElementIndex { get; init; }

    [Parameter, EditorRequired]
    public ImmutableArray<TRecord> ElementsList { get; init; }

    [Parameter, EditorRequired]
    public EventCallback<ImmutableArray<TRecord>> ElementsListChanged { get; init; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    private int ElementsCount
        => ElementsList.Length;

    /// <summary>
    /// Works on a mutable copy, so ElementsList itself is never changed. Example with [A, B, C] at
    /// index 1: up removes B to get [A, C], then inserts it at 0, giving [B, A, C]. Down removes B,
    /// then inserts it at 2, giving [A, C, B].
    /// </summary>
    private async Task MoveElement(MoveDirection direction, int indexToChange)
    {
        var modifiedList = new List<TRecord>(ElementsList);

        modifiedList.RemoveAt(indexToChange);
        modifiedList.Insert(direction == MoveDirection.Up ? indexToChange - 1 : indexToChange + 1, ElementsList[indexToChange]);

        await ElementsListChanged.InvokeAsync(modifiedList.ToImmutableArray());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "flex items-center justify-end text-trueGray-400");

        // An element at index 0 cannot move up, so no up button is rendered for it.
        if (ElementIndex > 0)
        {
            RenderMoveButton(builder, 2, MoveDirection.Up, "pb-2 mr-2", "moveElementUp", "fas fa-arrow-up", "WidgetOrderConfiguration_MoveUp");
        }

        // The down button appears only when a next element exists, so the insert index in
        // MoveElement never exceeds the list length.
        if (ElementIndex + 1 < ElementsCount)
        {
            // Each button uses its base sequence number plus offsets 0 to 11, so base values 2 and
            // 14 give the separate ranges 2 to 13 and 14 to 25.
            RenderMoveButton(builder, 14, MoveDirection.Down, "pb-2 mr-1", "moveElementDown", "fas fa-arrow-down", "WidgetOrderConfiguration_MoveDown");
        }

        builder.CloseElement();
    }

    private void RenderMoveButton(RenderTreeBuilder builder, int sequence, MoveDirection direction, string spacingClass, string dataIdPrefix, string iconClass, string toolTipKey)
    {
        builder.OpenComponent<PopperTooltip>(sequence);
        builder.AddComponentParameter(sequence + 1, "ReferenceClasses", "flex flex-1");
        builder.AddComponentParameter(sequence + 2, "ForceShow", true);
        builder.AddAttribute(sequence + 3, "Reference", (RenderFragment)(reference =>
        {
            reference.OpenElement(sequence + 4, "span");
            reference.AddAttribute(sequence + 5, "class", spacingClass);
            reference.OpenElement(sequence + 6, "button");
            // Includes the index in the data-id, e.g. "moveElementDown-3", so each row's buttons
            // can be told apart.
            reference.AddAttribute(sequence + 7, "data-id", $"{dataIdPrefix}-{ElementIndex}");
            // The lambda reads ElementIndex when the click happens, not when the button was
            // rendered.
            reference.AddAttribute(sequence + 8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MoveElement(direction, ElementIndex)));
            reference.AddAttribute(sequence + 9, "class", iconClass);
            reference.CloseElement();
            reference.CloseElement();
        }));
        builder.AddAttribute(sequence + 10, "ToolTip", (RenderFragment)(toolTip =>
        {
            // The tooltip text is looked up by the resource key passed in for each direction.
            toolTip.AddContent(sequence + 11, Localizer[toolTipKey]);
        }));
        builder.CloseComponent();
    }
}
