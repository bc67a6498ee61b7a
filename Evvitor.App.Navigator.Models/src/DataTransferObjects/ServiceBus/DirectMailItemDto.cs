/*
 * Describes one mail in a direct-mail batch, with its HTML and plain-text bodies, subject and
 * recipient, as Newtonsoft.Json fields.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

/// <summary>
/// Represents a direct mailing item dto
/// </summary>
public record DirectMailItemDto
{
    /// <summary>
    /// DisallowNull allows bodyHTML to be absent, which leaves this non-nullable property null;
    /// only an explicit JSON null throws.
    /// </summary>
    [JsonProperty("bodyHTML", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string BodyHTML { get; set; }

    [JsonProperty("bodyPlaintext", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string? BodyPlaintext { get; set; }

    [JsonProperty("recipient", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public MailRecipientDto Recipient { get; set; }

    [JsonProperty("subject", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Subject { get; set; }
}
