/*
 * Typed get and set helpers over browser local storage. Each helper builds its key from a user ID,
 * element ID or company short name and fixed segments joined by dots. Company and user records sit
 * under the global-settings prefix keyed by company. Live-data flags, the live-data time range,
 * configuration values and AI chat history are keyed by user ID. RemoveUserDataAsync deletes by
 * substring match over all stored keys, so it depends on these key shapes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.AiChatFeature.Models;

namespace Evvitor.App.Navigator.UI.Utils
{
    public static class LocalStorageUtils
    {
        /// <summary>
        /// Used only by the fallback wipe in RemoveUserDataAsync; the other prefixes below begin
        /// with this text, so that wipe catches their keys.
        /// </summary>
        private const string NAVIGATOR_PREFIX = "navigator";
        private const string GLOBALSETTINGS_PREFIX = "navigator-globalsettings";
        private const string USER_SUFFIX = "user";
        private const string COMPANY_SUFFIX = "company";
        private const string LIVEDATA_SUFFIX = "liveData";
        private const string LIVEDATA_TIMERANGE_SUFFIX = "liveDataTimeRange";
        private const string ELEMENT_SUFFIX = "element";
        private const string CONFIGURATION_PREFIX = "navigator-configuration";
        private const string AIMESSAGES_PREFIX = "navigator-aimessages";

        public static async Task<CompanyDto?> GetCompanyAsync(this ILocalStorageService localStorageService,
            string companyShortName)
        {
            // Key shape: navigator-globalsettings.{companyShortName}.company; the short name is
            // also what RemoveUserDataAsync matches on.
            return await localStorageService.GetItemAsync<CompanyDto>($"{GLOBALSETTINGS_PREFIX}.{companyShortName}.{COMPANY_SUFFIX}");
        }

        public static async Task SetCompanyAsync(this ILocalStorageService localStorageService,
            string companyShortName, CompanyDto company)
        {
            await localStorageService.SetItemAsync($"{GLOBALSETTINGS_PREFIX}.{companyShortName}.{COMPANY_SUFFIX}", company);
        }

        public static async Task<UserDto?> GetUserAsync(this ILocalStorageService localStorageService,
            string companyShortName)
        {
            return await localStorageService.GetItemAsync<UserDto>($"{GLOBALSETTINGS_PREFIX}.{companyShortName}.{USER_SUFFIX}");
        }

        public static async Task SetUserAsync(this ILocalStorageService localStorageService,
            string companyShortName, UserDto user)
        {
            await localStorageService.SetItemAsync($"{GLOBALSETTINGS_PREFIX}.{companyShortName}.{USER_SUFFIX}", user);
        }

        public static async Task<bool> ElementHasLiveData(this ILocalStorageService localStorageService,
            string userId, string elementId)
        {
            // Key shape: {userId}.user.{elementId}.element.liveData; ElementHasLiveDataKeyExists
            // checks the same key for presence, which tells an absent key from a stored false.
            return await localStorageService.GetItemAsync<bool>($"{userId}.{USER_SUFFIX}.{elementId}.{ELEMENT_SUFFIX}.{LIVEDATA_SUFFIX}");
        }

        public static async Task SetElementHasLiveData(this ILocalStorageService localStorageService,
            string userId, string elementId,
            bool elementHasLiveData)
        {
            await localStorageService.SetItemAsync($"{userId}.{USER_SUFFIX}.{elementId}.{ELEMENT_SUFFIX}.{LIVEDATA_SUFFIX}", elementHasLiveData);
        }

        public static async Task RemoveUserDataAsync(this ILocalStorageService localStorageService,
            string companyShortName, string userId)
        {
            // All keys are read first because both branches filter this one list.
            var allStoredKeys = await localStorageService.KeysAsync();

            // If either identifier is blank, every key containing navigator, case-sensitive, is
            // removed. Live-data and time-range keys carry no such text and stay, unless their IDs
            // contain it.
            if (string.IsNullOrWhiteSpace(companyShortName) || string.IsNullOrWhiteSpace(userId))
            {
                await localStorageService.RemoveItemsAsync(allStoredKeys.Where(key => key.Contains(NAVIGATOR_PREFIX)));
                return;
            }

            // Otherwise any key containing the user ID or the short name, ignoring case, is
            // removed. This covers every key shape here, plus any unrelated key that happens to
            // contain either string.
            await localStorageService.RemoveItemsAsync(allStoredKeys.Where(key =>
                key.Contains(userId, System.StringComparison.OrdinalIgnoreCase)
                || key.Contains(companyShortName, System.StringComparison.OrdinalIgnoreCase)));
        }

        public static async Task<T?> GetConfigurationAsync<T>(this ILocalStorageService localStorageService,
            string userId, string configurationKey)
        {
            // Key shape: {userId}.navigator-configuration.{configurationKey}; the stored value is
            // read back as T.
            return await localStorageService.GetItemAsync<T>($"{userId}.{CONFIGURATION_PREFIX}.{configurationKey}");
        }

        public static async Task SetConfigurationAsync<T>(this ILocalStorageService localStorageService, string userId,
            string configurationKey, T value)
        {
            await localStorageService.SetItemAsync($"{userId}.{CONFIGURATION_PREFIX}.{configurationKey}", value);
        }

        public static async Task<LiveDataInfo?> GetLiveDataInfoInSpecificTimeRange(
            this ILocalStorageService localStorageService, string userId)
        {
            // Key shape: {userId}.user.liveDataTimeRange, a single entry per user shared by all
            // elements.
            return await localStorageService.GetItemAsync<LiveDataInfo>(
                $"{userId}.{USER_SUFFIX}.{LIVEDATA_TIMERANGE_SUFFIX}");
        }

        public static async Task<bool> ElementHasLiveDataKeyExists(this ILocalStorageService localStorageService,
            string userId, string elementId)
        {
            return await localStorageService.ContainKeyAsync(
                $"{userId}.{USER_SUFFIX}.{elementId}.{ELEMENT_SUFFIX}.{LIVEDATA_SUFFIX}");
        }

        public static async Task SetLiveDataInfoInSpecificTimeRange(this ILocalStorageService localStorageService,
            string userId, LiveDataInfo liveDataInfo)
        {
            await localStorageService.SetItemAsync(
                $"{userId}.{USER_SUFFIX}.{LIVEDATA_TIMERANGE_SUFFIX}", liveDataInfo);
        }

        public static async Task<List<AiChatMessage>?> GetAiChatMessagesAsync(this ILocalStorageService localStorageService,
            string userId)
        {
            // The whole chat history is one list under {userId}.navigator-aimessages, replaced as
            // a whole by SetAiChatMessagesAsync.
            return await localStorageService.GetItemAsync<List<AiChatMessage>>($"{userId}.{AIMESSAGES_PREFIX}");
        }

        public static async Task SetAiChatMessagesAsync(this ILocalStorageService localStorageService,
            string userId, List<AiChatMessage> chatMessages)
        {
            await localStorageService.SetItemAsync($"{userId}.{AIMESSAGES_PREFIX}", chatMessages);
        }
    }
}
