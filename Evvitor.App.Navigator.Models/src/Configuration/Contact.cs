/*
 * Maps the customer contact's name and email to the JSON fields contactName and contactEmail.
 */
using System.Text.Json.Serialization;

namespace Evvitor.App.Navigator.Models.Configuration;

/// <summary>
/// Contact person to customer.
/// </summary>
public record Contact
{
    [JsonPropertyName("contactEmail")]
    public string Email { get; init; }

    [JsonPropertyName("contactName")]
    public string Name { get; init; }
}
