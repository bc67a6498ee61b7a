/*
 * Immutable record holding storage metadata behind the IStorageInfo interface; it is internal, so
 * other assemblies cannot name this type directly.
 */
using System.Text.Json.Serialization;
using Evvitor.Abstractions.Models.Storage;

namespace Evvitor.Service.Search.Models.Documents;

internal record StorageInfo : IStorageInfo
{
    #region Public Properties

    public string? ApiUrl { get; init; }
    public string? AppUrl { get; init; }
    public string? BaseTenant { get; init; }
    public int? DatabaseSchemaVersion { get; init; }
    public IEnumerable<int>? DataCultures { get; init; }
    /// <summary>
    /// Unlike most members, DefaultDataCulture and IsValid are not nullable, so if unset they read
    /// as 0 and false.
    /// </summary>
    public int DefaultDataCulture { get; init; }
    public string? Description { get; init; }
    public string? HashValue { get; init; }
    public bool IsValid { get; init; }
    public IEnumerable<int>? MandatoryCultures { get; init; }
    public string? RegionName { get; init; }
    public string? EvvitorCoreVersion { get; init; }
    public string? Template { get; init; }
    public string? Tenant { get; init; }
    public string? TimeZoneId { get; init; }
    public string? Title { get; init; }
    public string? Type { get; init; }

    #endregion
}
