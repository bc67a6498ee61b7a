/*
 * Renders the journal profile page for one journal element: a heading with the element's type
 * name, name and a localized title, an overview column fed from the element's links, description,
 * image, purpose and scope, and a side column of profile widgets. The side column is built inside
 * a child container component whose instance is captured during rendering, and the column's
 * visibility class is read from that instance on each render. Every side widget gets its values
 * from the same element. The start-process button does not open anything itself; it hands its
 * click to the Fluxor dispatcher as an action.
 */
using System.Collections.Generic;
using System.Linq;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Modals.ReleaseHistoryModal;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class ProfileComponent : ComponentBase
{
    [Parameter]
    public IBasicJournalElement Element
    {
        get => _element;
        // A null parameter value is replaced by an empty JournalElement, so the render methods can
        // read members of Element directly.
        init => _element = value ?? new JournalElement();
    }

    private HasDivContainerComponent ContainerRef { get; set; }

    /// <summary>
    /// On the first render the container has not been captured yet, so the null-conditional yields
    /// false and the side column gets "hidden". After capture, the container's HasContent chooses
    /// between "block" and "hidden".
    /// </summary>
    private string ContentCssClass => ContainerRef?.HasContent ?? false ? "block" : "hidden";


    [Inject] IFeatureService FeatureService { get; init; }

    [Inject] private IDateService DateService { get; set; }

    [Inject] private INavigationService NavigationService { get; set; }

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    IBasicJournalElement _element = new JournalElement();

    /// <summary>
    /// Takes the name of the first element related under "globalOrganisations", or null when there
    /// is none. For example, two related organisations yield only the first one's name.
    /// </summary>
    private string GlobalOrganisationName => Element.GetRelatedElements("globalOrganisations").FirstOrDefault()?.Name;

    /// <summary>
    /// The projection is deferred, so it runs again each time the receiving component enumerates
    /// it.
    /// </summary>
    private IEnumerable<string> LocalOrganisationNames =>
        Element.GetRelatedElements("multipleOrganisations").Select(x => x.Name);

    private void OpenTaskSelectionModal()
    {
        // Only dispatches the action; showing the modal is left to whatever in the store handles
        // ShowSelectTasksModalAction.
        Dispatcher.Dispatch(new ShowSelectTasksModalAction());
    }

    /// <summary>
    /// Sequence numbers are fixed literals per source position so the renderer's diff can match
    /// frames between renders; changing them per render would make it replace nodes instead of
    /// updating them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container py-24");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex flex-col items-center mb-8");
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "text-blue-600 font-bold");
        builder.AddContent(6, Element.TypeName);
        builder.AddContent(7, ": ");
        builder.AddContent(8, Element.Name);
        builder.CloseElement();
        builder.OpenElement(9, "h1");
        builder.AddAttribute(10, "class", "text-2xl font-bold text-trueGray-800 sm:text-3xl md:text-4xl leading-tight");
        builder.AddContent(11, Localizer["Journal_Overview"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "mt-4 flex flex-col lg:flex-row lg:justify-center gap-8");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "lg:w-2/3 space-y-8");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "col-span-2 h-full");
        builder.OpenComponent<OverviewComponent>(18);
        builder.AddComponentParameter(19, "Attachments", Element.AggregatedViewerLinks);
        builder.AddComponentParameter(20, "Description", Element.HtmlDescription);
        builder.AddComponentParameter(21, "ImageUrl", Element.ImageUrl);
        builder.AddComponentParameter(22, "Purpose", Element.Purpose);
        builder.AddComponentParameter(23, "Scope", Element.Scope);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "data-id", "divProfileContainer");
        // HasContent is read here before the child container renders in this pass, so the class
        // reflects the container's state from its earlier render.
        builder.AddAttribute(26, "class", "flex-1 " + ContentCssClass);
        builder.OpenComponent<HasDivContainerComponent>(27);
        builder.AddComponentParameter(28, "Id", "divContainer");
        builder.AddComponentParameter(29, "Class", "space-y-4");
        // The method group becomes a RenderFragment, so the widgets render inside the container
        // with their own sequence numbers starting again at 0.
        builder.AddComponentParameter(30, "ChildContent", (RenderFragment)RenderProfileWidgets);
        // Stores the child instance so that ContentCssClass can query it on later renders.
        builder.AddComponentReferenceCapture(31, reference => ContainerRef = (HasDivContainerComponent)reference);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderProfileWidgets(RenderTreeBuilder builder)
    {
        // The button appears only when the feature flag is on and the element's Type counts as a
        // process type. Both checks run again on every render of this fragment.
        if (FeatureService.IsActivated("enable-actioncenter") && Constants.IsProcessType(Element.Type))
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn--blue font-semibold py-4 text-tiny w-full whitespace-nowrap flex justify-between");
            // Creating the callback with this as receiver makes the component re-render after the
            // click, as for any EventCallback bound to a component.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenTaskSelectionModal));
            builder.OpenElement(3, "span");
            builder.AddContent(4, Localizer["Journal_StartProcess"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(5, " <i class=\"ml-2 fas fa-solid fa-play\"></i>");
            builder.CloseElement();
        }

        // With no manuals the whole dropdown is left out, so no toggle without entries is shown.
        if (Element.Manuals.Any())
        {
            builder.OpenComponent<Dropdown>(6);
            builder.AddComponentParameter(7, "Placement", TooltipPlacement.BottomEnd);
            builder.AddComponentParameter(8, "Toggle", (RenderFragment)RenderManualsToggle);
            builder.AddComponentParameter(9, "Content", (RenderFragment)RenderManualsList);
            builder.CloseComponent();
        }

        builder.OpenComponent<ResponsibleComponent>(10);
        builder.AddComponentParameter(11, "Responsible", Element.Responsible);
        builder.CloseComponent();

        builder.OpenComponent<AccountableOrganizationsComponent>(12);
        builder.AddComponentParameter(13, "GlobalOrganizationName", GlobalOrganisationName);
        builder.AddComponentParameter(14, "LocalOrganizationNames", LocalOrganisationNames);
        builder.CloseComponent();

        builder.OpenComponent<AuthorsComponent>(15);
        builder.AddComponentParameter(16, "Author", Element.Author);
        builder.AddComponentParameter(17, "SecondaryAuthors", Element.SecondaryAuthors);
        builder.CloseComponent();

        builder.OpenComponent<QualityManagersComponent>(18);
        builder.AddComponentParameter(19, "QualityManagers", Element.QualityManagers);
        builder.CloseComponent();

        // This is the only widget here that receives no values from the element.
        builder.OpenComponent<ReleaseHistoryComponent>(20);
        builder.CloseComponent();
    }

    private void RenderManualsToggle(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn btn--light font-semibold py-4 text-tiny text-trueGray-800 w-full whitespace-nowrap flex justify-between");
        builder.OpenElement(3, "span");
        builder.AddContent(4, Localizer["Journal_DownloadHandbook"].Value);
        builder.CloseElement();
        builder.OpenComponent<PopperTooltip>(5);
        builder.AddComponentParameter(6, "ForceShow", true);
        builder.AddComponentParameter(7, "Reference", (RenderFragment)(iconBuilder =>
            iconBuilder.AddMarkupContent(0, "<i class=\"ml-2 text-trueGray-500 fas fa-arrow-to-bottom\"></i>")));
        builder.AddComponentParameter(8, "ToolTip", (RenderFragment)(tooltipBuilder =>
            tooltipBuilder.AddContent(0, Localizer["ProfileComponent_DownloadManuals"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderManualsList(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "text-trueGray-500 text-xs");

        // Each manual reuses sequence numbers 2 to 5. The lambdas capture the foreach variable,
        // which C# gives a fresh copy per iteration, so each link and tooltip shows its own
        // manual.
        foreach (var manual in Element.Manuals)
        {
            builder.OpenElement(2, "li");
            builder.OpenComponent<PopperTooltip>(3);
            builder.AddComponentParameter(4, "Reference", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.OpenElement(0, "a");
                linkBuilder.AddAttribute(1, "href", manual.Url);
                linkBuilder.AddAttribute(2, "target", "_blank");
                // The link opens in a new tab; noopener and noreferrer keep the opened page from
                // getting a handle to this window and from receiving the referrer.
                linkBuilder.AddAttribute(3, "rel", "noopener noreferrer");
                linkBuilder.AddAttribute(4, "class", "block px-4 py-2 hover:bg-trueGray-100 truncate");
                linkBuilder.AddContent(5, manual.Title);
                linkBuilder.CloseElement();
            }));
            builder.AddComponentParameter(5, "ToolTip", (RenderFragment)(tooltipBuilder =>
                tooltipBuilder.AddContent(0, manual.Title)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
