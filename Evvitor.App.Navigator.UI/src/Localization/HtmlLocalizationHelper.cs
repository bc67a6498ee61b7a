/*
 * Extends string localizers so that a formatted localized entry can be rendered in Razor
 * components as raw markup instead of encoded text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Localization;

public static class HtmlLocalizationHelper
{
    public static MarkupString Html(this IStringLocalizer localizer, string key, params object[] args)
    {
        return new MarkupString(localizer[key, args]);
    }
}
