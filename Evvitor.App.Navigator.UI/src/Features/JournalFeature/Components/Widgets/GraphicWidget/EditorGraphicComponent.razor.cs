/*
 * Loads one graphic element from the graphic service by ElementId, tenant and company each time
 * Blazor sets the component's parameters. It keeps the element in Element, which the render tree
 * passes on to the child editor component.
 */
#nullable enable

using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.GraphicWidget;

[Authorize]
public partial class EditorGraphicComponent : ComponentBase
{
	#region Injections

	[Inject]
	private IDateService DateService { get; set; }

	[Inject]
	private INavigationService NavigationService { get; set; }

	[Inject]
	private IStringLocalizer<SharedResources> Localizer { get; set; }

	[Inject]
	private IDispatcher Dispatcher { get; set; }

	[Inject]
	private IGraphicService GraphicService { get; init; }

	#endregion Injections

	[Parameter]
	public string CompanyId { get; init; }

	[Parameter]
	public Guid ElementId { get; init; }

	[Parameter]
	public string TenantId { get; init; }

	/// <summary>
	/// Starts as an empty instance. When the async load is still pending, Blazor renders once
	/// before it completes, and this instance is what that first render receives.
	/// </summary>
	private GraphicElement Element { get; set; } = new GraphicElement();

	protected override async Task OnParametersSetAsync()
	{
		await LoadEditorGraphicElement();
	}

	private async Task LoadEditorGraphicElement()
	{
		// An empty id skips the service call, logs an error and leaves Element unchanged. On the
		// first load it therefore stays the empty instance.
		if (ElementId == Guid.Empty)
		{
			Log.Error("Could not load tasks because the current editor graphic element did not have an Id.");
			return;
		}

		Element = await GraphicService.GetGraphicElement(ElementId, TenantId, CompanyId);
	}
}
