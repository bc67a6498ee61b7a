namespace Evvitor.Abstractions.Models.Storage;

/// <summary>
/// The description of a storage (tenant): its cultures and time zone.
/// </summary>
public interface IStorageInfo
{
    IEnumerable<int>? MandatoryCultures { get; }

    string? TimeZoneId { get; }
}
