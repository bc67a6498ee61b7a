/*
 * Carries the settings of one configurable view property as an init-only record behind the view
 * property interface: name, display texts and order, the index field and its type, data type,
 * numeric limits and decimal places, text length cap, and flags for attribute, image and related
 * data.
 */
namespace Evvitor.Service.Search.Models.Documents.Properties;

using Evvitor.Abstractions.Models.Views;

internal record PropertyConfigProperty : IProperty
{
    public AttributeDataType? AttributeDataType { get; init; }

    public int? DecimalPlaces { get; init; }

    public string? Description { get; init; }

    public string? DetailContentShortKey { get; init; }

    public string? DisplayName { get; init; }

    public string? IndexField { get; init; }

    public string? IndexFieldType { get; init; }

    public bool IsAttribute { get; init; }

    public bool IsImage { get; init; }

    public bool IsRelated { get; init; }

    public float? LowerLimit { get; init; }

    public int? MaximumTextLength { get; init; }

    public string? Name { get; init; }

    public int Order { get; init; }

    public string? Tooltip { get; init; }

    public float? UpperLimit { get; init; }
}
