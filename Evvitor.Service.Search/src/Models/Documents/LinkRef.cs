/*
 * Extends the TypedElementRef record: nine of its fifteen parameters go to the base constructor,
 * while Property, PropertyName, MimeType, Title, Url and nullable IsAggregated become LinkRef's
 * own properties.
 */
namespace Evvitor.Service.Search.Models.Documents;

public record LinkRef(
    string ContainerId,
    string VersionId,
    string Name,
    ConsolidatedType ConsolidatedType,
    string ConsolidatedTypeName,
    string Property,
    string PropertyName,
    string Stereotype,
    string StereotypeName,
    string Type,
    string TypeName,
    string MimeType,
    string Title,
    string Url,
    bool? IsAggregated) : TypedElementRef(
    ContainerId,
    VersionId,
    Name,
    ConsolidatedType,
    ConsolidatedTypeName,
    Stereotype,
    StereotypeName,
    Type,
    TypeName);
