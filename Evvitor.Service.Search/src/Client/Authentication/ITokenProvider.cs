/*
 * Supplies a read-only token string; implementations decide where it comes from.
 */
namespace Evvitor.Service.Search.Client.Authentication;

public interface ITokenProvider
{
    string Token { get; }
}
