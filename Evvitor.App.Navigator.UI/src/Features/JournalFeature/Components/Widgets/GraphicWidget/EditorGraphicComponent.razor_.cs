/*
 * Lays out the graphic widget: a wrapper holding PureEditorGraphicComponent, fed with the loaded
 * Element and the tenant and company ids, followed by a centred full-screen button. Clicking the
 * button sends only ElementId to the navigation service; the loaded Element itself is not handed
 * over.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.UI.Features.EditorGraphicFeature.Components;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using System.Runtime.CompilerServices;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget;

public partial class EditorGraphicComponent
{
	/// <summary>
	/// The integer passed with each builder call is a sequence number that Blazor's diffing uses to
	/// match nodes between renders. Each number must stay fixed and unique within this method, and
	/// every Open call must be closed in nesting order.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "div");
		__builder.AddAttribute(1, "class", "sy-journal-graphic");
		__builder.OpenElement(2, "div");
		__builder.AddAttribute(3, "class", "container relative");
		__builder.OpenComponent<PureEditorGraphicComponent>(4);
		// The child first gets the empty GraphicElement and then, on the following render, the
		// instance returned by the service.
		__builder.AddComponentParameter(5, "Element", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Element));
		__builder.AddComponentParameter(6, "TenantId", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(TenantId));
		__builder.AddComponentParameter(7, "CompanyId", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(CompanyId));
		__builder.CloseComponent();
		__builder.AddMarkupContent(8, "\r\n\r\n        ");
		__builder.OpenElement(9, "div");
		__builder.AddAttribute(10, "class", "flex justify-center w-full mt-4");
		__builder.OpenElement(11, "button");
		__builder.AddAttribute(12, "class", "btn btn--dark space-x-2 rounded-full");
		// ElementId is read when the click happens, and the flag passed alongside it is false;
		// what that flag selects is left to the navigation service.
		__builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToEditorGraphic(ElementId, false)));
		__builder.AddMarkupContent(14, "<i class=\"fas fa-up-right-and-down-left-from-center\"></i> ");
		__builder.OpenElement(15, "span");
		// The label text comes from the shared resource key, so it follows the current UI culture.
		__builder.AddContent(16, (object?)Localizer["Journal_Graphic_Fullscreen"]);
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
		__builder.CloseElement();
	}
}
