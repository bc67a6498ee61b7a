/*
 * Renders the clickable header bar of one view grouping. It shows an icon, the grouping's display
 * name with its item count, an optional description, and a chevron toggle with a localized
 * tooltip. The header does not change open state itself. A click raises OnOpened with the opposite
 * of Grouping.IsOpen, and the parent is expected to update the grouping and re-render. Only then
 * do the chevron rotation and the tooltip text change.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;

namespace Evvitor.Base.Components.ProcessJourney.Components.GridCards;

public class GridCardsHeader : ComponentBase
{
    [Parameter] public IViewGrouping Grouping { get; init; }
    [Parameter] public EventCallback<bool> OnOpened { get; set; }
    
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    
    /// <summary>
    /// Sends the requested new state, not a toggle command. If IsOpen is true, the parent receives
    /// false. The returned task is not awaited.
    /// </summary>
    private void ShowHideGroup()
    {
        OnOpened.InvokeAsync(!Grouping.IsOpen);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The group's Name makes up the data-id, so each header gets a distinct hook as long as
        // group names differ.
        builder.AddAttribute(1, "data-id", "showHideGroup-" + Grouping.Group.Name);
        builder.AddAttribute(2, "class", "flex justify-between items-center pl-4 pr-2 py-1 bg-white w-full cursor-pointer");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowHideGroup));

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "sticky left-4 flex gap-x-2");
        builder.AddMarkupContent(6, "<i data-id=\"typeIcon\" class=\"sy-orgunit-icon sy-orgunit-fg-dark\"></i>\r\n        ");

        builder.OpenElement(7, "label");
        builder.AddAttribute(8, "class", "flex flex-col font-semibold text-trueGray-800");

        builder.OpenComponent<PopperTooltip>(9);
        builder.AddComponentParameter(10, "ReferenceClasses", "truncate");
        builder.AddAttribute(11, "Reference", (RenderFragment)(nameBuilder =>
        {
            nameBuilder.OpenElement(12, "span");
            nameBuilder.AddContent(13, Grouping.DisplayName);
            nameBuilder.AddMarkupContent(14, "\r\n                        ");
            nameBuilder.OpenElement(15, "span");
            nameBuilder.AddAttribute(16, "class", "text-trueGray-500 text-xs");
            nameBuilder.AddMarkupContent(17, "\r\n                           (");
            // The count comes from Grouping.Count() and is re-evaluated on every render, inside
            // the tooltip's reference fragment.
            nameBuilder.AddContent(18, Grouping.Count());
            nameBuilder.AddMarkupContent(19, ")\r\n                        ");
            nameBuilder.CloseElement();
            nameBuilder.CloseElement();
        }));
        builder.AddAttribute(20, "ToolTip", (RenderFragment)(tooltipBuilder => tooltipBuilder.AddContent(21, Grouping.DisplayName)));
        builder.CloseComponent();

        builder.AddMarkupContent(22, "\r\n            ");

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "h-5");
        builder.OpenElement(25, "p");
        builder.AddAttribute(26, "class", "font-normal text-trueGray-500 text-sm");
        // A null group or a blank description renders as an empty paragraph. The fixed-height h-5
        // wrapper keeps headers the same height with or without a description.
        var description = Grouping?.Group?.Description;
        builder.AddContent(27, string.IsNullOrWhiteSpace(description) ? "" : description);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(28, "\r\n    ");

        // This second tooltip wraps only the chevron. It receives ForceShow set to true and sticky
        // right-aligned reference classes.
        builder.OpenComponent<PopperTooltip>(29);
        builder.AddComponentParameter(30, "ForceShow", true);
        builder.AddComponentParameter(31, "ReferenceClasses", "sticky right-2");
        builder.AddAttribute(32, "Reference", (RenderFragment)(toggleBuilder =>
        {
            toggleBuilder.OpenElement(33, "div");
            toggleBuilder.AddAttribute(34, "class", "sticky right-2 flex flex-shrink-0 w-7 h-7 items-center justify-center bg-black/10 backdrop-blur-sm rounded-sm");
            toggleBuilder.OpenElement(35, "i");
            // The down chevron is rotated by 180 degrees while the group is open, so it points up.
            toggleBuilder.AddAttribute(36, "class", "fas fa-chevron-down fa-sm " + (Grouping.IsOpen ? "-rotate-180" : ""));
            toggleBuilder.CloseElement();
            toggleBuilder.CloseElement();
        }));
        // The tooltip names the action a click would take: Journey_Close while open, Journey_Open
        // while closed.
        builder.AddAttribute(37, "ToolTip", (RenderFragment)(tooltipBuilder =>
            tooltipBuilder.AddContent(38, Grouping.IsOpen ? Localizer["Journey_Close"].Value : Localizer["Journey_Open"].Value)));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
