/*
 * Editing side of the quick-links widget. Each handler replaces the inherited EditedConfiguration
 * with a new record built by a with-expression, so the element array and the enabled flag change
 * in one assignment. Element edits find the old element in the array and swap in a changed copy.
 * Title and URL edits are keyed by the current LCID, so entries for other languages are kept. Save
 * turns an empty widget off before handing over to the base save.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.App.Navigator.UI.Shared.Widgets;

[Authorize]
public partial class QuickLinksWidgetEditorComponent : WidgetEditDialogBase<QuickLinksWidgetConfiguration>
{
    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    private bool HasWidgetElements => EditedConfiguration.Elements.Any();

    public override async Task<QuickLinksWidgetConfiguration> Save(OperationMode mode)
    {
        // A configuration with no links is always saved disabled, whatever the toggle showed.
        if (EditedConfiguration.Elements.IsEmpty)
        {
            EditedConfiguration = EditedConfiguration with { IsEnabled = false };
        }

        return await base.Save(mode);
    }

    private void AddElement()
    {
        EditedConfiguration = EditedConfiguration with { Elements = EditedConfiguration.Elements.Add(new QuickLinkElement()) };
    }

    private void MoveElement(ImmutableArray<QuickLinkElement> elements)
    {
        EditedConfiguration = EditedConfiguration with { Elements = elements };
    }

    private void RemoveElement(QuickLinkElement element)
    {
        // The flag is read from the pre-removal length, so removing the last link also disables
        // the widget. For example, one enabled link gives zero links, disabled; with two or more
        // links the flag is kept.
        EditedConfiguration = EditedConfiguration with
        {
            IsEnabled = EditedConfiguration.Elements.Length > 1 && EditedConfiguration.IsEnabled,
            Elements = EditedConfiguration.Elements.Remove(element)
        };
    }

    private void Toggle(bool isEnabled)
    {
        EditedConfiguration = EditedConfiguration with
        {
            IsEnabled = isEnabled
        };
    }

    private void UpdateIcon(QuickLinkElement element, string icon)
    {
        var updatedElement = element with
        {
            Icon = icon
        };

        // Replace changes the first element equal to the original and throws if none matches.
        EditedConfiguration = EditedConfiguration with
        {
            Elements = EditedConfiguration.Elements.Replace(element, updatedElement)
        };
    }

    private void UpdateTitle(QuickLinkElement element, string title)
    {
        // SetItem adds the title for this LCID or overwrites an existing one.
        var updatedElement = element with
        {
            Titles = element.Titles.SetItem(LCID, title)
        };

        EditedConfiguration = EditedConfiguration with
        {
            Elements = EditedConfiguration.Elements.Replace(element, updatedElement)
        };
    }

    private void UpdateUrl(QuickLinkElement element, string url)
    {
        var updatedElement = element with
        {
            Urls = element.Urls.SetItem(LCID, url)
        };

        EditedConfiguration = EditedConfiguration with
        {
            Elements = EditedConfiguration.Elements.Replace(element, updatedElement)
        };
    }
}
