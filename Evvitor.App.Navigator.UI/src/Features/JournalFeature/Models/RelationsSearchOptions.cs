/*
 * Relation search options that ask for current versions of versionable elements, with facets built
 * from a list the caller supplies.
 */
#nullable disable

using Evvitor.App.Navigator.Models.Search;
using System.Collections.Generic;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

public record RelationsSearchOptions : EvvitorSearchOptionsBase
{
    private readonly IEnumerable<string> _facets;

    /// <summary>
    /// The facet sequence is kept as given and is enumerated again each time Facets is read.
    /// </summary>
    public RelationsSearchOptions(IEnumerable<string> facets)
    {
        _facets = facets;
    }

    public override bool? IsCurrentVersion => true;
    public override bool SearchOnlyForVersionableElements => true;
    public bool EnableFacets => true;
    /// <summary>
    /// Adds a count:1000 suffix to each name. For example, ["type", "relation"] gives
    /// "type,count:1000;relation,count:1000;", and an empty list gives ",count:1000;".
    /// </summary>
    public override string Facets => $"{string.Join(",count:1000;",_facets)},count:1000;";
}
