namespace Evvitor.App.Navigator.Models.Configuration;

/// <summary>
/// Contact person to customer.
/// </summary>
public record ContactConfiguration
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ContactConfiguration" /> class.
    /// </summary>
    public ContactConfiguration()
    {
    }

    /// <summary>
    /// Contact has no initializer, so it stays null unless it is set.
    /// </summary>
    public Contact Contact { get; init; }
}
