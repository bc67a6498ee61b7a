namespace Evvitor.Service.Search.Models.Documents.Properties;

/// <summary>
/// The aggregated <see langword="class"/> of property configuration.
/// </summary>
public record PropertyConfigDocument
{

    #region Public Properties

    /// <summary>
    /// Json data of the property definition.
    /// </summary>
    public string Data { get; init; } = default!;

    #endregion

}
