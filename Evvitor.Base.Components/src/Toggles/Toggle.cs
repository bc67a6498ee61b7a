/*
 * Renders an accessible switch button whose colour, knob position and aria-checked follow Value,
 * with a caption span before or after it. A click runs Flip, which inverts the component's own
 * Value and passes the new state to OnToggle. BuildTitle builds the caption inside a region.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evvitor.Base.Components.Toggles;

/// <summary>
/// An on/off switch with a caption before or after it. A click flips Value and reports the new
/// value through OnToggle.
/// </summary>
public class Toggle : ComponentBase
{
    [Parameter] public bool Value { get; set; }
    [Parameter] public EventCallback<bool> OnToggle { get; set; }
    [Parameter] public string Title { get; set; } = string.Empty;
    /// <summary>
    /// true puts the caption left of the switch, false right of it.
    /// </summary>
    [Parameter] public bool TitlePrefixed { get; set; }

    private async Task Flip()
    {
        // Value is flipped locally before the callback, so the switch redraws at once; a parent
        // that passes Value back sets it again on its next render.
        Value = !Value;
        await OnToggle.InvokeAsync(Value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center");
        if (TitlePrefixed)
        {
            BuildTitle(builder, 2, "mr-3");
        }
        builder.OpenElement(3, "button");
        builder.AddAttribute(4, "type", "button");
        builder.AddAttribute(5, "role", "switch");
        builder.AddAttribute(6, "aria-checked", Value ? "true" : "false");
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Flip));
        builder.AddAttribute(8, "class", (Value ? "bg-blue-600" : "bg-trueGray-200") + " relative inline-flex flex-shrink-0 h-6 w-11 border-2 border-transparent rounded-full cursor-pointer transition-colors ease-in-out duration-200 focus:outline-none focus:ring-2 focus:ring-offset-2 focus:ring-blue-600");
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "aria-hidden", "true");
        // translate-x-5 moves the knob to the right while the switch is on.
        builder.AddAttribute(11, "class", (Value ? "translate-x-5" : "translate-x-0") + " pointer-events-none inline-block h-5 w-5 rounded-full bg-white shadow transform ring-0 transition ease-in-out duration-200");
        builder.CloseElement();
        builder.CloseElement();
        if (!TitlePrefixed)
        {
            BuildTitle(builder, 12, "ml-3");
        }
        builder.CloseElement();
    }

    private void BuildTitle(RenderTreeBuilder builder, int sequence, string margin)
    {
        // The region gives the span its own sequence numbers 0 to 2, and the distinct outer
        // numbers 2 and 12 let the renderer tell the prefixed caption from the suffixed one when
        // TitlePrefixed changes.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", margin + " text-sm text-trueGray-500");
        builder.AddContent(2, Title);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
