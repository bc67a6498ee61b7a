/*
 * Renders the header of a widget editor modal: the title and a language dropdown built from the
 * Cultures parameter. Choosing a language does not change the shown language by itself;
 * SelectCulture only raises OnChangeLanguage with the chosen LCID. The toggle label changes when
 * the parent passes a new CurrentLcid or calls UpdateLcid. In the list the default culture comes
 * first in bold, followed by the remaining cultures in list order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using System.Linq;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;

[Authorize]
public class EditorHeader
    : ComponentBase
{
    [Parameter]
    public List<EvvitorCulture> Cultures { get; set; }

    [Parameter]
    public int CurrentLcid { get; set; }

    [Parameter]
    public EventCallback<int> OnChangeLanguage { get; set; }

    [Parameter]
    public string Title { get; set; }

    /// <summary>
    /// Cultures must be set before rendering, since Find is called on it directly. CurrentLcid is
    /// matched first, then the thread's current culture; the result is null when neither is in the
    /// list.
    /// </summary>
    private EvvitorCulture CurrentCulture
    {
        get
        {
            var culture = Cultures.Find(x => x.Lcid == CurrentLcid);
            culture ??= Cultures.Find(x => x.Lcid == System.Globalization.CultureInfo.CurrentCulture.LCID);
            return culture;
        }
    }

    /// <summary>
    /// The first entry flagged IsDefaultCulture, or null when no entry carries the flag.
    /// </summary>
    private EvvitorCulture DefaultCulture => Cultures.Find(x => x.IsDefaultCulture);

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// This sets the parameter directly and re-renders; a later parent render that passes
    /// CurrentLcid again replaces this value.
    /// </summary>
    public void UpdateLcid(int newLcid)
    {
        CurrentLcid = newLcid;
        StateHasChanged();
    }

    /// <summary>
    /// Only the LCID is forwarded, so the header's own CurrentLcid stays as it is until the parent
    /// updates it.
    /// </summary>
    private async Task SelectCulture(System.Globalization.CultureInfo selectedCulture)
    {
        await OnChangeLanguage.InvokeAsync(selectedCulture.LCID);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers 0 to 13 are unique in this method; the toggle and content fragments are
        // separate delegates with their own numbering.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center space-x-2 truncate mr-auto");
        // The icon is inserted as raw markup rather than built element by element.
        builder.AddMarkupContent(2, "<i class=\"fas fa-cogs text-trueGray-400\"></i>");
        builder.OpenElement(3, "h3");
        builder.AddAttribute(4, "class", "text-lg font-bold text-trueGray-800 truncate");
        builder.AddAttribute(5, "id", "modal-title");
        builder.AddContent(6, Title);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "flex items-center space-x-2 flex-shrink-0");
        builder.OpenComponent<Evvitor.Base.Components.Dropdown>(9);
        builder.AddComponentParameter(10, "HideOnClick", true);
        builder.AddComponentParameter(11, "Placement", TooltipPlacement.BottomEnd);
        builder.AddComponentParameter(12, "Toggle", (RenderFragment)RenderToggle);
        builder.AddComponentParameter(13, "Content", (RenderFragment)RenderContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "text-sm text-trueGray-500 rounded p-0.5 focus:ring focus:ring-trueGray-200");
        builder.AddMarkupContent(3, "<i class=\"fas fa-chevron-down\"></i>");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class");
        // The matched culture is named in the CurrentLcid language even when the match came from
        // the thread-culture fallback; for example, with CurrentLcid 1031 not listed and a thread
        // culture of 1033, the 1033 entry is named for LCID 1031. A null culture leaves the span
        // empty.
        builder.AddContent(6, CurrentCulture?.GetName(CurrentLcid));
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "w-full text-left mt-2 max-w-sm max-h-80 overflow-y-auto overscroll-contain text-sm text-trueGray-500");

        // This item is emitted even when no default culture exists, and its text is then empty.
        builder.OpenElement(2, "li");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectCulture(DefaultCulture?.Culture)));
        builder.AddAttribute(4, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "style", "font-weight: bold;");
        // The default culture is named in its own language, as are the other items below.
        builder.AddContent(7, DefaultCulture?.GetName(DefaultCulture.Lcid));
        builder.CloseElement();
        builder.CloseElement();

        // Entries flagged as default are skipped here, so the first of them is not listed twice.
        foreach (var culture in Cultures.Where(x => !x.IsDefaultCulture))
        {
            builder.OpenElement(8, "li");
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectCulture(culture.Culture)));
            builder.AddAttribute(10, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors");
            builder.OpenElement(11, "span");
            builder.AddContent(12, culture.GetName(culture.Lcid));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
