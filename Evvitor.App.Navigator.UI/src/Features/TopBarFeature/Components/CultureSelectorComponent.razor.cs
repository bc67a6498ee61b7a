/*
 * Renders a language dropdown that shows the active culture and lists the cultures held in the
 * injected Fluxor global state. The culture list and the current culture are read from that state
 * on every render, so the component keeps no selection of its own and shows whatever the state
 * holds. Clicking an item goes through CurrentCultureChanged, which dispatches a
 * ChangeCurrentCultureAction only when the picked LCID differs from the current one; the state
 * then drives the next render.
 */
using System;
using System.Globalization;
using System.Linq;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.TopBarFeature.Components;

[Authorize]
public class CultureSelectorComponent
    : FluxorComponent
{
    private EvvitorCulture[] Cultures
    {
        get
        {
            // When AvailableCultures reports IsDefault, an empty array is returned instead of
            // reading it, so the lookups and the list loop below simply see no cultures.
            if (GlobalAppState.Value.AvailableCultures.IsDefault == false)
            {
                return GlobalAppState.Value.AvailableCultures.ToArray();
            }
            return Array.Empty<EvvitorCulture>();
        }
    }

    private CultureInfo CurrentCulture => GlobalAppState.Value.CurrentCulture;

    private EvvitorCulture CurrentEvvitorCulture
    {
        get
        {
            // The state's culture is tried first and the thread's CultureInfo.CurrentCulture
            // second; with state LCID 1031, a list holding only 1033 and a thread culture of 1033,
            // the 1033 entry is returned. If neither matches, the result is null.
            var culture = Cultures.FirstOrDefault(x => x.Lcid == CurrentCulture.LCID);
            culture ??= Cultures.FirstOrDefault(x => x.Lcid == CultureInfo.CurrentCulture.LCID);
            return culture;
        }
    }

    [Inject]
    private IState<GlobalState> GlobalAppState { get; init; }

    private bool IsVisible { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; init; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    private void CurrentCultureChanged(CultureInfo newCulture)
    {
        // Cultures are compared by LCID only, so picking the already active language dispatches
        // nothing.
        if (newCulture.LCID == CurrentCulture.LCID)
        {
            return;
        }
        Dispatcher.Dispatch(new ChangeCurrentCultureAction(newCulture.LCID));
    }

    private void ToggleVisibility()
    {
        IsVisible = !IsVisible;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Dropdown parameters are passed by name, and the toggle button and item list are handed
        // over as RenderFragment delegates for the Dropdown to render.
        builder.OpenComponent<Evvitor.Base.Components.Dropdown>(0);
        builder.AddComponentParameter(1, "HideOnClick", true);
        builder.AddComponentParameter(2, "Placement", TooltipPlacement.BottomEnd);
        builder.AddComponentParameter(3, "Offset", new double[] { 0d, 2d });
        builder.AddComponentParameter(4, "WrapperClasses", "border border-trueGray-200");
        builder.AddComponentParameter(5, "Toggle", (RenderFragment)RenderToggle);
        builder.AddComponentParameter(6, "Content", (RenderFragment)RenderContent);
        builder.CloseComponent();
    }

    private void RenderToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "id", "CultureSelectionDropdown");
        builder.AddAttribute(2, "class", "rounded-md text-left w-full cursor-pointer border border-trueGray-200 px-3 py-1 shadow-sm focus:border-trueGray-500 focus:ring-inset focus:ring-1 focus:ring-trueGray-500");
        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "block text-xxs font-medium text-trueGray-400");
        builder.AddContent(5, (string)Localizer["UserMenu_Languages"]);
        builder.CloseElement();
        builder.OpenElement(6, "p");
        builder.AddAttribute(7, "class", "text-trueGray-800 text-sm");
        // The label falls back to the CultureInfo display name when no listed culture matches,
        // except for the invariant culture, which shows an empty label.
        var cultureName = CurrentEvvitorCulture?.GetName(CurrentCulture.LCID)
            ?? (CurrentCulture.LCID != CultureInfo.InvariantCulture.LCID ? CurrentCulture.DisplayName : string.Empty);
        builder.AddContent(8, cultureName);
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        // Sequence numbers 1 to 4 repeat on every iteration, which is how Blazor expects loop
        // bodies to be numbered.
        foreach (var culture in Cultures)
        {
            builder.OpenElement(1, "li");
            builder.AddAttribute(2, "class", "px-4 py-1.5 transition hover:bg-trueGray-100 cursor-pointer");
            // Each foreach iteration has its own culture variable, so every item's callback
            // dispatches the culture it was built for.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CurrentCultureChanged(culture.Culture)));
            // The name is requested through the overload taking a CultureInfo, passing the item's
            // own culture.
            builder.AddContent(4, culture.GetName(culture.Culture));
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
