/*
 * Wraps an injected HttpClient and exposes six request methods that pass straight through to it,
 * so whatever handlers that client was built with apply to every call.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Evvitor.App.Navigator.UI.Authentication;

public class AuthorizedHttpClient
{
    private readonly HttpClient _httpClient;

    public AuthorizedHttpClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public Task<HttpResponseMessage> DeleteAsync(string requestUri)
    {
        return _httpClient.DeleteAsync(requestUri);
    }

    public Task<HttpResponseMessage> GetAsync(string requestUri)
    {
        return _httpClient.GetAsync(requestUri);
    }

    /// <summary>
    /// Unlike the other methods this takes a Uri, and like GetStringAsync it throws on a
    /// non-success status instead of returning a response.
    /// </summary>
    public Task<T> GetFromJsonAsync<T>(Uri requestUri)
    {
        return _httpClient.GetFromJsonAsync<T>(requestUri);
    }

    public Task<string> GetStringAsync(string requestUri)
    {
        return _httpClient.GetStringAsync(requestUri);
    }

    public Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content)
    {
        return _httpClient.PostAsync(requestUri, content);
    }

    public Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content)
    {
        return _httpClient.PutAsync(requestUri, content);
    }
}
