/*
 * Implements IStringLocalizer over the shared-resource localizer and adds logging. Each indexer
 * lookup that finds no resource logs an error with the key through Serilog's static Log. It then
 * returns the inner result unchanged, so a missing key still yields a LocalizedString with
 * ResourceNotFound set.
 */
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.UI.Resources;

namespace Evvitor.App.Navigator.UI.Services
{
    public class StringLocalizerService(IStringLocalizer<SharedResources> localizer) : IStringLocalizer
    {
        private readonly IStringLocalizer<SharedResources> _localizer = localizer;

        public LocalizedString this[string name]
        {
            get
            {
                var result = _localizer[name];
                if (result.ResourceNotFound)
                    Log.Error($"{name} is not localized");
                return result;
            }
        }

        public LocalizedString this[string name, params object[] arguments]
        {
            get
            {
                // Formatting with arguments is left to the inner localizer; only the key name is
                // logged, never the arguments.
                var result = _localizer[name, arguments];
                if (result.ResourceNotFound)
                    Log.Error($"{name} is not localized");
                return result;
            }
        }

        /// <summary>
        /// Listing all strings is passed straight through with no logging.
        /// </summary>
        public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
        {
            return _localizer.GetAllStrings(includeParentCultures);
        }
    }
}
