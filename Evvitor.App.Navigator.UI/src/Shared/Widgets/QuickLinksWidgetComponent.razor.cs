/*
 * Display side of the quick-links widget: it reads the inherited Configuration and exposes its
 * link list and enabled flag to the markup. Both members tolerate a missing configuration, giving
 * an empty list and a disabled state instead of failing.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Extensions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.App.Navigator.UI.Shared.Widgets;

[WidgetEditor(typeof(QuickLinksWidgetEditorComponent), editorTitleResource: "Widget_QuickLinksWidgetEditorComponent_EditorTitle", modes: Evvitor.App.Navigator.Models.Widgets.OperationMode.Split)]
[Authorize]
public partial class QuickLinksWidgetComponent : WidgetComponentBase<QuickLinksWidgetConfiguration>
{
    [Inject]
    private IDateService DateService { get; set; } = null!;

    [Inject]
    private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// An empty array rather than null lets the markup loop over elements without its own null
    /// check.
    /// </summary>
    private ImmutableArray<QuickLinkElement> Elements => Configuration?.Elements ?? [];

    private bool CheckIsEnabled()
    {
        if (Configuration == null)
        {
            return false;
        }

        return Configuration.IsEnabled;
    }
}
