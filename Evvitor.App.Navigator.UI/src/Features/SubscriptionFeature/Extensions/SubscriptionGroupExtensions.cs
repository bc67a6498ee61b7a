/*
 * Chooses a group's display title for a culture, or for the current culture when none is given,
 * and falls back to another language's non-blank title.
 */
using System.Globalization;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Extensions;

public static class SubscriptionGroupExtensions
{
    public static string GetTitleForCurrentLanguage(this SubscriptionGroup group, string? cultureName = null)
    {
        if (group == null) { return string.Empty; }

        cultureName ??= CultureInfo.CurrentCulture.Name;

        string title;

        if (!group.Titles.TryGetValue(cultureName, out string? currentCultureName) || string.IsNullOrWhiteSpace(currentCultureName))
        {
            // On a miss, FirstOrDefault returns a default pair whose Value is null, so the next
            // line returns an empty string, for example when every title is blank.
            title = group.Titles.FirstOrDefault(x => x.Key != cultureName && !string.IsNullOrWhiteSpace(x.Value)).Value;

            if (title == null) { return string.Empty; }
        }
        else
        {
            title = currentCultureName;
        }

        return title;
    }
}
