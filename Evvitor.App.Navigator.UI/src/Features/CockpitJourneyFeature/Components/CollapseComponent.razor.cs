/*
 * A collapsible section. Its header button shows Title, an external-link icon on hover when
 * IsLinked is set, an optional coloured tag and a chevron. Content is rendered below the header
 * only while the section is open. The open state is private: it is seeded once from
 * IsInitiallyOpen and then flipped by each click on the header.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.CockpitJourneyFeature.Components;

[Authorize]
public class CollapseComponent : ComponentBase
{
    [Parameter] public RenderFragment Content { get; init; }
    [Parameter] public bool IsInitiallyOpen { get; init; }

    [Parameter] public bool IsLinked { get; init; }
    [Parameter] public string Tag { get; init; }

    /// <summary>
    /// Blue is used when the caller gives no colour. It only takes effect when Tag is non-empty.
    /// </summary>
    [Parameter] public string TagColor { get; init; } = "blue";
    [Parameter] public string Title { get; init; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// This is component-local state and not a parameter, so a parent re-render does not reset it.
    /// </summary>
    private bool IsOpen { get; set; }

    protected override void OnInitialized()
    {
        // OnInitialized runs once per component instance. If the parent later changes
        // IsInitiallyOpen, the section does not open or close.
        IsOpen = IsInitiallyOpen;
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "border-t border-trueGray-200");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "class", "group w-full py-2 flex items-center justify-between");
        // An EventCallback created with this component as receiver makes Blazor re-render it after
        // the toggle, which shows or hides Content.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsOpen = !IsOpen));

        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "text-trueGray-600 font-medium text-tiny flex items-center gap-1");
        builder.OpenElement(7, "span");
        builder.AddContent(8, Title);
        builder.CloseElement();
        if (IsLinked)
        {
            // The icon stays hidden until the pointer is over the button, which carries the
            // "group" class.
            builder.AddMarkupContent(9, "<span class=\"hidden group-hover:inline-block\"><i class=\"fas fa-external-link text-blue-600\"></i></span>");
        }
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "flex items-center gap-2");
        // The tag is skipped when Tag is null or empty.
        if (!string.IsNullOrEmpty(Tag))
        {
            builder.OpenComponent<Evvitor.Base.Components.Tag>(13);
            builder.AddComponentParameter(14, "Title", Tag);
            builder.AddComponentParameter(15, "Color", TagColor);
            builder.CloseComponent();
        }
        builder.OpenElement(16, "span");
        // When open, the chevron is turned 180 degrees to point up. When closed, the extra class
        // is an empty string.
        builder.AddAttribute(17, "class", "text-trueGray-500 " + (IsOpen ? "-rotate-180" : ""));
        builder.AddMarkupContent(18, "<i class=\"fas fa-chevron-down\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // While closed, Content is left out of the render tree rather than hidden. Anything it
        // contains is rebuilt each time the section opens.
        if (IsOpen)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "mb-4");
            builder.AddContent(21, Content);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
