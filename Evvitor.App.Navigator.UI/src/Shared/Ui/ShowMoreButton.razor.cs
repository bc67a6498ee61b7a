/*
 * Renders a toggle button labelled show more or show less for a parent that owns the expanded
 * state. The count in parentheses appears only while collapsed and only when TotalCount is
 * non-zero. A click passes the opposite of IsActive to OnClick without changing anything locally.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    [Authorize]
    public class ShowMoreButton : ComponentBase
    {
        [Parameter]
        public bool IsActive { get; init; }

        [Parameter]
        public EventCallback<bool> OnClick { get; init; }

        [Parameter]
        public int TotalCount { get; set; }

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var label = IsActive ? Localizer["Journal_ShowLess"].Value : Localizer["Journal_ShowMore"].Value;
            // Example: TotalCount 12 with IsActive false gives "(12)"; once active, or with a
            // count of zero, the text is empty.
            var countText = TotalCount != 0 && !IsActive ? $"({TotalCount})" : string.Empty;

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickHandler));
            builder.AddAttribute(3, "class", "text-sm text-trueGray-500 underline hover:no-underline flex-shrink-0");
            builder.AddContent(4, label);
            builder.AddContent(5, " ");
            builder.AddContent(6, countText);
            builder.CloseElement();
        }

        private void ClickHandler()
        {
            // Passes the flipped state, so the parent decides whether to expand.
            this.OnClick.InvokeAsync(!IsActive);
        }
    }
}
