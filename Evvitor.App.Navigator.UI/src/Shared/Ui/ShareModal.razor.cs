/*
 * Wraps its child content in a cascading value of itself, so descendants can receive this instance
 * and call Show. Show copies the current address to the clipboard through a JavaScript interop
 * call. It then makes a dialog visible that confirms the copy and shows the same address in a text
 * input. The backdrop, the corner X button and the Close button all hide the dialog again. The
 * visibility flag is the only state, and only Show and the close handler change it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Evvitor.App.Navigator.UI.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    [Authorize]
    public class ShareModal : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; init; }

        /// <summary>
        /// True while the dialog is shown; set by Show and cleared by OnShareModalClose.
        /// </summary>
        private bool _isVisible { get; set; }

        /// <summary>
        /// If the clipboard call throws, the exception leaves Show before the flag is set, so the
        /// dialog stays hidden. InvokeAsync routes the re-render through the component's
        /// dispatcher, because Show is called from other components rather than from this
        /// component's own event handling.
        /// </summary>
        public async Task Show()
        {
            await JSRuntime.InvokeVoidAsync("clipboard.copy", NavigationService.Uri);
            _isVisible = true;
            await InvokeAsync(StateHasChanged);
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_isVisible)
            {
                // One callback is shared by the backdrop, the X button and the Close button, so
                // all three close the dialog the same way.
                var closeHandler = EventCallback.Factory.Create<MouseEventArgs>(this, OnShareModalClose);

                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "absolute z-[9]");
                builder.AddAttribute(2, "aria-labelledby", "modal-title");
                builder.AddAttribute(3, "role", "dialog");
                builder.AddAttribute(4, "aria-modal", "true");

                // Clicking the dimmed backdrop closes the dialog.
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "onclick", closeHandler);
                builder.AddAttribute(7, "class", "fixed inset-0 bg-black bg-opacity-25 transition-opacity");
                builder.CloseElement();

                builder.OpenElement(9, "div");
                // pointer-events-none lets clicks outside the panel fall through to the backdrop;
                // the panel turns them back on with pointer-events-auto.
                builder.AddAttribute(10, "class", "fixed z-10 inset-0 overflow-y-auto pointer-events-none");
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "flex items-end sm:items-center justify-center min-h-full p-4 text-center sm:p-0");
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "relative bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-hidden shadow-xl transform transition-all sm:my-8 sm:max-w-sm sm:w-full sm:p-6 pointer-events-auto");

                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "absolute top-2 right-2");
                builder.OpenElement(17, "button");
                builder.AddAttribute(18, "onclick", closeHandler);
                builder.AddAttribute(19, "type", "button");
                builder.AddAttribute(20, "class", "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
                builder.AddMarkupContent(21, "<i class=\"fas fa-xmark translate-y-[1px]\"></i>");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(23, "div");
                builder.AddMarkupContent(24, "<div class=\"mx-auto flex items-center justify-center h-12 w-12 rounded-full bg-green-100 text-green-500\"><i class=\"fas fa-check\"></i></div>");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "mt-3 text-center sm:mt-5");
                builder.OpenElement(27, "h3");
                builder.AddAttribute(28, "class", "text-lg font-bold text-trueGray-800");
                // This id is the target of the dialog's aria-labelledby.
                builder.AddAttribute(29, "id", "modal-title");
                builder.AddContent(30, Localizer["Share_Copied"].Value);
                builder.CloseElement();
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "mt-2");
                builder.OpenComponent<FormInput>(34);
                builder.AddComponentParameter(35, "Type", "text");
                // Shows the same address that Show copied, so it can still be copied by hand.
                builder.AddComponentParameter(36, "Value", NavigationService.Uri);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "mt-2");
                builder.OpenElement(40, "button");
                builder.AddAttribute(41, "onclick", closeHandler);
                builder.AddAttribute(42, "type", "button");
                builder.AddAttribute(43, "class", "btn btn--white w-full");
                builder.AddContent(44, Localizer["Share_Close"].Value);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Rendered outside the visibility check, so the child content stays in the tree
            // whether or not the dialog is open. IsFixed tells Blazor the value never changes, so
            // descendants aren't tracked for updates.
            builder.OpenComponent<CascadingValue<ShareModal>>(45);
            builder.AddComponentParameter(46, "Value", this);
            builder.AddComponentParameter(47, "IsFixed", true);
            builder.AddComponentParameter(48, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(49, ChildContent)));
            builder.CloseComponent();
        }

        /// <summary>
        /// No StateHasChanged call is needed: the handler is created with this component as
        /// receiver, so Blazor re-renders it after the click.
        /// </summary>
        private void OnShareModalClose()
        {
            _isVisible = false;
        }
    }
}
