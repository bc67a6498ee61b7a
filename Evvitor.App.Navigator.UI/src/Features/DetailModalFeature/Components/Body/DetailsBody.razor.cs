/*
 * Renders the detail modal body as a tab set with one DetailsTab per category group and, when the
 * element has version history, a release history tab, followed by a close button. Each parameter
 * update regroups Categories by category, and the TabSet's content fragment reads that grouping
 * whenever it renders. The header template places a journal button above two tab pickers: a select
 * for small screens and a nav bar for wider ones, both filled with the same tab headers. The
 * select switches tabs through the captured TabSet reference.
 */
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Shared.Ui;
using System.Collections.Immutable;
using JournalsCommon = Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Shared.Ui.Filter;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.Service.OpenAI.Responses;
using Microsoft.JSInterop;
using Fluxor;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Service.Search.Models.Documents;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body;

[Authorize]
public class DetailsBody : ComponentBase {
    [Parameter] [EditorRequired] public IFullDetailElement Element { get; init; }

    [Parameter] [EditorRequired] public EventCallback OnClose { get; init; }

    [Parameter] public bool DialogCentered { get; init; } = false;

    [Parameter] [EditorRequired] public ImmutableList<DetailUiDisplay> Categories { get; init; } = ImmutableList<DetailUiDisplay>.Empty;

    [Parameter] [EditorRequired] public IImmutableList<JournalsCommon.ReleaseHistoryElement> ReleaseHistoryElements { get; init; } = ImmutableList<JournalsCommon.ReleaseHistoryElement>.Empty;

    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Rebuilt from Categories in OnParametersSetAsync before each render; GroupBy is lazy, so the
    /// grouping is re-evaluated each time TabContent enumerates it.
    /// </summary>
    private IEnumerable<IGrouping<ICategory, DetailUiDisplay>> GroupedByCategory { get; set; }

    /// <summary>
    /// Filled by the reference capture on the TabSet, so it is set once the TabSet has rendered,
    /// which is before the select can raise its change event.
    /// </summary>
    private TabSet TabSetRef { get; set; }

