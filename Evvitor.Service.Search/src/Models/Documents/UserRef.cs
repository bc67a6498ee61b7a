namespace Evvitor.Service.Search.Models.Documents;

/// <summary>
/// Represents a user in the aggregated information.
/// </summary>
public record UserRef
{

    #region Public properties

    /// <summary>
    /// User email.
    /// </summary>
    public string Email { get; init; } = default!;

    /// <summary>
    /// User name.
    /// </summary>
    public string Name { get; init; } = default!;

    /// <summary>
    /// The user id of the user.
    /// </summary>
    public string UserId { get; init; } = default!;

    #endregion

}
