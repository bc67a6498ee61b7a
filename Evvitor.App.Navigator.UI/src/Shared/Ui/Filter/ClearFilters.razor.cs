/*
 * Renders a single button with an eraser icon, a localized "clear filters" label and the active
 * filter count in parentheses. Clicking it runs OnClearFilter, which hands the reset to the parent
 * through OnResetFilters.
 */
using Fluxor;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter
{
    [Authorize]
    public class ClearFilters : ComponentBase
    {
        [Parameter] public int        FilterCount    { get; set; }
        [Parameter] public EventCallback OnResetFilters { get; set; }

        [Inject] private IDateService DateService { get; set; } = null!;
        [Inject] private INavigationService NavigationService { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject] private IDispatcher Dispatcher { get; set; } = null!;

        private async Task OnClearFilter()
        {
            // The parent owns the filter state, so this component only signals the reset. An unset
            // callback does nothing when invoked.
            await OnResetFilters.InvokeAsync();
            // Requests a re-render of this component after the parent's handler has finished.
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFilter));
            builder.AddMarkupContent(4, "<i class=\"fas fa-lg fa-eraser\"></i>\n    ");

            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "leading-[1.2]");
            builder.AddContent(7, Localizer["FilterBar_ClearFilters"].Value);
            builder.AddContent(8, " (");
            // FilterCount is shown exactly as passed in, so a count of 0 renders as "(0)".
            builder.AddContent(9, FilterCount);
            builder.AddContent(10, ")");
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
