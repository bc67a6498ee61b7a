/*
 * Fetches a file's text through an injected HttpClient and returns an empty string for any status
 * other than 200, so callers cannot tell a failed request from an empty file.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evvitor.App.Navigator.UI.Utils;

public class OrchestrationGraphicHttpClientFactory
{
    private readonly HttpClient _client;

    public OrchestrationGraphicHttpClientFactory(HttpClient client)
    {
        _client = client;
    }

    public async Task<string> GetFileString(string filePath)
    {
        var response = await _client.GetAsync(filePath);

        if (response == null || response.StatusCode != HttpStatusCode.OK || response.Content == null)
        {
            return string.Empty;
        }

        return await response.Content.ReadAsStringAsync();
    }
}
