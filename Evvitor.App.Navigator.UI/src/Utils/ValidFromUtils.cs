/*
 * Builds localized list texts about an element's release and valid-from dates, and tells whether
 * any valid-from date lies ahead. Each date is converted with IDateService.ToStorageTime and
 * printed with the current culture's short date pattern "d". The result is then placed into a
 * SharedResources format string.
 */
using System.Collections.Generic;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Resources;
using System.Linq;

namespace Evvitor.App.Navigator.UI.Utils;

public static class ValidFromUtils
{
    public static string GetElementReleasedOnDescriptionText(System.DateTime? releasedOn, IDateService dateService)
    {
        // A missing date yields an empty string rather than a formatted placeholder.
        if (!releasedOn.HasValue)
        {
            return string.Empty;
        }

        return string.Format(SharedResources.Search_List_ReleasedOn, dateService.ToStorageTime(releasedOn).Value.ToString("d"));
    }

    public static string GetElementValidFromDescriptionText(System.DateTime? validFrom, IDateService dateService)
    {
        if (!validFrom.HasValue)
        {
            return string.Empty;
        }

        var valueText = string.Empty;

        // Compared in UTC; ToUniversalTime treats a DateTime of Kind Unspecified as local. A
        // future date gets the valid-from text plus the not-obligatory suffix. A past or current
        // date gets the already-valid text.
        if (validFrom.Value.ToUniversalTime() > System.DateTime.Now.ToUniversalTime())
        {
            valueText = $"{string.Format(SharedResources.Search_List_ValidFrom, dateService.ToStorageTime(validFrom).Value.ToString("d"))} - {SharedResources.Search_List_NotObligatory}";
        }
        else
        {
            valueText = string.Format(SharedResources.Search_List_ValidFromIsValid, dateService.ToStorageTime(validFrom).Value.ToString("d"));
        }

        return valueText;
    }

    /// <summary>
    /// Keyed by Version, so a repeated version overwrites the earlier entry. Each item picks one of
    /// four texts by which of its two dates are present. Example: only ReleasedOn set gives the
    /// OnlyReleasedOn format with that date.
    /// </summary>
    public static Dictionary<string, string> GetListItemVersionDropdownSelectionTexts(IEnumerable<VersionHistoryItem> versionHistory, IDateService dateService)
    {
        var selectionTexts = new Dictionary<string, string>();

        foreach (var versionHistoryItem in versionHistory)
        {
            if (!versionHistoryItem.ReleasedOn.HasValue && !versionHistoryItem.ValidFrom.HasValue)
            {
                selectionTexts[versionHistoryItem.Version] = SharedResources.Search_List_VersionDropdown_NoReleaseDates;
                continue;
            }

            if (!versionHistoryItem.ValidFrom.HasValue)
            {
                selectionTexts[versionHistoryItem.Version] = string.Format(SharedResources.Search_List_VersionDropdown_OnlyReleasedOn, dateService.ToStorageTime(versionHistoryItem.ReleasedOn).Value.ToString("d"));
                continue;
            }

            if (!versionHistoryItem.ReleasedOn.HasValue)
            {
                selectionTexts[versionHistoryItem.Version] = string.Format(SharedResources.Search_List_VersionDropdown_OnlyValidFrom, dateService.ToStorageTime(versionHistoryItem.ValidFrom).Value.ToString("d"));
                continue;
            }
            selectionTexts[versionHistoryItem.Version] = string.Format(SharedResources.Search_List_VersionDropdown_ReleasedOnAndValidFrom, dateService.ToStorageTime(versionHistoryItem.ReleasedOn).Value.ToString("d"), dateService.ToStorageTime(versionHistoryItem.ValidFrom).Value.ToString("d"));
        }

        return selectionTexts;
    }

    public static bool IsNew(IEnumerable<System.DateTime?> validFroms)
    {
        // Null entries are ignored and an empty sequence gives false; a single future date is
        // enough for true.
        return validFroms.Any(x => x.HasValue && x.Value.ToUniversalTime() > System.DateTime.Now.ToUniversalTime());
    }
}
