using System.Globalization;
using Evvitor.App.Navigator.UI.Models;
using Blazored.LocalStorage;
using Evvitor.Service.Search.Models.Search;
using System.Collections.Immutable;

namespace Evvitor.App.Navigator.UI.Services
{
    /// <summary>
    /// Resolves the UI culture from local storage, the browser language, or the server's available
    /// cultures, and applies it process-wide.
    /// </summary>
    public class CultureService : ICultureService
    {
        private const string CULTURE_KEY = "BlazorCulture";
        /// <summary>
        /// LCID used whenever nothing else resolves, including an empty or default array of
        /// available cultures.
        /// </summary>
        private const int DEFAULT_LANGUAGE = 1033;
        private readonly IJSService _jsService;
        private readonly ISyncLocalStorageService _localStorageService;
        private readonly INavigationService _navigationService;

        public CultureService(
            ISyncLocalStorageService localStorageService, 
            IJSService jsService,
            INavigationService navigationService)
        {
            _localStorageService = localStorageService;
            _jsService = jsService;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Returns the culture stored in the local storage or the browser default culture.
        /// Subsequently tries to find a matching LCID in the provided available cultures and finally the LCID of the administrative default culture.
        /// If no matching culture is found, the default culture (LCID 1033) of the system is returned.
        /// </summary>
        /// <param name="availableCultures">Available server cultures. When empty, the returned culture is immediately the default culture using LCID 1033</param>
        public async Task<CultureInfo> GetStorageCultureAsync(ImmutableArray<EvvitorCulture> availableCultures)
        {
            /*If there are no available cultures, the DEFAULT_LANGUAGE (1033) is returned.*/
            if (availableCultures.IsDefaultOrEmpty)
                return CultureInfo.GetCultureInfo(DEFAULT_LANGUAGE);

            /*If there is a storage culture and it is contained in the available cultures, it is returned.*/
            if(GetStoredCulture(out var storageCult)?.IsPreviouslySelected == true && availableCultures.Any(c => c.Culture.TwoLetterISOLanguageName == storageCult.TwoLetterISOLanguageName))
                return storageCult;

            /*If there is a valid browser language, match it by LCID, then by TwoLetterISOLanguageName preferring mandatory cultures, and finally fall back to the default culture*/
            try
            {
                // Try to find the browser language
                var cult = await _jsService.GetBrowserLanguage();
                // Throws for an unknown or null tag; the catch below then falls through to the
                // server default culture.
                var browserCulture = CultureInfo.GetCultureInfo(cult);

                // Exact LCID match first, so a browser region variant wins over other cultures of
                // the same language.
                var matchingCulture = availableCultures.FirstOrDefault(x => x.Culture.LCID == browserCulture.LCID);
                if (matchingCulture != null)
                    return matchingCulture.Culture;

                // Language-only match second. Mandatory cultures sort first, and null IsMandatory
                // counts as false.
                matchingCulture = availableCultures.OrderByDescending(x => x.IsMandatory ?? false)
                                                .FirstOrDefault(x => x.Culture.TwoLetterISOLanguageName == browserCulture.TwoLetterISOLanguageName);
                if (matchingCulture != null)
                    return matchingCulture.Culture;
            }
            catch
            {
                // ignored
            }

            // Try to find the default culture
            var defaultCulture = availableCultures.FirstOrDefault(x => x.IsDefaultCulture);
            // The first culture flagged as default is used; if several carry the flag, order
            // decides.
            if (defaultCulture != null)
                return defaultCulture.Culture;

            return CultureInfo.GetCultureInfo(DEFAULT_LANGUAGE);
        }

        /// <summary>
        /// Initializes the default system culture using the storage culture, or if there is no valid storage culture
        /// the default culture (LCID 1033), which is then written to the local storage.
        /// </summary>
        public void InitializeDefaultCulture()
        {
            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(_localStorageService.GetItem<StoredCulture>(CULTURE_KEY)?.CultureName);
                // LCID 4096 is what .NET reports for custom or unknown cultures. It is treated as
                // invalid so that the default is used and stored instead.
                if (culture.LCID == 4096)
                    throw new CultureNotFoundException();
            }
            catch
            {
                culture = CultureInfo.GetCultureInfo(DEFAULT_LANGUAGE);

                // A storage write failure is swallowed so startup still gets a culture.
                try
                {
                    // Stored without the previously-selected flag, so GetStorageCultureAsync will
                    // not treat this fallback as a user choice.
                    _localStorageService.SetItem(CULTURE_KEY, new StoredCulture(culture.Name));
                }
                catch
                {
                    // ignored
                }
            }

            // Setting both the thread defaults and the current values makes the change apply to
            // the current flow and to threads created later.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }

        public CultureInfo? TrySetCulture(int lcid)
        {
            CultureInfo? culture = null;
            try
            {
                culture = CultureInfo.GetCultureInfo(lcid);
                // Stored with the flag set, marking it as an explicit user choice.
                _localStorageService.SetItem(CULTURE_KEY, new StoredCulture(culture.Name, true));

                // A forced reload happens only when the language actually changes, so resources
                // load in the new culture. The assignments below still run for the current
                // session.
                if (CultureInfo.CurrentCulture.LCID != culture.LCID)
                    _navigationService.NavigateTo(_navigationService.Uri, true);

                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = culture;
            }
            catch
            {
                /* Initialize default culture on LCID provision failures */
                InitializeDefaultCulture();
            }

            // Null when the LCID was invalid; the defaults have then been reapplied by
            // InitializeDefaultCulture.
            return culture;
        }

        private StoredCulture? GetStoredCulture(out CultureInfo? cultureInfo)
        {
            try
            {
                var storedCulture = _localStorageService.GetItem<StoredCulture>(CULTURE_KEY);
                // A missing stored item makes this throw. The catch then returns null for both
                // outputs, which the caller treats as having no stored choice.
                cultureInfo = CultureInfo.GetCultureInfo(storedCulture.CultureName);
                return storedCulture;
            }
            catch
            {
                cultureInfo = null;
                return null;
            }
        }
    }
}
