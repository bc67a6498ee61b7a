/*
 * Gives one mail's recipient by address, display name and integer culture code.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

/// <summary>
/// Represents a mail recipient dto to be used by DiffusionDirectMail
/// </summary>
public record MailRecipientDto
{
    [JsonProperty("emailAddress", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string EmailAddress { get; set; }

    [JsonProperty("name", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; }

    /// <summary>
    /// As a non-nullable int this is always written on serialization, and an absent value reads as
    /// 0.
    /// </summary>
    [JsonProperty("preferredDataCultureLCID", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public int PreferredDataCultureLCID { get; set; }
}
