using System;
using System.Linq;
using Microsoft.AspNetCore.Components;

namespace Evvitor.App.Navigator.UI.Extensions;

public static class NavigationManagerExtension
{
    public static string GetCompanyShortName(this NavigationManager navigationManager)
    {
        // Uri.Segments keeps trailing slashes, so "/acme/t1/page" gives "acme/" at index 1; Trim
        // removes it. Returns null when the path has no such segment.
        return new Uri(navigationManager.Uri).Segments.ElementAtOrDefault(1)?.Trim('/');
    }

    public static string GetTenantId(this NavigationManager navigationManager)
    {
        // Index 2 is the segment after the company short name; null if the path is shorter.
        return new Uri(navigationManager.Uri).Segments.ElementAtOrDefault(2)?.Trim('/');
    }

}
