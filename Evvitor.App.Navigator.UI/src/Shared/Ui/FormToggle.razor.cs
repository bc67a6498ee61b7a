/*
 * Renders an accessible on/off switch, with the Title text placed either before or after it
 * depending on TitlePrefixed. The button's background colour, knob offset and aria-checked all
 * follow Value. A click raises OnToggle with the negated Value, but the component does not change
 * Value itself, so the switch only moves once the parent passes the new state back in.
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

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class FormToggle : ComponentBase {
    [Parameter]
    public EventCallback<bool> OnToggle { get; init; }
    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public bool TitlePrefixed { get; set; }
    [Parameter]
    public string Name { get; set; }
    /// <summary>
    /// Defaults to true, so the switch stays clickable when the parent omits this parameter.
    /// </summary>
    [Parameter]
    public bool Enabled { get; init; } = true;
    [Parameter]
    public bool Value { get; set; }

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

   /// <summary>
   /// Sends the opposite of the current state, so Value false raises OnToggle with true. Repeated
   /// clicks before the parent updates Value all send the same value.
   /// </summary>
   private async Task Toggle() {
      await OnToggle.InvokeAsync(!Value);
   }

   protected override void BuildRenderTree(RenderTreeBuilder builder) {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "flex items-center");
      // Exactly one of the two mutually exclusive title spans is rendered. The id Name on that
      // span is what the button's aria-labelledby points to.
      if (TitlePrefixed) {
         builder.OpenElement(2, "span");
         builder.AddAttribute(3, "class", "mr-3 cursor-pointer");
         builder.AddAttribute(4, "id", Name);
         builder.OpenElement(5, "span");
         builder.AddAttribute(6, "class", "text-sm text-trueGray-500");
         builder.AddContent(7, Title);
         builder.CloseElement();
         builder.CloseElement();
      }
      builder.OpenElement(8, "button");
      builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
      builder.AddAttribute(10, "type", "button");
      // Blazor omits a boolean attribute whose value is false, so disabled appears only when
      // Enabled is false.
      builder.AddAttribute(11, "disabled", !Enabled);
      builder.AddAttribute(12, "class", (Value ? "bg-blue-600" : "bg-trueGray-200") + " relative inline-flex flex-shrink-0 h-6 w-11 border-2 border-transparent rounded-full cursor-pointer transition-colors ease-in-out duration-200 focus:outline-none focus:ring-2 focus:ring-offset-2 focus:ring-blue-600 disabled:cursor-not-allowed disabled:opacity-50");
      builder.AddAttribute(13, "role", "switch");
      // This is "true" or "false" following Value.
      builder.AddAttribute(14, "aria-checked", Value ? "true" : "false");
      builder.AddAttribute(15, "aria-labelledby", Name);
      builder.OpenElement(16, "span");
      builder.AddAttribute(17, "aria-hidden", "true");
      // Moves the knob to the right with translate-x-5 when Value is true. aria-hidden keeps this
      // purely visual span out of assistive technology.
      builder.AddAttribute(18, "class", (Value ? "translate-x-5" : "translate-x-0") + " pointer-events-none inline-block h-5 w-5 rounded-full bg-white shadow transform ring-0 transition ease-in-out duration-200");
      builder.CloseElement();
      builder.CloseElement();
      if (!TitlePrefixed) {
         builder.OpenElement(19, "span");
         builder.AddAttribute(20, "class", "ml-3 cursor-pointer");
         builder.AddAttribute(21, "id", Name);
         builder.OpenElement(22, "span");
         builder.AddAttribute(23, "class", "text-sm text-trueGray-500");
         builder.AddContent(24, Title);
         builder.CloseElement();
         builder.CloseElement();
      }
      builder.CloseElement();
   }
}
