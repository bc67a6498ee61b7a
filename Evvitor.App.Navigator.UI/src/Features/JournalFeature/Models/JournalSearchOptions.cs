/*
 * Journal search options that set SearchOnlyForVersionableElements to false and keep the base
 * defaults for everything else.
 */
#nullable disable

using Evvitor.App.Navigator.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record JournalSearchOptions : EvvitorSearchOptionsBase
{
    public override bool SearchOnlyForVersionableElements => false;
}
