/*
 * Graphic search options that override the base, setting IsCurrentVersion and
 * SearchOnlyForVersionableElements to false.
 */
using Evvitor.App.Navigator.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;

public record GraphicSearchOptions : EvvitorSearchOptionsBase
{
    public override bool? IsCurrentVersion => false;

    public override bool SearchOnlyForVersionableElements => false;
}
