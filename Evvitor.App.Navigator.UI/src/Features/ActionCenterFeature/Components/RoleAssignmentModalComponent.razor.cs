/*
 * Shows a modal dialog that lists the distinct responsible roles of the given journal elements and
 * lets the user pick a person for each role in a grid. Each RoleMappingComponent row reports picks
 * through OnInput, which appends them to _executiveRoleMapping. Confirm turns these picks into one
 * UserAction per element whose first responsible role has a user, hands the list to
 * OnModalConfirmed, clears the picks and asks the parent to hide the dialog. Visibility belongs to
 * the parent: the component only reads IsVisible and requests changes through OnVisibilityChanged.
 */
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using State = Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models.State;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
public class RoleAssignmentModalComponent : ComponentBase
{
    [Inject] private IDateService DateService { get; set; } = null!;

    [Inject] private INavigationService NavigationService { get; set; } = null!;
    
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    
    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = null!;
    
    /// <summary>
    /// Elements to be mapped, those should be executives.
    /// </summary>
    [Parameter]
    public HashSet<JournalElement> Elements { get; set; } = new();

    /// <summary>
    /// When this is false, BuildRenderTree emits nothing. Close and Confirm never set it; they only
    /// ask the parent through OnVisibilityChanged.
    /// </summary>
    [Parameter] public bool IsVisible { get; set; } = default(bool);

    /// <summary>
    /// Roles that are involed in passed elements.
    /// </summary>
    public IEnumerable<JournalElementRelation> Roles =>
        Elements.SelectMany(t => GetAllAggregatedRoles(t)).DistinctBy(t => t.ElementId);

    /// <summary>
    /// Executive roles of assigned users.
    /// </summary>
    private readonly List<RoleAssignment> _executiveRoleMapping = new();

    public bool ShowAsInline { get; set; } = false;

    /// <summary>
    /// Invoked after user completed step.
    /// </summary>
    [Parameter]
    public EventCallback<List<UserAction>> OnModalConfirmed { get; init; }

    public EventCallback<List<UserRef>> OnUsersChanged { get; init; }
    
    [Parameter] public EventCallback<bool> OnVisibilityChanged { get; init; }

    [Parameter] public Guid ParentProcessId { get; set; }

    private static IEnumerable<JournalElementRelation> GetAllAggregatedRoles(JournalElement element)
    {
        return element.GetAggregatedRelatedElements("responsibleRole");
    }

    private void Close()
    {
        // This only requests hiding. Unlike Confirm, it leaves _executiveRoleMapping untouched, so
        // earlier picks still count at the next Confirm.
        OnVisibilityChanged.InvokeAsync(false);
    }

    private void Confirm()
    {
        // One id is shared by every action created in this confirm, grouping them as one process
        // instance, while each action gets its own Id.
        var processInstanceId = Guid.NewGuid();
        var userActions = new List<UserAction>();

        foreach (var element in Elements)
        {
            // Only the element's first responsible role decides the assignee; further roles on the
            // same element are not consulted.
            var executeRoleOfTask = GetAllAggregatedRoles(element).FirstOrDefault()?.ElementId;

            // FindLast makes the latest pick win: picking A and then B for role R yields B.
            var user = _executiveRoleMapping.FindLast(erm => erm.AssignedRole == executeRoleOfTask!)?.User;

            // Elements whose role has no pick are skipped, so the result may be shorter than
            // Elements, or empty.
            if (user is not null)
            {
                // Each action starts now and is due 14 days later, both converted from local time
                // to UTC. It is tied to ParentProcessId and begins as NotStarted with Low
                // priority.
                userActions.Add(new UserAction
                {
                    DefinitionId = element.ContainerId,
                    Description = element.Description,
                    DueDate = DateTime.Now.AddDays(14).ToUniversalTime(),
                    StartDate = DateTime.Now.ToUniversalTime(),
                    Id = Guid.NewGuid(),
                    Name = element.Name,
                    ProcessDefinitionId = ParentProcessId,
                    ProcessInstanceId = processInstanceId,
                    State = State.NotStarted,
                    Priority = Priority.Low,
                    UserId = user.UserId
                });
            }
        }

        // Clearing the picks here keeps choices from this confirm out of the next one.
        _executiveRoleMapping.Clear();

        // A copy of the list is passed on, and the confirmed actions are reported before the hide
        // request.
        OnModalConfirmed.InvokeAsync(userActions.ToList());
        OnVisibilityChanged.InvokeAsync(false);
    }

