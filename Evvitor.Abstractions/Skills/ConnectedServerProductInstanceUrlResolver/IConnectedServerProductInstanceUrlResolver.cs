namespace Evvitor.Abstractions.Skills.ConnectedServerProductInstanceUrlResolver;

/// <summary>
/// Resolves the base URL of a product's service instance (e.g. "az-search") for a company and
/// tenant; null when none is known.
/// </summary>
public interface IConnectedServerProductInstanceUrlResolver
{
    Task<string?> ResolveUrlAsync(string companyId, string tenant, string product);
}
