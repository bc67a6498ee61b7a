/*
 * Supplies a boolean property row with its description, its display name and its value, and
 * highlights the name against the search text unless the filters are default.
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

public partial class BooleanPropertyComponent
{
    [Parameter, EditorRequired]
    public BooleanDataProvider DataProvider { get; init; }

    [Parameter, EditorRequired]
    public DetailModalFilterArgs SelectedFilters { get; init; }

    [Parameter, EditorRequired]
    public IDetailUiInformation UiDisplay { get; init; }

    private string Description => this.UiDisplay?.Property?.Description;
    /// <summary>
    /// Null SelectedFilters counts as non-default, so it takes the highlighting branch. A missing
    /// display name gives null in that branch, while with default filters the name is only
    /// HTML-encoded.
    /// </summary>
    private string Property => !(this.SelectedFilters?.IsDefault ?? false) ?
                (this.UiDisplay?.Property?.DisplayName is { } displayName ? Utils.Utils.ReturnHighlightedText(displayName, this.SelectedFilters?.SearchText, false) : null) :
                WebUtility.HtmlEncode(this.UiDisplay?.Property?.DisplayName);
    /// <summary>
    /// A null result from the provider shows as false.
    /// </summary>
    private bool Value => this.DataProvider.GetValue(this.SelectedFilters) ?? false;
}
