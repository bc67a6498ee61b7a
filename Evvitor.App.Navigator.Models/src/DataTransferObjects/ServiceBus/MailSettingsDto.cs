using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

/// <summary>
/// Represents the mail settings dto to be used by DiffusionDirectMail
/// </summary>
public record MailSettingsDto
{
    /// <summary>
    /// Unset values stay null and are omitted on write.
    /// </summary>
    [JsonProperty("fallbackMailAddress", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string FallbackMailAddress { get; set; } = null!;

    /// <summary>
    /// The property name differs from the JSON key, so renaming the key changes the wire contract.
    /// </summary>
    [JsonProperty("fallbackMailRecipientName", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string FallbackRecipientName { get; set; } = null!;
}
