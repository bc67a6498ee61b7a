namespace Evvitor.Abstractions.Models.Views;

/// <summary>
/// One displayed property of a group: where its value is read (IndexField) and how it is shown.
/// </summary>
public interface IProperty
{
    AttributeDataType? AttributeDataType { get; }

    string? Description { get; }

    string? DetailContentShortKey { get; }

    string? DisplayName { get; }

    string? IndexField { get; }

    bool IsImage { get; }

    bool IsRelated { get; }

    string? Name { get; }

    int Order { get; }
}
