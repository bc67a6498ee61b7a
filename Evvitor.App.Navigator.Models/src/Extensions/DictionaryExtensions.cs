/*
 * Helpers for looking up dictionaries keyed by LCID culture identifiers, falling back to a default
 * value when the culture is missing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evvitor.App.Navigator.Models.Extensions
{

    public static class DictionaryExtensions
    {
        public static TValue GetByCultureOrDefault<TValue>(
            this IDictionary<int, TValue> dictionary,
            int key,
            TValue defaultValue = default)
        {
            // A null dictionary and a missing key both return defaultValue. A key that is present
            // but holds null returns null.
            return dictionary is not null && dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static TValue GetByCurrentCultureOrDefault<TValue>(
            this IDictionary<int, TValue> dictionary,
            TValue defaultValue = default)
        {
            if (dictionary is null)
            {
                return defaultValue;
            }

            // For example, with current LCID 1031 and only {1033: "Hello"} present, the lookup
            // misses and the first-entry fallback below returns "Hello".
            var currentLcid = CultureInfo.CurrentCulture.LCID;
            if (dictionary.ContainsKey(currentLcid))
            {
                return dictionary[currentLcid];
            }

            // If the dictionary is empty, FirstOrDefault yields a default pair, so result is
            // default(TValue).
            var result = dictionary.FirstOrDefault().Value;
            // The null check replaces only null results, for reference or nullable types. For a
            // non-nullable value type, an empty dictionary returns default(TValue), not
            // defaultValue.
            return result is null ? defaultValue : result;
        }
    }
}
