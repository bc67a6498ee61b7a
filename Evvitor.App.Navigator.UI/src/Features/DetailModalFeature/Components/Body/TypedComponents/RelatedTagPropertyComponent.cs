/*
 * Formats related elements as tags for a property, fetched from the RelatedTagDataProvider under
 * the current filters. When present, the property's display name is folded into each tag in two
 * ways. It prefixes the hover text, and its abbreviation, with length argument 1, appears in
 * brackets before the title.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body.TypedComponents;

[Authorize]
public partial class RelatedTagPropertyComponent
{
	[Parameter, EditorRequired]
	public RelatedTagDataProvider DataProvider { get; init; } = default!;

	[Parameter, EditorRequired]
	public DetailModalFilterArgs SelectedFilters { get; init; } = default!;

	[Parameter, EditorRequired]
	public DetailUiDisplay UiDisplay { get; init; } = default!;

	[Inject]
	private IDateService DateService { get; set; } = default!;

	[Inject]
	private INavigationService NavigationService { get; set; } = default!;

	[Inject]
	private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

	[Inject]
	private IDispatcher Dispatcher { get; set; } = default!;

	private IEnumerable<RelatedElementRef> Value => DataProvider.GetValue(SelectedFilters);

	private string GetHoverTitle(RelatedElementRef element)
	{
		// Example: DisplayName "Owner" and element Name "Alpha" give "Owner - Alpha". A null or
		// empty DisplayName leaves just "Alpha".
		string hoverTitle = element.Name;
		if (!string.IsNullOrEmpty(UiDisplay?.Property?.DisplayName))
		{
			hoverTitle = UiDisplay.Property.DisplayName + " - " + hoverTitle;
		}

		return hoverTitle;
	}

	private string GetTitlePrefix()
	{
		if (!string.IsNullOrEmpty(UiDisplay?.Property?.DisplayName))
		{
			// Produces "[" + abbreviation + "]". Without a display name the prefix is an empty
			// string rather than null, so it can be concatenated directly.
			return "[" + Utils.Utils.GetAbbreviation(UiDisplay.Property.DisplayName, 1) + "]";
		}

		return string.Empty;
	}
}
