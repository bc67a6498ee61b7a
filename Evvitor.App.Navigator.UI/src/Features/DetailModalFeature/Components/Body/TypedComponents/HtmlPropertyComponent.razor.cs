/*
 * Supplies an HTML property row from a provider and the current filters. Under non-default filters
 * both the display name and the value pass through ReturnHighlightedText with the search text.
 * Under default filters the name is HTML-encoded and the value is passed on unchanged.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using System.Net;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Body.TypedComponents;

public partial class HtmlPropertyComponent
{
    [Parameter, EditorRequired]
    public HtmlDataProvider DataProvider { get; init; }

    [Parameter, EditorRequired]
    public DetailModalFilterArgs SelectedFilters { get; init; }

    [Parameter, EditorRequired]
    public IDetailUiInformation UiDisplay { get; init; }

    private string Description => UiDisplay?.Property?.Description;
    /// <summary>
    /// Same rule as the value below: null SelectedFilters counts as non-default, and a missing name
    /// gives null when highlighting.
    /// </summary>
    private string DisplayName => !(this.SelectedFilters?.IsDefault ?? false) ?
                (this.UiDisplay?.Property?.DisplayName is { } displayName ? Utils.Utils.ReturnHighlightedText(displayName, this.SelectedFilters?.SearchText, false) : null) :
                WebUtility.HtmlEncode(this.UiDisplay?.Property?.DisplayName);
    private string Value
    {
        get
        {
            // The provider reads the value with the current filters, so it can differ as they
            // change.
            string value = this.DataProvider.GetValue(this.SelectedFilters);
            // Unlike the display name, the default-filter branch returns the provider's string
            // without HTML encoding. A null value stays null in both branches.
            return !(this.SelectedFilters?.IsDefault ?? false) ?
                (value is null ? null : Utils.Utils.ReturnHighlightedText(value, this.SelectedFilters?.SearchText, false, true)) :
                value;
        }
    }
}