    protected override async Task OnParametersSetAsync() {
        // Groups come out in the order their key first appears, so categories A, B, A give tab A
        // with two items, then tab B.
        GroupedByCategory = Categories.GroupBy(x => x.Category);
        await base.OnParametersSetAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<TabSet>(0);
        builder.AddComponentParameter(1, "ActiveCssClass", "border-blue-500 text-blue-600 rounded-t outline-none focus:ring-2 focus:ring-trueGray-200 whitespace-nowrap py-4 px-1 border-b-2 font-medium text-sm");
        builder.AddComponentParameter(2, "InactiveCssClass", "border-transparent text-trueGray-500 rounded-t outline-none focus:ring-2 focus:ring-trueGray-200 hover:text-trueGray-800 hover:border-trueGray-300 whitespace-nowrap py-4 px-1 border-b-2 font-medium text-sm");
        // The TabSet supplies its rendered tab headers as tabHeaders, and the template outputs
        // that same fragment twice: inside the small-screen select and inside the nav for wider
        // screens.
        builder.AddComponentParameter(3, "HeaderTemplate", (RenderFragment<RenderFragment>)(tabHeaders => header => {
            header.OpenElement(0, "div");
            header.AddAttribute(1, "class", "flex flex-col");
            header.OpenComponent<JournalButton>(2);
            header.AddComponentParameter(3, "Element", Element);
            header.CloseComponent();
            header.CloseElement();

            header.OpenElement(4, "div");
            header.AddAttribute(5, "class", "relative flex flex-col space-y-1 md:flex-row md:space-y-0 md:justify-between md:items-end mb-4 sm:border-b border-trueGray-200 overflow-x-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");

            header.OpenElement(6, "div");
            header.AddAttribute(7, "class", "sm:hidden");
            header.OpenElement(8, "label");
            header.AddAttribute(9, "for", "tabs");
            header.AddAttribute(10, "class", "sr-only");
            header.AddContent(11, Localizer["Home_SelectTab"].Value);
            header.CloseElement();
            header.OpenElement(12, "select");
            header.AddAttribute(13, "name", "tabs");
            header.AddAttribute(14, "class", "block w-full pl-3 pr-10 py-2 text-sm border-trueGray-300 focus:outline-none focus:ring-trueGray-200 focus:border-trueGray-200 sm:text-sm rounded-md");
            // The chosen option's value is read as the tab Id; Find returns null when no tab has
            // that Id, and that null is what SetActiveTab receives.
            header.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, tabId => {
                TabSetRef.SetActiveTab(TabSetRef.Tabs.Find(t => t.Id == (string)tabId.Value));
            }));
            header.OpenElement(16, "option");
            // Disabled first option shows the prompt text and cannot be picked back after another
            // tab is chosen.
            header.AddAttribute(17, "disabled", true);
            header.AddContent(18, Localizer["Home_SelectTab"].Value);
            header.CloseElement();
            // Cascades TabStyle.Option under the name "TabStyle" to the headers rendered inside
            // the select; the nav copy below receives no such cascaded value.
            header.OpenComponent<CascadingValue<TabStyle>>(19);
            header.AddComponentParameter(20, "Value", TabStyle.Option);
            header.AddComponentParameter(21, "Name", "TabStyle");
            header.AddComponentParameter(22, "ChildContent", (RenderFragment)(options => options.AddContent(0, tabHeaders)));
            header.CloseComponent();
            header.CloseElement();
            header.CloseElement();

            header.OpenElement(23, "div");
            header.AddAttribute(24, "class", "hidden sm:block py-0.5 w-full");
            header.OpenElement(25, "nav");
            header.AddAttribute(26, "class", "mb-[-2px] px-0.5 flex space-x-5");
            header.AddAttribute(27, "aria-label", Localizer["Home_Tabs"].Value);
            header.AddContent(28, tabHeaders);
            header.CloseElement();
            header.CloseElement();

            header.CloseElement();
        }));
        builder.AddComponentParameter(4, "TabContent", (RenderFragment)(content => {
            // Groups A and B produce two DetailsTab components in that order, each given its own
            // group's items as an immutable list plus the shared element and layout flag.
            foreach (var c in GroupedByCategory) {
                var e = c.ToImmutableList();
                content.OpenComponent<DetailsTab>(0);
                content.AddComponentParameter(1, "Groups", e);
                content.AddComponentParameter(2, "Category", c.Key);
                content.AddComponentParameter(3, "Element", Element);
                content.AddComponentParameter(4, "SideBySide", DialogCentered);
                content.CloseComponent();
            }

            // The history tab depends on Element.VersionHistory, but its rows come from
            // ReleaseHistoryElements. It can therefore appear while that list is still loading (null),
            // and the tab then shows as loading.
            if (Element.VersionHistory.Any()) {
                content.OpenComponent<DetailsReleaseHistoryTab>(5);
                content.AddComponentParameter(6, "SideBySide", DialogCentered);
                content.AddComponentParameter(7, "ReviewDate", Element.ReviewDate);
                // ToList hands the tab a new list on each render; the null-conditional passes null
                // rather than throwing while the list is absent.
                content.AddComponentParameter(8, "ReleaseHistoryElements", ReleaseHistoryElements?.ToList());
                content.CloseComponent();
            }
        }));
        // Stores the rendered TabSet instance so the select's change handler can call SetActiveTab
        // on it.
        builder.AddComponentReferenceCapture(5, value => TabSetRef = (TabSet)value);
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mt-6 flex");
        builder.OpenElement(8, "button");
        builder.AddAttribute(9, "data-id", "detailmodal-close-b");
        // Clicking only invokes the parent's OnClose callback; closing the modal is left to the
        // parent.
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClose));
        builder.AddAttribute(11, "class", "btn btn--white w-full sm:w-auto sm:ml-auto");
        builder.AddContent(12, Localizer["Dialog_Close"].Value);
        builder.CloseElement();
        builder.CloseElement();
    }
}
