/*
 * Lists a property's related elements in the detail modal, taken from the RelatedDataProvider
 * under the current filters. Element names are HTML-encoded when filters are null or default, and
 * highlighted against the search text otherwise. The badge abbreviation comes from the property's
 * short key or, failing that, its display name. Journal buttons and navigation go through the
 * injected INavigationService.
 */
using System.Net;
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

/// <summary>
///     Displays a related property.
///     Supports single or multiple related elements.
/// </summary>
[Authorize]
public partial class RelatedPropertyComponent
{
	[Parameter, EditorRequired]
	public RelatedDataProvider DataProvider { get; init; } = default!;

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

	private string? DisplayName => UiDisplay?.Property?.DisplayName;

	private string? ShortKey => UiDisplay?.Property?.DetailContentShortKey;
	private IEnumerable<RelatedElementRef> Value => DataProvider.GetValue(SelectedFilters);

	private string? GetElementName(RelatedElementRef element)
	{
		if (SelectedFilters == null || SelectedFilters.IsDefault)
		{
			return WebUtility.HtmlEncode(element.Name);
		}

		return element.Name.ReturnHighlightedText(SelectedFilters.SearchText, false, false);
	}

	/// <summary>
	/// Order matters: a non-blank ShortKey wins outright. Only when ShortKey is null or whitespace
	/// is the display name abbreviated, with length argument 2. Null comes back when both are
	/// blank.
	/// </summary>
	private string? GetShortKeyAbbreviation()
	{
		if (string.IsNullOrWhiteSpace(ShortKey) && string.IsNullOrWhiteSpace(DisplayName))
		{
			return null;
		}

		if (!string.IsNullOrWhiteSpace(ShortKey))
		{
			return ShortKey;
		}
		return Utils.Utils.GetAbbreviation(DisplayName, 2);
	}

	private bool IsJournalButtonVisible(string type) => NavigationService.CanNavigateToJournal(type);

	/// <summary>
	/// The version id is tried first and is accepted only if it parses and is not Guid.Empty.
	/// Otherwise the container id is used whenever it parses, even if it is empty. When neither
	/// parses, no navigation happens.
	/// </summary>
	private void OpenJournal(RelatedElementRef element)
	{
		if (Guid.TryParse(element.VersionId, out var versionId) && versionId != Guid.Empty)
		{
			NavigationService.NavigateToJournal(versionId);
		}

		else if (Guid.TryParse(element.ContainerId, out var containerId))
		{
			NavigationService.NavigateToJournal(containerId);
		}
	}
}
