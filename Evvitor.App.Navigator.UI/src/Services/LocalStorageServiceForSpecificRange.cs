/*
 * Keeps values in browser localStorage through JS interop, each wrapped in JSON together with an
 * expiration time. GetItemAsync hands a value back only while it is unexpired.
 */
using System;
using System.Text.Json;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace Evvitor.App.Navigator.UI.Services
{
    public class LocalStorageServiceForSpecificRange : ILocalStorageServiceForSpecificRange
    {
        private readonly IJSRuntime _jsRuntime;

        public LocalStorageServiceForSpecificRange(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async ValueTask<T?> GetItemAsync<T>(string key)
        {
            var itemString = await _jsRuntime.InvokeAsync<string>("localStorage.getItem", key);
            // A missing key returns default(T), so null for reference types.
            if (itemString == null)
            {
                return default(T);
            }

            var item = JsonSerializer.Deserialize<LocalStorageItem<T>>(itemString);
            // DateTime comparison ignores Kind, so expirations should be given in UTC. An expired
            // entry is deleted on read, and later reads see no item.
            if (DateTime.UtcNow > item.Expiration)
            {
                await _jsRuntime.InvokeVoidAsync("localStorage.removeItem", key);
                return default(T);
            }

            return item.Value;
        }

        /// <summary>
        /// An existing key is overwritten along with its expiration.
        /// </summary>
        public async ValueTask SetItemAsync<T>(string key, T value, DateTime expiration)
        {
            var item = new LocalStorageItem<T>
            {
                Expiration = expiration,
                Value = value
            };
            var itemString = JsonSerializer.Serialize(item);
            await _jsRuntime.InvokeVoidAsync("localStorage.setItem", key, itemString);
        }

        /// <summary>
        /// Every entry has this shape, and reads deserialize into it.
        /// </summary>
        private sealed class LocalStorageItem<T>
        {
            public DateTime Expiration { get; set; }
            public T? Value { get; set; }
        }
    }
}
