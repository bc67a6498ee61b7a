/*
 * Prepares link attachment entries for the detail modal, fetching them from the LinksDataProvider
 * with the current filters. Titles and tooltips follow one rule: with null or default filters the
 * text is only HTML-encoded. Otherwise the text goes through ReturnHighlightedText with the search
 * text.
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
using Evvitor.App.Navigator.UI.Extensions.Search;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body.TypedComponents;

[Authorize]
public partial class LinkPropertyComponent
{
	[Parameter, EditorRequired]
	public LinksDataProvider DataProvider { get; init; } = default!;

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

	/// <summary>
	/// Re-evaluated on every read, so each access calls the provider again with the current
	/// SelectedFilters.
	/// </summary>
	private IEnumerable<LinkRef> Value => DataProvider.GetValue(SelectedFilters);

	private string? GetAttachmentTitle(LinkRef attachment)
	{
		if (SelectedFilters == null || SelectedFilters.IsDefault)
		{
			return WebUtility.HtmlEncode(attachment.Title);
		}

		// A null Title yields null here. The default branch hands a null Title to HtmlEncode,
		// which also returns null.
		return attachment.Title?.ReturnHighlightedText(SelectedFilters.SearchText, false, false);
	}

	private string GetAttachmentTooltip(LinkRef attachment)
	{
		// Example: Name "Spec" and Title "a.pdf" give "Spec (<localized Attachments_Title>:
		// a.pdf)". A null, empty or whitespace Name leaves just the Title.
		var baseText = string.IsNullOrWhiteSpace(attachment.Name)
			? attachment.Title
			: $"{attachment.Name} ({Localizer["Attachments_Title"]}: {attachment.Title})";
		if (SelectedFilters == null || SelectedFilters.IsDefault)
		{
			return WebUtility.HtmlEncode(baseText);
		}
		return baseText.ReturnHighlightedText(SelectedFilters.SearchText, false, false);
	}
}
