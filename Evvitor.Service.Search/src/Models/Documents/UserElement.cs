using System.Text.Json.Serialization;

namespace Evvitor.Service.Search.Models.Documents;

/// <summary>
/// Represents a user element specific data.
/// </summary>
public record UserElement
{

    #region Public Properties

    /// <summary>
    /// User email.
    /// </summary>
    [JsonPropertyName("UserEmail")]
    public string Email { get; init; } = default!;

    /// <summary>
    /// User first name.
    /// </summary>
    [JsonPropertyName("UserFirstName")]
    public string FirstName { get; init; } = default!;

    /// <summary>
    /// User name.
    /// </summary>
    public string Name { get; init; } = default!;

    /// <summary>
    /// The <see cref="Guid"/> of the element.
    /// </summary>
    [JsonPropertyName("ContainerId")]
    public Guid Id { get; init; } = default!;

    /// <summary>
    /// User last name.
    /// </summary>
    [JsonPropertyName("UserLastName")]
    public string LastName { get; init; } = default!;

    /// <summary>
    /// Collection of element relations.
    /// </summary>
    public RelatedElementRef[] AggregatedRelations { get; init; } = [];

    #endregion
}
