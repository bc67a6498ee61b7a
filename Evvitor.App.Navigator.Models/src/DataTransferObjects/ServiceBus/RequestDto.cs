/*
 * Describes a feedback request message for Service Bus, serialized with Newtonsoft.Json. Its
 * context nests the product identifiers, and RelatedTo carries an element.
 */
using Newtonsoft.Json;

using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;

public record RequestDto
{
    /// <summary>
    /// Required.AllowNull makes the key mandatory when reading, though its value may be null.
    /// NullValueHandling.Ignore leaves the key out when writing a null.
    /// </summary>
    [JsonProperty("assignedTo",
        Required = Required.AllowNull,
        NullValueHandling = NullValueHandling.Ignore)]
    public string? AssignedTo { get; init; }

    [JsonProperty("company",
        Required = Required.AllowNull,
        NullValueHandling = NullValueHandling.Ignore)]
    public string? Company { get; init; }

    [JsonProperty("context", Required = Required.Always)]
    public EvvitorCoreContextDto? Context { get; init; }

    [JsonProperty("culture", Required = Required.Always)]
    public int Culture { get; init; }

    [JsonProperty("description",
        Required = Required.AllowNull,
        NullValueHandling = NullValueHandling.Ignore)]
    public string? Description { get; init; }

    /// <summary>
    /// Unlike the nullable fields above, DueDate may be absent entirely when reading.
    /// </summary>
    [JsonProperty("dueDate",
        NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? DueDate { get; init; }

    [JsonProperty("event", Required = Required.Always)]
    public string? Event { get; init; }

    [JsonProperty("id", Required = Required.Always)]
    public string? Id { get; init; }

    [JsonProperty("participants",
        Required = Required.AllowNull,
        NullValueHandling = NullValueHandling.Ignore)]
    public List<string>? Participants { get; init; }

    [JsonProperty("relatedTo")]
    public ElementDto? RelatedTo { get; init; }

    [JsonProperty("sentBy", Required = Required.Always)]
    public string? SentBy { get; init; }

    [JsonProperty("sentOn", Required = Required.Always)]
    public DateTime SentOn { get; init; }

    /// <summary>
    /// [Required] is a DataAnnotations check that only a validator applies. It is separate from
    /// Newtonsoft's Required setting.
    /// </summary>
    [JsonProperty("severity",
        Required = Required.AllowNull,
        NullValueHandling = NullValueHandling.Ignore)]
    [Required]
    public string? Severity { get; init; }

    [JsonProperty("subType",
        Required = Required.AllowNull,
        NullValueHandling = NullValueHandling.Ignore)]
    [Required]
    public string? SubType { get; init; }

    [JsonProperty("title", Required = Required.Always)]
    [Required]
    public string? Title { get; init; }

    /// <summary>
    /// Type is computed and read-only, so every serialized request writes "feedback" as its type.
    /// </summary>
    [JsonProperty("type", Required = Required.Always)]
    public string Type => "feedback";
}
