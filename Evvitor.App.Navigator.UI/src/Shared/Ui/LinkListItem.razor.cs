/*
 * Renders one list entry whose label is Title, or Url when Title is null, shown truncated with the
 * same label repeated in a tooltip. A click anywhere on the li goes to OnClickHandler. If Url has
 * non-whitespace content, the handler opens it through the navigation service; otherwise it raises
 * the parent's OnClick callback.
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
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    [Authorize]
    public class LinkListItem : ComponentBase
    {
        [Parameter]
        public EventCallback OnClick { get; set; } = default!;

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public string Url { get; set; }

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        /// <summary>
        /// Url takes priority: when it is set, OnClick is not raised at all, so a parent's handler
        /// runs only for entries without a usable Url. A whitespace-only Url counts as absent.
        /// </summary>
        private async Task OnClickHandler()
        {
            if (!string.IsNullOrWhiteSpace(Url))
            {
                await NavigationService.NavigateToExternal(Url, true);
            }
            else
            {
                await OnClick.InvokeAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only a null Title falls through to Url. An empty Title stays empty, and the item
            // then shows no label.
            var label = Title ?? Url;

            builder.OpenElement(0, "li");
            // The handler sits on the li rather than the anchor, which has no href, so navigation
            // happens only through OnClickHandler.
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickHandler));
            builder.OpenComponent<PopperTooltip>(2);
            builder.AddAttribute(3, "Reference", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.OpenElement(4, "a");
                linkBuilder.AddAttribute(5, "class", "block px-4 py-2 hover:bg-trueGray-100 truncate cursor-pointer");
                linkBuilder.AddContent(6, label);
                linkBuilder.CloseElement();
            }));
            builder.AddAttribute(7, "ToolTip", (RenderFragment)(tipBuilder => tipBuilder.AddContent(8, label)));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
