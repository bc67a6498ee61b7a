/*
 * Chat input box made of a textarea bound to InputText, a send button, a bar showing how much of
 * the character limit is used, and a responding notice shown while IsProcessing is true. Each
 * keystroke goes through the oninput binder into the InputText setter, which cuts over-long text
 * and recomputes Percentage. Enter or a click hands the text to OnMessageSent and clears the box.
 * The parent decides what sending does and when IsProcessing is raised, and it can clear the box
 * through Reset.
 */
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;

[Authorize]
public class MessageInputComponent : ComponentBase
{
    /// <summary>
    /// Hard cap on the characters kept, and also the divisor for the length bar.
    /// </summary>
    private const            int    MAX_LENGTH = 2000;
    private                  string _inputText;
    /// <summary>
    /// Share of MAX_LENGTH used, in whole percent from 0 to 100; it drives the bar width.
    /// </summary>
    private                  int    Percentage { get; set; }
    [Parameter] public       bool   IsProcessing { get; init; }
    [Parameter] public       EventCallback<string> OnMessageSent { get; set; }

    [Inject] private IDateService DateService { get; set; } = default!;

    [Inject] private INavigationService NavigationService { get; set; } = default!;

    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    [Inject] private IDispatcher Dispatcher { get; set; } = default!;

    /// <summary>
    /// Every write of the text passes through this setter, including binding, Reset and the
    /// clearing after a send.
    /// </summary>
    private string InputText
    {
        get => _inputText;
        set
        {
            _inputText = value;
            
            var oldPercentage = Percentage;
            // Integer division floors the result: 150 characters gives 15000 / 2000 = 7, so the
            // value moves only every 20 characters. A null value throws here because Length is
            // read, which is why callers assign string.Empty.
            Percentage = InputText.Length * 100 / MAX_LENGTH;
            // Pasting 2500 characters first yields 125; the value is then pinned to 100 and the
            // text cut to its first 2000 characters.
            if (InputText.Length > MAX_LENGTH)
            {
                Percentage = 100;
                _inputText = InputText[..MAX_LENGTH];
            }
            // Update on change
            if (oldPercentage != Percentage)
            {
                // When the setter runs outside this component's own event handlers, as with Reset
                // called by a parent, this call is what schedules a re-render.
                StateHasChanged();
            }
        }
    }
    
    public void Reset() => InputText = string.Empty;
    
    /// <summary>
    /// Whitespace-only text is ignored. The callback is awaited before the box is cleared.
    /// </summary>
    private async Task OnClick()
    {
        if (!string.IsNullOrWhiteSpace(InputText))
        {
            await OnMessageSent.InvokeAsync(InputText);
            InputText = string.Empty;
        }
    }
    
    /// <summary>
    /// Applies the same whitespace rule as OnClick. Here the callback is started without waiting
    /// for it, and the box is cleared right away.
    /// </summary>
    private void OnKeyUp(KeyboardEventArgs e)
    {
        if (e.Key == "Enter" && !string.IsNullOrWhiteSpace(InputText))
        {
            OnMessageSent.InvokeAsync(InputText);
            InputText = string.Empty;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-2 mt-6 flex flex-shrink-0 relative w-full");

        // Notice shown while the answer is being generated
        builder.OpenElement(2, "div");
        // While IsProcessing is true the notice sits in place. Otherwise it is hidden, transparent
        // and shifted down by half its height, and the transition classes animate the change.
        builder.AddAttribute(3, "class",
            "absolute bottom-6 inset-x-0 flex items-center justify-center transition-all duration-500 ease-out "
            + (IsProcessing ? "translate-y-0" : "opacity-0 invisible translate-y-1/2"));
        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "class", "btn--blue-bordered");
        builder.AddAttribute(6, "style", "cursor:default");
        // A disabled button with a default cursor serves only as a styled label that cannot be
        // clicked.
        builder.AddAttribute(7, "disabled");
        builder.AddMarkupContent(8, "<i class=\"fad fa-spinner-third fa-spin\"></i>\n            ");
        builder.OpenElement(9, "span");
        builder.AddContent(10, Localizer["AiChat_Responding"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n\n    ");

        // Input area
        builder.OpenElement(12, "div");
        // While processing, the input area moves down by its full height as the notice appears.
        builder.AddAttribute(13, "class",
            "flex w-full relative transition-all duration-300 ease-out " + (IsProcessing ? "translate-y-full" : ""));

        builder.OpenElement(14, "textarea");
        builder.AddAttribute(15, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyUp));
        builder.AddAttribute(16, "class",
            "h-24 px-2 pr-7 py-1 pb-4 transition-all duration-300 resize-none border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm outline-none ring-1 ring-transparent focus:ring-blue-600 focus:border-blue-600 text-sm leading-tight");
        builder.AddAttribute(17, "placeholder", Localizer["AiChat_InputText_Placeholder"].Value);
        // Two-way binding: value is formatted from InputText, and oninput writes back through the
        // setter on every keystroke. SetUpdatesAttributeName tells Blazor the browser changes
        // value itself, so the next diff compares against what the textarea holds.
        builder.AddAttribute(18, "value", BindConverter.FormatValue(InputText));
        builder.AddAttribute(19, "oninput",
            EventCallback.Factory.CreateBinder(this, (string value) => InputText = value, InputText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n        ");

        builder.OpenElement(21, "button");
        builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.AddAttribute(23, "class",
            "absolute inline-flex items-center justify-center right-1 top-1 w-6 h-6 hover:bg-trueGray-100 rounded-sm transition-all duration-300 ring-2 ring-transparent focus:ring-blue-100");
        builder.AddMarkupContent(24, "<i class=\"fa-solid fa-paper-plane-top text-blue-600\"></i>");
        builder.CloseElement();
        builder.AddMarkupContent(25, "\n        ");

        // Length indicator
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "absolute bottom-px inset-x-px rounded px-1.5 pt-1 pb-1.5 bg-white");
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "relative rounded-full h-1.5 bg-trueGray-200");
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class",
            "absolute left-0 h-full bg-gradient-to-r from-sky-500 to-purple-500 rounded-full");
        // Width follows Percentage, for example 7% at 150 characters and 100% at the cap.
        builder.AddAttribute(32, "style", "width: " + Percentage + "%");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
