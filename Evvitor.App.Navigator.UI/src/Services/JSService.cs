/*
 * Calls browser-side JavaScript functions through the injected runtime: the language lookup polls
 * until it gets a non-null answer, while scrolling is a single awaited call.
 */
using Microsoft.JSInterop;

namespace Evvitor.App.Navigator.UI.Services;

public class JSService : IJSService
{
    private const int MAX_RETRIES = 10;
    private readonly IJSRuntime _js;

    public JSService(IJSRuntime js)
    {
        _js = js;
    }

    public async Task<string> GetBrowserLanguage()
    {
        try
        {
            return await GetObjectWithRetries<string>("getBrowserLanguage", MAX_RETRIES);
        }
        catch { return null; }
    }

    public async Task ScrollIntoView(string elementId)
    {
        await _js.InvokeVoidAsync("scrollIntoView", elementId);
    }

    private async Task<T> GetObjectWithRetries<T>(string identifier, int retries, params object[] args)
    {
        // Clamps the attempt count into 1..MAX_RETRIES, so 0 becomes 1 and 25 becomes 10.
        retries = retries <= 0 ? 1 : retries;
        retries = retries > MAX_RETRIES ? MAX_RETRIES : retries;

        for (var i = 0; i < retries; i++)
        {
            try
            {
                var result = await _js.InvokeAsync<T>(identifier, args);

                if (result != null && !result.Equals(null)) { return result; }
            }
            catch { /* Do nothing -> try again */ }

            // Wait and try again
            await Task.Delay(50);
        }

        return default;
    }
}
