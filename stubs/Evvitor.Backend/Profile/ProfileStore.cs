// Part of the backend stand-in (stubs/Evvitor.Backend): what the profile service keeps, in memory.
using System.Collections.Concurrent;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.Backend.Profile;

/// <summary>
/// The profile service's in-memory store: one <see cref="StorageProfile"/> per company and storage, created on
/// first use; the storage names of the seed (navigator.json storageNames) are there from the start.
/// </summary>
public sealed class ProfileStore
{
    private readonly ConcurrentDictionary<(string CompanyId, Guid StorageId), StorageProfile> _profiles = new();

    public ProfileStore(string companyId, IReadOnlyDictionary<Guid, string> storageNames)
    {
        foreach (var (storageId, name) in storageNames)
        {
            For(companyId, storageId).StorageName = name;
        }
    }

    public StorageProfile For(string companyId, Guid storageId) => _profiles.GetOrAdd((companyId.ToLowerInvariant(), storageId), _ => new());
}

/// <summary>One storage's profile: the signed-in user's scope filter, the uploaded logo and the display name.</summary>
public sealed class StorageProfile
{
    public ScopeFilterDto? ScopeFilter { get; set; }

    public StoredLogo? Logo { get; set; }

    public string? StorageName { get; set; }
}

/// <summary>An uploaded logo: its bytes and the image type read from them.</summary>
public sealed record StoredLogo(byte[] Content, string ContentType);
