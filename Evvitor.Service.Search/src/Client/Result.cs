/*
 * Carries the outcome of a search call as content, HTTP status and error text; Failed sets Success
 * false and leaves Content unset.
 */
namespace Evvitor.Service.Search.Client;

using System.Net;

public record Result<TContent>
{
    public TContent? Content { get; init; }

    public HttpStatusCode? StatusCode { get; init; }

    public bool Success { get; init; }

    public string? Error { get; init; }

    public static Result<TContent> Failed(string? error = null, HttpStatusCode? statusCode = null)
    {
        return new Result<TContent>
        {
            Success = false,
            StatusCode = statusCode,
            Error = error,
        };
    }
}
