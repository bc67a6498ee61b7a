/*
 * Shows a resources widget built from its Configuration, with each collection falling back to an
 * empty one when no configuration is set. Titles, short titles and descriptions are dictionaries
 * keyed by culture LCID. GetValue first tries the current culture, then the storage culture loaded
 * when the component starts, and otherwise returns an empty string.
 */
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared;
using Evvitor.App.Navigator.UI.Shared.Widgets;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components;

[WidgetEditor(typeof(ResourcesWidgetEditorComponent), "Widget_ResourcesWidgetEditorComponent_EditorTitle", OperationMode.EditMode)]
[Authorize]
public partial class ResourcesWidgetComponent
{
    private CultureInfo? _defaultCultureInfo;

    [Inject]
    private ICultureService CultureService { get; init; } = null!;

    #region Overridden methods

    protected override Task OnInitializedAsync()
    {
        // GetCulture starts without being awaited, so the first renders can happen while
        // _defaultCultureInfo is still null; GetValue then cannot use the storage-culture
        // fallback.
        InvokeAsync(GetCulture);

        return base.OnInitializedAsync();
    }

    #endregion Overridden methods

    #region Properties

    /// <summary>
    /// Returns the localized descriptions.
    /// </summary>
    private ImmutableDictionary<int, string> Descriptions => Configuration?.Descriptions ?? ImmutableDictionary<int, string>.Empty;

    /// <summary>
    /// Returns a collection of <see cref="ImageButtonElement"/>.
    /// </summary>
    private ImmutableArray<ImageButtonElement> ImageButtonElements => Configuration?.ImageButtonElements ?? ImmutableArray<ImageButtonElement>.Empty;

    /// <summary>
    /// Returns a collection of <see cref="QuickLinkElement"/>.
    /// </summary>
    private ImmutableArray<QuickLinkElement> QuickLinkElements => Configuration?.QuickLinkElements ?? ImmutableArray<QuickLinkElement>.Empty;

    /// <summary>
    /// Returns a collection of <see cref="ShortTitles"/>.
    /// </summary>
    private ImmutableDictionary<int, string> ShortTitles => Configuration?.ShortTitles ?? ImmutableDictionary<int, string>.Empty;

    /// <summary>
    /// Returns a collection of <see cref="Titles"/>.
    /// </summary>
    private ImmutableDictionary<int, string> Titles => Configuration?.Titles ?? ImmutableDictionary<int, string>.Empty;
    #endregion Properties

    #region Methods

    /// <summary>
    /// A missing configuration counts as disabled.
    /// </summary>
    private bool CheckIsEnabled()
    {
        if (Configuration == null)
        {
            return false;
        }
        return Configuration.IsEnabled;
    }

    private async Task GetCulture()
    {
        // Called with an empty collection; the result is only read as a fallback in GetValue.
        _defaultCultureInfo = await CultureService.GetStorageCultureAsync([]);
    }
    private string GetValue(ImmutableDictionary<int, string> dict)
    {
        // A blank or whitespace value for the current culture counts as missing and falls through
        // to the storage culture.
        string? value = dict.GetByCurrentCultureOrDefault();
        if (string.IsNullOrWhiteSpace(value))
        {
            // For example, if the current culture has no usable entry but the dictionary has a key
            // equal to the storage culture's LCID, that entry is returned; if neither exists, the
            // result is an empty string, never null.
            value = _defaultCultureInfo is not null && dict.TryGetValue(_defaultCultureInfo.LCID, out var str) ? str : string.Empty;
        }

        return value;
    }

    #endregion Methods
}
