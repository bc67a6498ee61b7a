/*
 * Renders a role grouping as a stack of lines, each pairing a property short-key badge with a role
 * name. The injected ordering service decides how many lines there are and which role id and
 * property belong to each line index. The grouping then resolves the role and supplies the
 * property's short key and display name. Clicking a role name goes through ClickRole, which raises
 * OnRoleClicked with the role's element id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ProcessJourney.Models.DataGroups;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.ProcessJourney.Services;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Service.Search.Models.Documents;
namespace Evvitor.Base.Components.ProcessJourney.Components.Groups;

public class RoleGroupComponent : ComponentBase
{
    [Parameter] [EditorRequired] public RoleGrouping Group { get; init; } = default!;

    [Inject] private IViewGroupingOrderService ViewGroupingOrderService { get; init; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Parameter] public EventCallback<Guid> OnRoleClicked { get; init; } = EventCallback<Guid>.Empty;

    /// <summary>
    /// Converts the clicked reference to its element id before raising the callback, so listeners
    /// receive a Guid rather than the reference.
    /// </summary>
    private async Task ClickRole(RelatedElementRef relatedElementRef)
    {
        await OnRoleClicked.InvokeAsync(relatedElementRef.GetElementId());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-white w-full pb-2 pt-4");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "space-y-2");
        // The line count is requested from the service again on every loop check.
        for (var lineIndex = 0; lineIndex < ViewGroupingOrderService.GetTotalNumberOfLines(Group); lineIndex++)
        {
            // Declared inside the loop body, so each render fragment below captures this line's
            // role and property. Those fragments run later, when PopperTooltip renders, and still
            // see the right values.
            var (roleId, property) = ViewGroupingOrderService.GetLineInformation(Group, lineIndex);
            var role = Group.GetRole(roleId);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "relative flex items-center justify-center h-6 gap-2");
            // A horizontal divider laid behind the line; the badges sit above it through their
            // z-[1] class.
            builder.AddMarkupContent(6, "<div class=\"h-px bg-trueGray-200 absolute inset-0 m-auto\"></div>");
            // A line whose role id resolves to null still renders, but only as the bare divider.
            if (role != null)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "relative z-[1] text-sm w-5 h-5 rounded bg-trueGray-200 text-trueGray-500 font-medium inline-flex items-center justify-center");
                builder.OpenComponent<PopperTooltip>(9);
                builder.AddComponentParameter(10, "ReferenceClasses", "truncate");
                // The short-key tooltip is forced visible, while the role-name tooltip below keeps
                // PopperTooltip's default behaviour.
                builder.AddComponentParameter(11, "ForceShow", true);
                builder.AddComponentParameter(12, "Reference", (RenderFragment)(referenceBuilder =>
                {
                    referenceBuilder.OpenElement(13, "span");
                    referenceBuilder.AddAttribute(14, "data-id", "roleshortkey-" + role.VersionId);
                    referenceBuilder.AddContent(15, Group.GetPropertyShortKey(property));
                    referenceBuilder.CloseElement();
                }));
                builder.AddComponentParameter(16, "ToolTip", (RenderFragment)(toolTipBuilder =>
                {
                    toolTipBuilder.AddContent(17, Group.GetPropertyDisplayName(property));
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(18, "\r\n                    ");
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", " relative z-[1] px-2 text-sm w-auto h-5 rounded bg-yellow-100 text-yellow-700 font-medium inline-flex items-end justify-center gap-1 overflow-hidden");
                builder.OpenComponent<PopperTooltip>(21);
                builder.AddComponentParameter(22, "ReferenceClasses", "truncate");
                builder.AddComponentParameter(23, "Reference", (RenderFragment)(referenceBuilder =>
                {
                    referenceBuilder.OpenElement(24, "span");
                    // Created with this as receiver so the component re-renders once the callback
                    // completes.
                    referenceBuilder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ClickRole(role)));
                    referenceBuilder.AddAttribute(26, "class", "cursor-pointer");
                    referenceBuilder.AddAttribute(27, "data-id", "rolename-" + role.VersionId);
                    referenceBuilder.AddContent(28, role.Name);
                    referenceBuilder.CloseElement();
                }));
                builder.AddComponentParameter(29, "ToolTip", (RenderFragment)(toolTipBuilder =>
                {
                    toolTipBuilder.AddContent(30, role.Name);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }
}
