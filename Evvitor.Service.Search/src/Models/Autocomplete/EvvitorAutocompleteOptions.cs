namespace Evvitor.Service.Search.Models.Autocomplete;

/// <summary>
/// Options used for making an autocomplete request.
/// </summary>
public record EvvitorAutocompleteOptions
{
    /// <summary>
    /// The mode of the autocomplete request.
    /// </summary>
    public EvvitorAutocompleteMode AutocompleteMode { get; init; }

    /// <summary>
    /// The company to which the request should be routed. When omitataed, the
    /// tenant will be set to system.
    /// </summary>
    public string? CompanyId { get; init; }

    /// <summary>
    /// The filter to be applied to the autocomplete request.
    /// </summary>
    public string? Filter { get; init; }

    /// <summary>
    /// Whether or not the autocomplete request should be restricted to current versions.
    /// </summary>
    public bool? IsCurrentVersion { get; init; }

    /// <summary>
    /// The lanugage to which returned values should be localized.
    /// </summary>
    public int Lcid { get; init; }

    /// <summary>
    /// The view's mode.
    /// </summary>
    public ViewMode Mode { get; init; }

    /// <summary>
    /// A flag indicating whether or not the autocomplete request should be
    /// restricted to current versions.
    /// </summary>
    public bool OnlyCurrentVersions { get; init; } = true;

    /// <summary>
    /// The search text to be autocompleted.
    /// </summary>
    public string? SearchText { get; init; }

    /// <summary>
    /// The number of results that should be returned.
    /// </summary>
    public int? Size { get; init; }

    /// <summary>
    /// The name of the suggester to use while making the autocomplete request.
    /// </summary>
    public string? SuggesterName { get; init; } = "sg";

    /// <summary>
    /// The tenant to which the request should be routed. When omitataed  or
    /// blank, the CompanyId parameter will be set to system.
    /// </summary>
    public string? Tenant { get; init; }
}
