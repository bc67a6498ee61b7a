/*
 * Renders a modal dialog for viewing and editing one UserAction, building its whole render tree in
 * C#. The parent supplies the action, the list of known users and two callbacks. OnParametersSet
 * copies Action into EditedAction, the type, priority and state dropdowns replace EditedAction
 * with modified copies, the Save button hands EditedAction to OnUpdate, and the close and Cancel
 * buttons only invoke OnClose. BuildRenderTree opens the dialog wrappers and then calls the
 * section builders in a fixed order, and each builder must leave the element nesting balanced. The
 * header, responsible person and involved users are read from the unchanged Action, so they do not
 * show edits until the parent passes a new Action.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using State = Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models.State;

namespace Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;

[Authorize]
public class ActionModalComponent: ComponentBase
{
    /// <summary>
    /// Shared CSS class lists. They are used as attribute values, and IconButtonClass and TermClass
    /// are also concatenated into raw markup strings inside double-quoted class attributes, so none
    /// of these values may contain a double quote.
    /// </summary>
    private const string IconButtonClass = "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400";
    private const string TermClass = "text-sm font-medium text-trueGray-500";
    private const string RowClass = "py-1 sm:grid sm:grid-cols-3 sm:gap-4 sm:items-center";
    private const string ValueClass = "mt-1 text-sm text-trueGray-800 sm:mt-0 sm:col-span-2";
    private const string SelectButtonClass = "overflow-hidden pl-3 pr-10 py-1.5 text-left bg-white relative w-full border border-trueGray-300 rounded shadow-sm cursor-default focus:outline-none focus-within:ring-1 focus-within:ring-trueGray-400 focus-within:border-trueGray-400 sm:text-sm";
    /// <summary>
    /// Raw HTML fragments passed to AddMarkupContent are inserted as-is, without encoding. They
    /// must stay well-formed, and a change here alters every element that reuses them.
    /// </summary>
    private const string SelectChevron = "<span class=\"absolute inset-y-0 right-0 flex items-center pr-3 pointer-events-none text-trueGray-500\"><i class=\"fas fa-chevron-down\"></i></span>";
    private const string ListClass = "w-full max-w-sm max-h-80 overflow-y-auto overscroll-contain";
    private const string ListItemClass = "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors";
    private const string AttachmentClass = "py-1.5 px-2 text-trueGray-500 flex justify-between items-center border rounded text-sm border-trueGray-200";
    private const string AttachmentMenuButton = "<button type=\"button\" class=\"text-trueGray-400 flex items-center justify-center text-center w-5 h-5 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400\"><i class=\"fas fa-ellipsis-v\"></i></button>";
    /// <summary>
    /// This fragment carries its own dd cell. The start and due date rows therefore open only a dt
    /// and add this constant as the whole value cell.
    /// </summary>
    private const string DateInput = "<dd class=\"mt-1 text-sm text-trueGray-800 sm:mt-0 sm:col-span-2\"><input type=\"date\" class=\"overflow-hidden pl-3 pr-2 py-1 border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm cursor-default focus:outline-none focus-within:ring-1 focus-within:ring-trueGray-400 focus-within:border-trueGray-400 text-sm\"></dd>";

    /// <summary>
    /// The framework assigns injected properties before the first lifecycle method runs. The null!
    /// initializer only silences the nullable warning for the time before injection.
    /// </summary>
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// The defaults keep the component renderable when the parent omits a parameter. AllUsers
    /// starts as an empty, non-default ImmutableArray, which can be enumerated, whereas enumerating
    /// a default ImmutableArray throws.
    /// </summary>
    [Parameter] public UserAction Action { get; init; } = new();
    [Parameter] public ImmutableArray<UserRef> AllUsers { get; init; } = ImmutableArray.Create<UserRef>();
    /// <summary>
    /// An unset EventCallback has no delegate, and invoking it does nothing. Close and Save
    /// therefore complete without effect when the parent does not handle them.
    /// </summary>
    [Parameter] public EventCallback OnClose { get; init; }
    [Parameter] public EventCallback<UserAction> OnUpdate { get; init; }

    /// <summary>
    /// Looks up the responsible user by Action.UserId and yields null when no user matches or
    /// AllUsers is empty. If ids repeat, the first match wins. The lookup is recomputed on every
    /// access.
    /// </summary>
    private UserRef? AssignedTo => AllUsers.FirstOrDefault(x => Action.UserId ==  x.UserId);
    /// <summary>
    /// This is the working copy that the dropdowns change and Save sends. Each edit uses a
    /// with-expression that builds a new instance, so Action itself is never modified.
    /// </summary>
    private UserAction EditedAction { get; set; } = null!;

    /// <summary>
    /// Returns the users whose ids appear in Action.InvolvedUserIds, in AllUsers order. Ids with no
    /// matching user are dropped. The query is lazy and is re-evaluated each time the involved list
    /// renders.
    /// </summary>
    private IEnumerable<UserRef> Involved => AllUsers.Where(x => Action.InvolvedUserIds.Contains(x.UserId));

    /// <summary>
    /// Enum.GetValues returns every declared member sorted by underlying value, which fixes the
    /// order of the dropdown entries. Adding a member to Priority, State or ActionType adds an
    /// entry and needs a matching localization key.
    /// </summary>
    private static IEnumerable<Priority> GetPriorities() => Enum.GetValues<Priority>();
    private static IEnumerable<State> GetStates() => Enum.GetValues<State>();
    private static IEnumerable<ActionType> GetTypes() => Enum.GetValues<ActionType>();

    protected override void OnParametersSet()
    {
        // This runs on first render and every time the parent sets parameters. Pending dropdown
        // changes are therefore replaced by the incoming Action whenever the parent re-renders
        // this component.
        EditedAction = Action;
        base.OnParametersSet();
    }

    /// <summary>
    /// Only reports the close request; the parent decides whether to remove the modal. Unsaved
    /// changes in EditedAction are not passed along.
    /// </summary>
    private async Task Close()
    {
        await OnClose.InvokeAsync();
    }

    /// <summary>
    /// Hands the current working copy to the parent without closing the modal or resetting
    /// EditedAction. For example, choosing another priority and then saving passes a copy whose
    /// Priority differs from Action while every other member is equal.
    /// </summary>
    private async Task Save()
    {
        await OnUpdate.InvokeAsync(EditedAction);
    }

    /// <summary>
    /// Called from a dropdown item's onclick. That EventCallback is created with this component as
    /// receiver, so the component re-renders after the call and the toggle shows the new label.
    /// </summary>
    private void UpdatePriority(Priority newPriority)
    {
        EditedAction = EditedAction with { Priority = newPriority };
    }

    /// <summary>
    /// Follows the same pattern for State. The header indicator keeps showing Action.State until
    /// the parent supplies an updated Action.
    /// </summary>
    private void UpdateState(State newState)
    {
        EditedAction = EditedAction with { State = newState };
    }

    /// <summary>
    /// Follows the same pattern for Type. The next render builds the Type toggle's localization key
    /// from the new value.
    /// </summary>
    private void UpdateType(ActionType newType)
    {
        EditedAction = EditedAction with { Type = newType };
    }

    /// <summary>
    /// Sequence numbers identify each call site for Blazor's diffing, so they must stay constant
    /// between renders and ascend through this method and its helpers. Each helper owns a
    /// contiguous range: header 12–49, affiliation 53–107, control 109–262, attachments 264–311,
    /// description 313–319 and footer 321–333. The separator markup in between uses the gap numbers
    /// 50, 108, 263, 312 and 320.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");
        // aria-labelledby points at the id given to the title heading in BuildHeader. Both strings
        // must change together for the dialog to keep its accessible name.
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");
        // The backdrop sits one z-index step below the panel container. It has no click handler,
        // so clicking outside the panel does not close the dialog.
        builder.AddMarkupContent(5, "<div class=\"fixed z-[9] inset-0 bg-black bg-opacity-25 transition-opacity\"></div>\r\n    ");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "fixed z-10 inset-0");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "flex items-end sm:items-start justify-center h-screen p-4 pt-20 text-center overflow-hidden");
        // The scrollable white panel is capped at 90% height, so long content scrolls inside it
        // rather than the page.
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "relative bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full shadow-xl transform transition-all sm:max-w-lg sm:w-full md:max-w-2xl lg:max-w-3xl sm:p-6 max-h-[90%]");

        // Each helper opens and closes all of its own elements, leaving the builder at the same
        // nesting depth after every call. An unbalanced helper would shift every closing below it
        // onto the wrong element.
        BuildHeader(builder);
        builder.AddMarkupContent(50, "\r\n\r\n                ");

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "mt-4 divide-y divide-trueGray-200 space-y-6");
        BuildAffiliation(builder);
        builder.AddMarkupContent(108, "\r\n\r\n                    ");
        BuildControlSection(builder);
        builder.AddMarkupContent(263, "\r\n\r\n                    ");
        BuildAttachments(builder);
        builder.AddMarkupContent(312, "\r\n\r\n                    ");
        BuildDescription(builder);
        // Closes the sections container opened with sequence 51. The footer is therefore a sibling
        // of the sections, not part of the divided list.
        builder.CloseElement();
        builder.AddMarkupContent(320, "\r\n\r\n                ");

        BuildFooter(builder);

        // Closes the panel, centering, overlay and dialog divs, innermost first.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the title row. The state indicator and the name come from Action rather than
    /// EditedAction, so dropdown edits do not show here before a save.
    /// </summary>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex items-center justify-between");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "flex space-x-4 items-start");
        builder.OpenComponent<ActionStateIndicator>(16);
        builder.AddComponentParameter(17, "State", Action.State);
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n                        ");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "flex flex-col");
        builder.OpenElement(21, "h3");
        builder.AddAttribute(22, "class", "text-lg font-bold text-trueGray-800");
        builder.AddAttribute(23, "id", "modal-title");
        // AddContent writes the name as an encoded text node, so markup inside a name is displayed
        // literally rather than interpreted.
        builder.AddContent(24, Action.Name);
        builder.CloseElement();
        builder.AddMarkupContent(25, "\r\n                            ");
        builder.AddMarkupContent(26, "<span class=\"text-sm text-trueGray-500\">Zuletzt geändert vor 2 Tagen von Ihnen.</span>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(27, "\r\n                    ");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "flex items-center space-x-2");
        builder.OpenElement(30, "button");
        builder.AddAttribute(31, "type", "button");
        builder.AddAttribute(32, "class", "btn btn--white btn--small");
        builder.AddMarkupContent(33, "<i class=\"fas fa-link\"></i>\r\n                            ");
        builder.OpenElement(34, "span");
        builder.AddContent(35, Localizer["ActionCenterModal_Share"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(36, "\r\n                        ");
        builder.OpenElement(37, "button");
        builder.AddAttribute(38, "type", "button");
        builder.AddAttribute(39, "class", "btn btn--white btn--small");
        builder.AddMarkupContent(40, "<i class=\"far fa-copy\"></i>\r\n                            ");
        builder.OpenElement(41, "span");
        builder.AddContent(42, Localizer["ActionCenterModal_Copy"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(43, "\r\n                        ");
        builder.AddMarkupContent(44, "<button type=\"button\" class=\"" + IconButtonClass + "\"><i class=\"fas fa-fw fa-ellipsis translate-y-[1px]\"></i></button>\r\n                        ");
        // This icon button and the footer Cancel button both call Close.
        builder.OpenElement(45, "button");
        builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(47, "type", "button");
        builder.AddAttribute(48, "class", IconButtonClass);
        builder.AddMarkupContent(49, "<i class=\"fas fa-fw fa-xmark translate-y-[1px]\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the affiliation section: a fixed process tag, a Dropdown whose Toggle and Content are
    /// RenderFragment lambdas, a text search field and a deletable tag. The lambdas receive their
    /// own builder when Dropdown renders them, but they still take numbers from this method's range
    /// so that every call site stays unique.
    /// </summary>
    private void BuildAffiliation(RenderTreeBuilder builder)
    {
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class");
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "flex items-end space-x-2");
        builder.OpenElement(57, "h4");
        builder.AddAttribute(58, "class", "font-medium text-trueGray-600");
        builder.AddContent(59, Localizer["ActionCenterModal_Affiliation"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(60, "\r\n                        ");

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "mt-1 flex items-end justify-between");
        builder.AddMarkupContent(63, "<p class=\"text-trueGray-500 text-sm\">Die Aktivität ist generiert aus dem Prozess</p>\r\n                            ");
        builder.OpenComponent<Tag>(64);
        builder.AddComponentParameter(65, "Title", "Kreditwürdigkeit prüfen");
        builder.AddComponentParameter(66, "Color", "blue");
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(67, "\r\n\r\n                        ");

        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "mt-2 flex relative bg-white border border-trueGray-300 shadow-sm rounded p-1 flex-1 items-center");
        builder.OpenComponent<Dropdown>(70);
        // The cast turns the lambda into a RenderFragment delegate that Dropdown can invoke. A new
        // delegate is created on each render of this component.
        builder.AddAttribute(71, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(72, "button");
            toggle.AddAttribute(73, "type", "button");
            toggle.AddAttribute(74, "class", "bg-trueGray-100 py-1 px-2 inline-flex items-center rounded-sm space-x-1 text-sm text-trueGray-500");
            toggle.OpenElement(75, "span");
            toggle.AddAttribute(76, "class", "max-w-[160px] truncate");
            toggle.AddContent(77, Localizer["ActionCenterModal_Guidelines"]);
            toggle.CloseElement();
            toggle.AddMarkupContent(78, "\r\n                                        <i class=\"fas fa-caret-down\"></i>");
            toggle.CloseElement();
        }));
        builder.AddAttribute(79, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(80, "div");
            content.AddAttribute(81, "class", ListClass);
            content.OpenElement(82, "div");
            content.AddAttribute(83, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors flex items-start");
            // The radio input is static markup marked checked, so it starts selected on every
            // render. Its id must match the for attribute of the label below.
            content.AddMarkupContent(84, "<div class=\"flex items-center h-5\"><input id=\"feedback-option-all\" type=\"radio\" name=\"facet\" value=\"all\" checked class=\"cursor-pointer focus:ring-blue-300 h-4 w-4 text-blue-600 bg-trueGray-300 border-0 rounded-full\"></div>\r\n                                            ");
            content.OpenElement(85, "div");
            content.AddAttribute(86, "class", "ml-2 text-sm border-box w-full");
            content.OpenElement(87, "label");
            content.AddAttribute(88, "for", "feedback-option-all");
            content.AddAttribute(89, "class", "cursor-pointer block text-trueGray-500");
            content.AddContent(90, Localizer["ActionCenterModal_All"]);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(91, "\r\n                            ");

        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "relative w-full flex items-center");
        builder.OpenElement(94, "div");
        builder.AddAttribute(95, "class", "flex-1 mx-2");
        builder.OpenElement(96, "input");
        builder.AddAttribute(97, "type", "text");
        builder.AddAttribute(98, "class", "w-full flex text-sm flex-1 p-0 border-0 bg-transparent focus:border-0 focus:ring-0 placeholder-trueGray-400");
        // .Value extracts the plain string from the LocalizedString for use as the placeholder
        // attribute.
        builder.AddAttribute(99, "placeholder", Localizer["ActionCenterModal_Search"].Value);
        builder.AddAttribute(100, "autocomplete", "on");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(101, "\r\n                                ");
        builder.AddMarkupContent(102, "<button type=\"button\" class=\"w-7 h-7 rounded transition-all duration-300 outline-none focus:ring-2 focus:ring-inset focus:ring-trueGray-300\"><i class=\"text-trueGray-400 fas fa-search\"></i></button>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(103, "\r\n\r\n                        ");

        // EnableDelete is always true here, whereas the involved-user tags follow Action.ReadOnly.
        builder.OpenComponent<Tag>(104);
        builder.AddComponentParameter(105, "Title", "Kreditwürdigkeit prüfen (Prozess)");
        builder.AddComponentParameter(106, "Color", "blue");
        builder.AddComponentParameter(107, "EnableDelete", true);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds a label/value grid. Each row is a dt label and a dd value styled with RowClass,
    /// TermClass and ValueClass. The rows are the responsible person and the involved people,
    /// followed by type, priority, state, start date and due date inside a nested div.
    /// </summary>
    private void BuildControlSection(RenderTreeBuilder builder)
    {
        builder.OpenElement(109, "div");
        builder.AddAttribute(110, "class", "pt-6");
        builder.OpenElement(111, "h4");
        builder.AddAttribute(112, "class", "font-medium text-trueGray-600");
        builder.AddContent(113, Localizer["ActionCenterModal_ControlAction"]);
        builder.CloseElement();
        builder.AddMarkupContent(114, "\r\n\r\n                        ");

        builder.OpenElement(115, "div");
        builder.AddAttribute(116, "class", "mt-2");

        // Responsible person
        builder.OpenElement(117, "div");
        builder.AddAttribute(118, "class", RowClass);
        builder.OpenElement(119, "dt");
        builder.AddAttribute(120, "class", TermClass);
        builder.AddContent(121, Localizer["ActionCenter_Responsible"]);
        builder.CloseElement();
        builder.AddMarkupContent(122, "\r\n                                ");
        builder.OpenElement(123, "dd");
        builder.AddAttribute(124, "class", ValueClass);
        builder.OpenElement(125, "div");
        builder.AddAttribute(126, "class", "inline-flex flex-shrink-0 items-center bg-trueGray-100 rounded-full");
        builder.OpenElement(127, "button");
        builder.AddAttribute(128, "type", "button");
        builder.AddAttribute(129, "class", "inline-flex items-center");
        builder.AddMarkupContent(130, "<div class=\"relative w-10 h-10 flex justify-center items-center text-center bg-blue-100 text-blue-500 rounded-full\">\r\n                                                Ok\r\n                                            </div>\r\n                                            ");
        builder.OpenElement(131, "span");
        builder.AddAttribute(132, "class", "inline-block ml-2 mr-4 text-sm text-trueGray-800");
        // Null-conditional access renders no text when AssignedTo is null, which happens when
        // Action.UserId matches no entry in AllUsers.
        builder.AddContent(133, AssignedTo?.FullName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(134, "\r\n                                        ");
        builder.AddMarkupContent(135, "<button type=\"button\" class=\"w-9 h-9 rounded-full bg-trueGray-200 hover:bg-trueGray-300 flex items-center justify-center text-trueGray-500 focus:outline-none focus:ring-2 focus:ring-trueGray-400\"><i class=\"fas fa-xmark fa-lg translate-y-[1px]\"></i></button>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(136, "\r\n\r\n                            ");

        // Involved people
        builder.OpenElement(137, "div");
        builder.AddAttribute(138, "class", "py-1 sm:grid sm:grid-cols-3 sm:gap-4");
        builder.OpenElement(139, "dt");
        builder.AddAttribute(140, "class", TermClass);
        builder.AddContent(141, Localizer["ActionCenterModal_Assignees"]);
        builder.CloseElement();
        builder.AddMarkupContent(142, "\r\n                                ");
        builder.OpenElement(143, "dd");
        builder.AddAttribute(144, "class", "mt-1 text-sm text-trueGray-800 sm:mt-0 sm:col-span-2");
        builder.OpenElement(145, "div");
        builder.AddAttribute(146, "class", "flex flex-col justify-between");
        builder.OpenElement(147, "div");
        builder.AddAttribute(148, "class", "relative");
        // The search input and its menu are passed as ChildContent of OutsideHandleContainer. The
        // menu is static markup that carries the hidden class.
        builder.OpenComponent<OutsideHandleContainer>(149);
        builder.AddAttribute(150, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenElement(151, "input");
            child.AddAttribute(152, "class", "px-4 py-2 shadow outline-none text-sm border-0 focus:ring-2 focus:ring-trueGray-200 block w-full rounded-md disabled:bg-gray-100");
            child.AddAttribute(153, "name", "group");
            child.AddAttribute(154, "id", "group");
            child.AddAttribute(155, "type", "text");
            child.AddAttribute(156, "placeholder", Localizer["ActionCenterModal_SearchAssignees"].Value);
            child.AddAttribute(157, "autocomplete", "on");
            child.CloseElement();
            child.AddMarkupContent(158, "\r\n                                                ");
            child.AddMarkupContent(159, "<div role=\"menu\" aria-orientation=\"vertical\" tabindex=\"-1\" class=\"hidden w-full mt-2 z-50 absolute rounded-lg bg-white shadow-lg outline-none focus:ring focus:ring-trueGray-200\"><div class=\"py-1 overflow-y-scroll max-h-28\" role=\"none\"><ul class=\"text-trueGray-500 text-sm\"><li class=\"block cursor-pointer px-4 py-2 hover:bg-trueGray-100 transition-colors duration-300 text-sm\">Jana Beispiel</li></ul></div></div>");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(160, "\r\n                                        ");
        builder.OpenElement(161, "div");
        builder.AddAttribute(162, "class", "flex flex-wrap gap-1 mt-1");
        // Every Tag inside the loop uses sequence 163. Blazor expects a loop body to repeat the
        // same numbers, and with no key set it matches iterations by position. For example, with
        // three involved users, removing the first passes the remaining two into the first two Tag
        // instances and removes the third.
        foreach (var user in Involved)
        {
            builder.OpenComponent<Tag>(163);
            builder.AddComponentParameter(164, "Title", user.FullName);
            builder.AddComponentParameter(165, "Color", "trueGray");
            // Tags offer deletion only when the action is not read-only.
            builder.AddComponentParameter(166, "EnableDelete", !Action.ReadOnly);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(167, "\r\n\r\n                            ");

        // Wraps the four value rows that follow: type, priority, state and the two dates.
        builder.OpenElement(168, "div");
        builder.AddAttribute(169, "class", "mt-4");

        // Type
        builder.OpenElement(170, "div");
        builder.AddAttribute(171, "class", RowClass);
        builder.OpenElement(172, "dt");
        builder.AddAttribute(173, "class", TermClass);
        builder.AddContent(174, Localizer["ActionCenterModal_TaskType"]);
        builder.CloseElement();
        builder.AddMarkupContent(175, "\r\n                                    ");
        builder.OpenElement(176, "dd");
        builder.AddAttribute(177, "class", ValueClass);
        builder.OpenComponent<Dropdown>(178);
        // HideOnClick is passed to each of the three select-style dropdowns in this section.
        builder.AddComponentParameter(179, "HideOnClick", true);
        builder.AddAttribute(180, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(181, "button");
            toggle.AddAttribute(182, "type", "button");
            toggle.AddAttribute(183, "class", SelectButtonClass);
            toggle.OpenElement(184, "span");
            toggle.AddAttribute(185, "class", "text-sm");
            // Converting an enum to a string yields the member name, so the key is the prefix plus
            // that name; a member named Task would give ActionCenter_Type_Task. Reading
            // EditedAction here is what makes the label follow UpdateType.
            toggle.AddContent(186, Localizer["ActionCenter_Type_" + EditedAction.Type]);
            toggle.CloseElement();
            toggle.AddMarkupContent(187, "\r\n                                                    ");
            toggle.AddMarkupContent(188, SelectChevron);
            toggle.CloseElement();
        }));
        builder.AddAttribute(189, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(190, "ul");
            content.AddAttribute(191, "class", ListClass);
            foreach (var type in GetTypes())
            {
                content.OpenElement(192, "li");
                // C# gives each foreach iteration its own type variable, so each closure calls
                // UpdateType with its own item's value rather than the last one.
                content.AddAttribute(193, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateType(type)));
                content.AddAttribute(194, "class", ListItemClass);
                content.AddContent(195, Localizer["ActionCenter_Type_" + type]);
                content.CloseElement();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(196, "\r\n                                ");

        // Priority
        builder.OpenElement(197, "div");
        builder.AddAttribute(198, "class", RowClass);
        builder.OpenElement(199, "dt");
        builder.AddAttribute(200, "class", TermClass);
        builder.AddContent(201, Localizer["ActionCenter_Priority"]);
        builder.CloseElement();
        builder.AddMarkupContent(202, "\r\n                                    ");
        builder.OpenElement(203, "dd");
        builder.AddAttribute(204, "class", ValueClass);
        builder.OpenComponent<Dropdown>(205);
        builder.AddComponentParameter(206, "HideOnClick", true);
        builder.AddAttribute(207, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(208, "button");
            toggle.AddAttribute(209, "type", "button");
            toggle.AddAttribute(210, "class", SelectButtonClass);
            toggle.OpenElement(211, "span");
            toggle.AddAttribute(212, "class", "text-sm");
            // Uses the same key scheme as Type: ActionCenter_Priority_ plus the member name of
            // EditedAction.Priority.
            toggle.AddContent(213, Localizer["ActionCenter_Priority_" + EditedAction.Priority]);
            toggle.CloseElement();
            toggle.AddMarkupContent(214, "\r\n                                                    ");
            toggle.AddMarkupContent(215, SelectChevron);
            toggle.CloseElement();
        }));
        builder.AddAttribute(216, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(217, "ul");
            content.AddAttribute(218, "class", ListClass);
            foreach (var priority in GetPriorities())
            {
                content.OpenElement(219, "li");
                // Each item captures its own priority value. Choosing an item calls
                // UpdatePriority, and the receiver this triggers the re-render that updates the
                // toggle.
                content.AddAttribute(220, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdatePriority(priority)));
                content.AddAttribute(221, "class", ListItemClass);
                content.AddContent(222, Localizer["ActionCenter_Priority_" + priority]);
                content.CloseElement();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(223, "\r\n                                ");

        // State
        builder.OpenElement(224, "div");
        builder.AddAttribute(225, "class", RowClass);
        // The State label is fixed markup with TermClass spliced into its class attribute, unlike
        // the localized labels of the other rows.
        builder.AddMarkupContent(226, "<dt class=\"" + TermClass + "\">Status</dt>\r\n                                    ");
        builder.OpenElement(227, "dd");
        builder.AddAttribute(228, "class", ValueClass);
        builder.OpenComponent<Dropdown>(229);
        builder.AddComponentParameter(230, "HideOnClick", true);
        builder.AddAttribute(231, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.OpenElement(232, "button");
            toggle.AddAttribute(233, "type", "button");
            toggle.AddAttribute(234, "class", SelectButtonClass);
            toggle.OpenElement(235, "span");
            toggle.AddAttribute(236, "class", "text-sm");
            // This reads EditedAction.State, so the toggle can differ from the header indicator,
            // which shows Action.State.
            toggle.AddContent(237, Localizer["ActionCenter_State_" + EditedAction.State]);
            toggle.CloseElement();
            toggle.AddMarkupContent(238, "\r\n                                                    ");
            toggle.AddMarkupContent(239, SelectChevron);
            toggle.CloseElement();
        }));
        builder.AddAttribute(240, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(241, "ul");
            content.AddAttribute(242, "class", ListClass);
            foreach (var state in GetStates())
            {
                content.OpenElement(243, "li");
                // Each item captures its own state value and calls UpdateState.
                content.AddAttribute(244, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateState(state)));
                content.AddAttribute(245, "class", ListItemClass);
                content.AddContent(246, Localizer["ActionCenter_State_" + state]);
                content.CloseElement();
            }
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(247, "\r\n                                ");

        // Start date
        builder.OpenElement(248, "div");
        builder.AddAttribute(249, "class", RowClass);
        builder.OpenElement(250, "dt");
        builder.AddAttribute(251, "class", TermClass);
        builder.AddContent(252, Localizer["ActionCenterModal_StartDate"]);
        builder.CloseElement();
        builder.AddMarkupContent(253, "\r\n                                    ");
        // The value cell comes entirely from DateInput, including its dd element. The row is
        // therefore closed by a single CloseElement right after it.
        builder.AddMarkupContent(254, DateInput);
        builder.CloseElement();
        builder.AddMarkupContent(255, "\r\n                                ");

        // Due date
        builder.OpenElement(256, "div");
        builder.AddAttribute(257, "class", RowClass);
        builder.OpenElement(258, "dt");
        builder.AddAttribute(259, "class", TermClass);
        builder.AddContent(260, Localizer["ActionCenter_Due"]);
        builder.CloseElement();
        builder.AddMarkupContent(261, "\r\n                                    ");
        // The due date row reuses the same DateInput markup, so both date inputs are identical
        // apart from their labels.
        builder.AddMarkupContent(262, DateInput);
        builder.CloseElement();

        // Closes the nested field container, the mt-2 list container and the section div,
        // innermost first.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Lists two fixed attachment entries, each with a Dropdown menu placed at BottomEnd that holds
    /// download and share items, followed by an add-attachment button. The two entries repeat the
    /// same structure with separate sequence ranges, 272–289 and 290–306, so editing one does not
    /// affect the other.
    /// </summary>
    private void BuildAttachments(RenderTreeBuilder builder)
    {
        builder.OpenElement(264, "div");
        builder.AddAttribute(265, "class", "pt-6");
        builder.OpenElement(266, "h4");
        builder.AddAttribute(267, "class", "font-medium text-trueGray-600 mb-1");
        builder.AddContent(268, Localizer["ActionCenterModal_Attachments"]);
        builder.CloseElement();
        builder.AddMarkupContent(269, "\r\n                        ");

        builder.OpenElement(270, "div");
        builder.AddAttribute(271, "class", "grid gap-1");

        builder.OpenElement(272, "div");
        builder.AddAttribute(273, "class", AttachmentClass);
        builder.AddMarkupContent(274, "<div><i class=\"fas fa-fw fa-image\"></i>\r\n                                    <span>Guidelines.pdf</span></div>\r\n                                ");
        builder.OpenComponent<Dropdown>(275);
        builder.AddComponentParameter(276, "Placement", TooltipPlacement.BottomEnd);
        builder.AddAttribute(277, "Toggle", (RenderFragment)(toggle =>
        {
            // The toggle fragment contributes only the shared AttachmentMenuButton markup.
            toggle.AddMarkupContent(278, AttachmentMenuButton);
        }));
        builder.AddAttribute(279, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(280, "ul");
            content.AddAttribute(281, "class", ListClass);
            content.OpenElement(282, "li");
            content.AddAttribute(283, "class", ListItemClass);
            content.AddContent(284, Localizer["ActionCenterModal_Download"]);
            content.CloseElement();
            content.AddMarkupContent(285, "\r\n                                            ");
            content.OpenElement(286, "li");
            content.AddAttribute(287, "class", ListItemClass);
            content.AddContent(288, Localizer["ActionCenterModal_Share"]);
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(289, "\r\n                            ");

        builder.OpenElement(290, "div");
        builder.AddAttribute(291, "class", AttachmentClass);
        builder.AddMarkupContent(292, "<div><i class=\"fas fa-fw fa-file-pdf\"></i>\r\n                                    <span>ISO 27001.pdf</span></div>\r\n                                ");
        builder.OpenComponent<Dropdown>(293);
        builder.AddComponentParameter(294, "Placement", TooltipPlacement.BottomEnd);
        builder.AddAttribute(295, "Toggle", (RenderFragment)(toggle =>
        {
            toggle.AddMarkupContent(296, AttachmentMenuButton);
        }));
        builder.AddAttribute(297, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(298, "ul");
            content.AddAttribute(299, "class", ListClass);
            content.OpenElement(300, "li");
            content.AddAttribute(301, "class", ListItemClass);
            content.AddContent(302, Localizer["ActionCenterModal_Download"]);
            content.CloseElement();
            content.AddMarkupContent(303, "\r\n                                            ");
            content.OpenElement(304, "li");
            content.AddAttribute(305, "class", ListItemClass);
            content.AddContent(306, Localizer["ActionCenterModal_Share"]);
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the attachment grid. The add button follows it inside the same section div.
        builder.CloseElement();
        builder.AddMarkupContent(307, "\r\n\r\n                        ");

        builder.OpenElement(308, "button");
        builder.AddAttribute(309, "type", "button");
        builder.AddAttribute(310, "class", "btn btn--white text-blue-600 mt-4");
        builder.AddContent(311, Localizer["ActionCenterModal_AddAttachment"]);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds a localized heading followed by one static markup block holding a textarea. The
    /// textarea has no binding, so nothing typed there is read back into EditedAction.
    /// </summary>
    private void BuildDescription(RenderTreeBuilder builder)
    {
        builder.OpenElement(313, "div");
        builder.AddAttribute(314, "class", "pt-6");
        builder.OpenElement(315, "h4");
        builder.AddAttribute(316, "class", "font-medium text-trueGray-600");
        builder.AddContent(317, Localizer["ActionCenterModal_Description"]);
        builder.CloseElement();
        builder.AddMarkupContent(318, "\r\n\r\n                        ");
        builder.AddMarkupContent(319, "<div class=\"mt-2\"><div class=\"border border-trueGray-300 rounded-lg shadow-sm overflow-hidden focus-within:border-trueGray-400 focus-within:ring-1 focus-within:ring-trueGray-400\"><div id=\"description\"><textarea class=\"block border-0 w-full h-full text-sm resize-y placeholder-trueGray-500\" placeholder=\"Syncfusion wysiwyg editor to be placed here...\"></textarea></div></div></div>");
        builder.CloseElement();
    }

    /// <summary>
    /// Save comes first in the DOM but is placed in the second grid column on sm screens and wider.
    /// It therefore appears on the right there, and on top when the buttons stack on narrow
    /// screens.
    /// </summary>
    private void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(321, "div");
        builder.AddAttribute(322, "class", "mt-6 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");
        builder.OpenElement(323, "button");
        // Save passes EditedAction to OnUpdate. The dialog stays open unless the parent removes
        // it.
        builder.AddAttribute(324, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
        builder.AddAttribute(325, "type", "button");
        builder.AddAttribute(326, "class", "btn btn--dark w-full sm:w-auto sm:col-start-2 sm:justify-self-end");
        builder.AddContent(327, Localizer["ActionCenterModal_SaveAction"]);
        builder.CloseElement();
        builder.AddMarkupContent(328, "\r\n                    ");
        builder.OpenElement(329, "button");
        // Cancel only invokes OnClose, so changes made in the dropdowns are not passed to the
        // parent.
        builder.AddAttribute(330, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(331, "type", "button");
        builder.AddAttribute(332, "class", "btn btn--white mt-2 w-full sm:w-auto sm:mt-0 sm:col-start-1 sm:justify-self-start");
        builder.AddContent(333, Localizer["ActionCenterModal_Cancel"]);
        builder.CloseElement();
        builder.CloseElement();
    }
}
