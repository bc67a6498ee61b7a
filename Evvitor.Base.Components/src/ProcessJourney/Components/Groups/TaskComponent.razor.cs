/*
 * Renders a single task as a card. The card shows the task name, limited to two lines and
 * highlighted for the current filter text, beside a type icon. The icon's type and type name are
 * not on the task reference. They are looked up in the cascaded AggregatedRelationsWithAttachments
 * dictionary by the task's VersionId parsed as a Guid. Unknown ids fall back to empty strings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.Icons;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.Text;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Components.Groups;


public class TaskComponent : ComponentBase
{
    //----------------------------------------------------------------------------------------------------------------------
    // Injections
    //----------------------------------------------------------------------------------------------------------------------
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    /// <summary>
    /// Supplied by an ancestor and only read here. An empty dictionary leaves every task without an
    /// icon type or type name.
    /// </summary>
    [CascadingParameter] public Dictionary<Guid, ProcessJourneyRelationElement> AggregatedRelationsWithAttachments { get; set; } = new();

    [Parameter] public RelatedElementRef Task { get; set; }
    [Parameter] public string TextToHighlight { get; set; } = string.Empty;

    /// <summary>
    /// Both lookups scan the whole dictionary and call Guid.Parse on each comparison, every time
    /// they are read during a render. A VersionId that is not a valid Guid makes Guid.Parse throw a
    /// FormatException. A missing key gives FirstOrDefault a null, which becomes an empty string.
    /// </summary>
    private string Icon => AggregatedRelationsWithAttachments.Where(x => x.Key == Guid.Parse(Task.VersionId)).Select(x => x.Value.BpmnType).FirstOrDefault() ?? string.Empty;
    private string TypeName => AggregatedRelationsWithAttachments.Where(x => x.Key == Guid.Parse(Task.VersionId)).Select(x => x.Value.ConsolidatedTypeName).FirstOrDefault() ?? string.Empty;
    private const int LINES_TO_DISPLAY_TASKNAME = 2;

    private string GetHighlightedText(string text)
    {
        return Util.Utils.ReturnHighlightedText(text, TextToHighlight, false, false);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null task renders nothing at all, not even the outer wrapper.
        if (Task == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative flex gap-x-1 items-center justify-center cursor-pointer");
        builder.AddMarkupContent(2, "<div style=\"margin-top: 7px;\" class=\"absolute z-4 top-1 h-14 rounded-full w-4 -left-1 bg-blue-500\"></div>\r\n        ");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "style", "margin-top: 7px;");
        builder.AddAttribute(5, "class", " w-full relative rounded bg-trueGray-100 text-trueGray-600 border border-transparent");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "flex pl-2 pr-1.5 py-1.5 h-16");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "flex flex-col");
        builder.OpenComponent<MultilineText>(10);
        // MultilineText receives the text after it has passed through the highlighting helper, not
        // the raw name.
        builder.AddComponentParameter(11, "LinesToDisplay", LINES_TO_DISPLAY_TASKNAME);
        builder.AddComponentParameter(12, "Text", GetHighlightedText(Task.Name));
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(13, "\r\n                ");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "flex flex-col items-center flex-shrink-0 ml-auto pl-4");
        builder.OpenComponent<TypeIcon>(16);
        builder.AddComponentParameter(17, "IconCss", "not-italic");
        builder.AddComponentParameter(18, "Type", Icon);
        builder.AddComponentParameter(19, "TypeName", TypeName);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
