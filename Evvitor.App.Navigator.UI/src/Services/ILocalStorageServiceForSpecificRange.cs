/*
 * Typed local storage access where each stored item carries an expiration time. Reads may return
 * null.
 */
namespace Evvitor.App.Navigator.UI.Services;

public interface ILocalStorageServiceForSpecificRange
{
    public ValueTask<T?> GetItemAsync<T>(string key);

    public ValueTask SetItemAsync<T>(string key, T value, DateTime expiration);
}
