/*
 * Supplies the multi-line property view with its description, display name and text value,
 * formatting the latter two against the current search filters. When SelectedFilters reports
 * IsDefault, the strings are only HTML-encoded. Otherwise, including when SelectedFilters is null,
 * they are passed to ReturnHighlightedText with the search text.
 */
using System.Net;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body.TypedComponents;

[Authorize]
public partial class MultiLinePropertyComponent
{
	[Parameter, EditorRequired]
	public MultiLineDataProvider DataProvider { get; init; } = default!;

	[Parameter, EditorRequired]
	public DetailModalFilterArgs SelectedFilters { get; init; } = default!;

	[Parameter, EditorRequired]
	public IDetailUiInformation UiDisplay { get; init; } = default!;

	[Inject]
	private IDateService DateService { get; set; } = default!;

	[Inject]
	private INavigationService NavigationService { get; set; } = default!;

	[Inject]
	private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

	[Inject]
	private IDispatcher Dispatcher { get; set; } = default!;

	private string? Description => UiDisplay?.Property?.Description;

	private string? DisplayName
	{
		get
		{
			// A null SelectedFilters falls to false here, so the highlighting branch runs with a
			// null search text.
			if (SelectedFilters?.IsDefault ?? false)
				return WebUtility.HtmlEncode(UiDisplay?.Property?.DisplayName);
			return UiDisplay?.Property?.DisplayName?.ReturnHighlightedText(SelectedFilters?.SearchText, false, false);
		}
	}

	private string? Value
	{
		get
		{
			var value = DataProvider.GetValue(SelectedFilters);
			if (SelectedFilters?.IsDefault ?? false)
				return WebUtility.HtmlEncode(value);
			// Unlike DisplayName, both the value and the search text are HTML-encoded before
			// highlighting, so both sides are in the same encoded form. For example, a "&" in
			// either becomes "&amp;" before being handed on.
			return WebUtility.HtmlEncode(value)?.ReturnHighlightedText(WebUtility.HtmlEncode(SelectedFilters?.SearchText), false, false);
		}
	}
}
