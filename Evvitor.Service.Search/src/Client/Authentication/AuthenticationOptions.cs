/*
 * Holds the token endpoint base address and client credentials used for token requests.
 */
namespace Evvitor.Service.Search.Client.Authentication;

public record AuthenticationOptions
{
    public required string BaseUrl { get; init; }
    public required string ClientId { get; init; }
    public required string ClientSecret { get; init; }
}
