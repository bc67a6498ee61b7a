/*
 * Shows the image when ImageUrl is set, and otherwise a centred TypeIcon on a background class
 * derived from TypeId.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.Base.Components.Icons;

namespace Evvitor.Base.Components;

/// <summary>
/// An element's image, or without one its type icon (the BPMN type's when given) on the type's
/// light background.
/// </summary>
public class ImageIcon : ComponentBase
{
    [Parameter] public string ImageUrl { get; set; }
    [Parameter] public string TypeId { get; set; }
    [Parameter] public string BpmnTypeId { get; set; }
    [Parameter] public string HoverText { get; set; }
    [Parameter] public string ImageCss { get; set; } = "object-cover w-full h-full";
    [Parameter] public string IconCss { get; set; } = string.Empty;
    [Parameter] public bool HideBackgroundColor { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrEmpty(ImageUrl))
        {
            builder.OpenElement(0, "img");
            builder.AddAttribute(1, "src", ImageUrl);
            builder.AddAttribute(2, "alt", HoverText);
            builder.AddAttribute(3, "title", HoverText);
            builder.AddAttribute(4, "class", ImageCss);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(5, "div");
        // The class is built from the lowercased TypeId; for example, "Process" gives
        // "sy-process-bg-light". HideBackgroundColor leaves the class out.
        builder.AddAttribute(6, "class", "flex items-center justify-center w-full h-full " + (HideBackgroundColor ? "" : $"sy-{TypeId?.ToLower()}-bg-light"));
        builder.OpenComponent<TypeIcon>(7);
        // BpmnTypeId replaces TypeId only for the icon; the background still follows TypeId. For
        // example, TypeId "Task" with BpmnTypeId "UserTask" gives a task background with a
        // usertask icon.
        builder.AddComponentParameter(8, nameof(TypeIcon.Type), string.IsNullOrEmpty(BpmnTypeId) ? TypeId : BpmnTypeId);
        builder.AddComponentParameter(9, nameof(TypeIcon.TypeName), HoverText);
        builder.AddComponentParameter(10, nameof(TypeIcon.IconCss), "not-italic " + IconCss);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
