/*
 * Renders a confirmation dialog for removing a user, and only while PromptEnabled is true. The
 * backdrop, the close button and the cancel button all call TogglePrompt. TogglePrompt flips
 * PromptEnabled and reports the new value to the parent through OnPromptToggle. The confirm button
 * first awaits the parent's OnConfirm and then toggles the same way. The markup is built by hand
 * in BuildRenderTree.
 */
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;

[Authorize]
public class RemoveUserPrompt : ComponentBase
{
    [Inject]private IDateService DateService{get; set;}
    [Inject]private INavigationService NavigationService{get;set;}
    [Inject]private IStringLocalizer<SharedResources>Localizer{get;set;}
    [Inject]private IDispatcher Dispatcher{get;set;}
    /// <summary>
    /// Awaited before the dialog hides, so the parent's confirm work finishes while PromptEnabled
    /// is still true.
    /// </summary>
    [Parameter]public EventCallback OnConfirm{get;init;}
    /// <summary>
    /// Receives the flipped PromptEnabled value after each toggle; closing an open dialog passes
    /// false.
    /// </summary>
    [Parameter]public EventCallback<bool> OnPromptToggle{get;init;}
    /// <summary>
    /// Set by the parent and also flipped locally. When the parent re-renders, Blazor applies the
    /// parent's value again, so the parent should keep the value it gets from OnPromptToggle.
    /// </summary>
    [Parameter]public bool PromptEnabled{get;set;}

    /// <summary>
    /// Confirm and close run in sequence. Any exception from OnConfirm stops the method before
    /// TogglePrompt, and the dialog stays open.
    /// </summary>
    private async Task ConfirmPrompt()
    {
        await OnConfirm.InvokeAsync();
        await TogglePrompt();
    }

    private async Task TogglePrompt()
    {
        // Example: true becomes false. The parent is told false, and the next render exits early
        // with nothing drawn.
        PromptEnabled = !PromptEnabled;
        await OnPromptToggle.InvokeAsync(PromptEnabled);
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match frames between renders; each
    /// call site must keep its own unchanging number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A disabled prompt emits no frames at all, so no backdrop or dialog stays in the page.
        if (!PromptEnabled)
        {
            return;
        }

        // Created with this component as the receiver, so the component re-renders after the
        // handler completes.
        var toggle = EventCallback.Factory.Create<MouseEventArgs>(this, TogglePrompt);
        var confirm = EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmPrompt);

        // dialog root
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative");
        // Points at the h3 given the id modal-title further down, which names the dialog for
        // assistive technology.
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");

        // backdrop
        builder.OpenElement(5, "div");
        // A click on the dimmed backdrop dismisses the dialog, the same as Cancel.
        builder.AddAttribute(6, "onclick", toggle);
        // The z-[9] keeps the backdrop just under the z-10 panel container, so clicks on the panel
        // don't reach the backdrop.
        builder.AddAttribute(7, "class", "fixed z-[9] inset-0 bg-black bg-opacity-25 transition-opacity");
        builder.CloseElement();
        builder.AddMarkupContent(8, " ");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "fixed z-10 inset-0");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "flex min-h-full items-end justify-center p-4 text-center sm:items-center md:p-0");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "relative transform overflow-hidden rounded-lg bg-white px-4 pt-5 pb-4 text-left shadow-xl transition-all sm:my-8 sm:w-full sm:max-w-lg sm:p-6");

        // close button
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "absolute top-0 right-0 hidden pt-4 pr-4 sm:block");
        builder.OpenElement(17, "button");
        builder.AddAttribute(18, "data-id", "XButton");
        builder.AddAttribute(19, "type", "button");
        builder.AddAttribute(20, "onclick", toggle);
        builder.AddAttribute(21, "class", "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
        // Added as raw markup because the icon element has no dynamic content.
        builder.AddMarkupContent(22, "<i class=\"fas fa-fw fa-xmark translate-y-[1px]\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(23, " ");

        // title and text
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "sm:flex sm:items-start");
        // Warning icon circle as static markup, with a trailing space kept as a text node.
        builder.AddMarkupContent(26, "<div class=\"mx-auto flex h-12 w-12 flex-shrink-0 items-center justify-center rounded-full bg-red-100 sm:mx-0 sm:h-10 sm:w-10\"><i class=\"fas fa-triangle-exclamation text-red-600\"></i></div> ");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "mt-3 text-center sm:mt-0 sm:ml-4 sm:text-left");
        builder.OpenElement(29, "h3");
        builder.AddAttribute(30, "class", "text-lg font-medium leading-6 text-trueGray-800");
        builder.AddAttribute(31, "id", "modal-title");
        builder.AddContent(32, Localizer["RemoveUserPrompt_RemoveUser"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(33, " ");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "mt-2");
        builder.OpenElement(36, "p");
        builder.AddAttribute(37, "class", "text-sm text-trueGray-500");
        builder.AddContent(38, Localizer["RemoveUserPrompt_ConfirmText"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(39, " ");

        // actions
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "mt-5 sm:mt-4 flex flex-col sm:flex-row-reverse gap-1");
        builder.OpenElement(42, "button");
        builder.AddAttribute(43, "data-id", "buttonConfirm");
        // Only this button runs ConfirmPrompt; the others only toggle.
        builder.AddAttribute(44, "onclick", confirm);
        builder.AddAttribute(45, "type", "submit");
        builder.AddAttribute(46, "class", "btn btn--danger w-full sm:w-auto");
        builder.AddContent(47, Localizer["RemoveUserPrompt_Remove"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(48, " ");
        builder.OpenElement(49, "button");
        builder.AddAttribute(50, "data-id", "buttonCancel");
        builder.AddAttribute(51, "onclick", toggle);
        builder.AddAttribute(52, "type", "button");
        builder.AddAttribute(53, "class", "btn btn--white w-full sm:w-auto");
        builder.AddContent(54, Localizer["UserSubscriptionsGroupComponent_Cancel"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // Closes, in order, the panel (13), the centering wrapper (11), the fixed container (9)
        // and the dialog root (0).
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