    private void OnInput(RoleAssignment input)
    {
        // Every input is appended, even for a role already picked, so earlier choices stay in the
        // list behind the newer one.
        _executiveRoleMapping.Add(input);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A hidden dialog renders an empty tree, so the grid and its RoleMappingComponent children
        // are removed and built anew the next time it is shown.
        if (!IsVisible)
        {
            return;
        }

        // This is the full-screen dialog wrapper. The markup added next is a semi-transparent
        // backdrop, and the nested divs center the white panel.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fixed inset-0 overflow-y-auto overscroll-contain z-10");
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");
        builder.AddMarkupContent(5, "<div data-id=\"detailmodal-close\" class=\"fixed inset-0 bg-black bg-opacity-25 transition-opacity\"></div>");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "relative min-h-screen flex items-start justify-center py-14 px-4");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "relative bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-y-auto shadow-xl transition-all my-8 w-full sm:max-w-lg md:max-w-2xl lg:max-w-3xl sm:p-6");

        // Header with title and close button
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "mb-4 flex items-center justify-between");
        builder.OpenElement(12, "h3");
        builder.AddAttribute(13, "class", "text-lg font-bold text-trueGray-800");
        builder.AddAttribute(14, "id", "modal-title");
        builder.AddContent(15, Localizer["RoleAssignmentComponent_EnterResponsibles"].Value);
        builder.CloseElement();
        // The header close button only calls Close. Sequence numbers are fixed literals so Blazor
        // can match elements across renders.
        builder.OpenElement(17, "button");
        builder.AddAttribute(18, "type", "button");
        builder.AddAttribute(19, "class", "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddMarkupContent(21, "<i class=\"fas fa-xmark translate-y-[1px]\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        // Grid of roles and their responsibles
        builder.OpenComponent<BasicDataGrid<JournalElementRelation>>(23);
        // Records is Roles, so each distinct role becomes one grid row.
        builder.AddComponentParameter(24, "Records", Roles);
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(columns =>
        {
            columns.OpenComponent<BasicDataGridColumn<JournalElementRelation>>(26);
            columns.AddComponentParameter(27, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(28, "label");
                header.AddAttribute(29, "class", "text-left text-sm font-semibold ml-1");
                header.AddContent(30, Localizer["RoleAssignmentComponent_ColumnHeader_Role"].Value);
                header.CloseElement();
            }));
            // The first column shows the role's name.
            columns.AddComponentParameter(31, "CellTemplate", (RenderFragment<JournalElementRelation>)(context => cell =>
            {
                cell.OpenElement(32, "div");
                cell.AddAttribute(33, "class", "flex flex-col gap-2 text-sm text-trueGray-500");
                cell.OpenElement(34, "div");
                cell.AddAttribute(35, "class", "flex items-center justify-between");
                cell.OpenElement(36, "span");
                cell.AddContent(37, context.Name);
                cell.CloseElement();
                cell.CloseElement();
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<BasicDataGridColumn<JournalElementRelation>>(39);
            columns.AddComponentParameter(40, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(41, "label");
                header.AddAttribute(42, "class", "text-left text-sm font-semibold ml-1");
                header.AddContent(43, Localizer["RoleAssignmentComponent_ColumnHeader_Responsible"].Value);
                header.CloseElement();
            }));
            columns.AddComponentParameter(44, "CellTemplate", (RenderFragment<JournalElementRelation>)(context => cell =>
            {
                // Each row's RoleMappingComponent gets the role's ElementId and reports picks
                // through OnInput. Confirm later matches picks to elements by AssignedRole.
                cell.OpenComponent<RoleMappingComponent>(45);
                cell.AddComponentParameter(46, "ExecutiveRoleId", context.ElementId);
                cell.AddComponentParameter(47, "OnMappingInput", EventCallback.Factory.Create<RoleAssignment>(this, OnInput));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();

        // Footer buttons
        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "mt-5 sm:mt-4 sm:flex sm:flex-row-reverse");
        builder.OpenElement(51, "button");
        builder.AddAttribute(52, "type", "button");
        // Ok runs Confirm, which also hides the dialog; the localized button below only closes it.
        builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
        builder.AddAttribute(54, "class", "btn btn--white w-full sm:w-auto sm:ml-3");
        builder.AddContent(55, "Ok");
        builder.CloseElement();
        builder.OpenElement(57, "button");
        builder.AddAttribute(58, "type", "button");
        builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(60, "class", "btn btn--white w-full sm:w-auto sm:ml-3");
        builder.AddContent(61, Localizer["Dialog_Close"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // These close the panel, the centering wrapper and the outer dialog div, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
