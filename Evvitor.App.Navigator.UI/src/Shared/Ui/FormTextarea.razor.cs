/*
 * Renders a screen-reader-only label followed by a four-row textarea. Both are tied together
 * through Name: it sets the label's for and the textarea's name and id. Title supplies both the
 * hidden label text and the visible placeholder. The component takes no value parameter and raises
 * no change event.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class FormTextarea : ComponentBase {
   [Parameter]
   public string Title { get; set; }
   [Parameter]
   public string Name { get; set; }

   [Inject] private IDateService DateService { get; set; }
   [Inject] private INavigationService NavigationService { get; set; }
   [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }

   [Inject] private IDispatcher Dispatcher { get; set; }

   protected override void BuildRenderTree(RenderTreeBuilder builder) {
      builder.OpenElement(0, "label");
      // The label's for must match the textarea id set below for assistive technology to link
      // them. Both come from Name, so Name should be unique on the page.
      builder.AddAttribute(1, "for", Name);
      builder.AddAttribute(2, "class", "sr-only");
      builder.AddContent(3, Title);
      builder.CloseElement();
      builder.AddMarkupContent(4, "\r\n");
      builder.OpenElement(5, "textarea");
      builder.AddAttribute(6, "rows", "4");
      builder.AddAttribute(7, "name", Name);
      builder.AddAttribute(8, "id", Name);
      builder.AddAttribute(9, "class", "shadow-sm focus:ring-blue-600 focus:border-blue-600 block w-full sm:text-sm bg-trueGray-100 border-2 border-trueGray-400 rounded-md placeholder-trueGray-400");
      builder.AddAttribute(10, "placeholder", Title);
      builder.CloseElement();
   }
}
