/*
 * Renders a collapsible section: a full-width button row with a title, an optional link icon, an
 * optional tag and a chevron, and below it a body that is rendered only while the section is open.
 * IsOpen is copied from IsInitiallyOpen once, at initialization. After that, only clicks change
 * it, so a later change to the parameter does not reopen or close the section. Each instance keeps
 * its own open state.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourney3Feature.Components;

[Authorize]
public class CollapseComponent : ComponentBase
{
    /// <summary>
    /// Open state owned by this instance and never written back to the parent.
    /// </summary>
    private bool IsOpen { get; set; }
    [Parameter] public RenderFragment Content { get; init; } = null!;
    [Parameter] public bool IsInitiallyOpen { get; init; }
    [Parameter] public bool IsLinked { get; init; }
    [Parameter] public string Tag { get; init; } = null!;
    [Parameter] public string TagColor { get; init; } = "blue";
    [Parameter] public string Title { get; init; } = null!;
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    protected override void OnInitialized()
    {
        // Seeded only here, because OnInitialized runs once per instance and parameter updates do
        // not come back through it.
        IsOpen = IsInitiallyOpen;
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "border-t border-trueGray-200");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "class", "group w-full py-2 flex items-center justify-between");
        // Creating the callback with this as receiver makes Blazor re-render the component after
        // the handler runs, so the flip shows up without an explicit StateHasChanged.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            IsOpen = !IsOpen;
        }));

        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "text-trueGray-600 font-medium text-tiny flex items-center gap-1");
        builder.OpenElement(7, "span");
        builder.AddContent(8, Title);
        builder.CloseElement();
        if (IsLinked)
        {
            // The icon appears only on hover, through group-hover, which works because the
            // enclosing button carries the "group" class.
            builder.AddMarkupContent(9, "<span class=\"hidden group-hover:inline-block\"><i class=\"fas fa-external-link text-blue-600\"></i></span>");
        }
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "flex items-center gap-2");
        // A null or empty Tag skips the tag component, and TagColor then has no effect.
        if (!string.IsNullOrEmpty(Tag))
        {
            builder.OpenComponent<Evvitor.Base.Components.Tag>(12);
            builder.AddComponentParameter(13, "Title", Tag);
            builder.AddComponentParameter(14, "Color", TagColor);
            builder.CloseComponent();
        }
        builder.OpenElement(15, "span");
        // Gives "text-trueGray-500 -rotate-180" when open, turning the chevron upward, and
        // "text-trueGray-500 " when closed.
        builder.AddAttribute(16, "class", "text-trueGray-500 " + (IsOpen ? "-rotate-180" : ""));
        builder.AddMarkupContent(17, "<i class=\"fas fa-chevron-down\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // While closed, the body is not in the render tree at all, so Content's markup and
        // components are only created when the section is opened.
        if (IsOpen)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "mb-4");
            builder.AddContent(20, Content);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
