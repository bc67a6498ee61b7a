/*
 * Shows a dropdown of the widgets that IWidgetService reports as available; picking one opens the
 * cascaded modal dialog with that widget's editor and a header that can switch the editing
 * language. OpenEditorDialog maps the editor type to a configuration type, and the generic
 * overload loads that configuration, builds the save, cancel and language callbacks and the two
 * render fragments, and then shows the modal. Those closures share local state: the current LCID
 * and the references to the editor and header, which are only set once the modal renders them. The
 * handler for WidgetService.OnSaveDisabled is attached when an editor is opened and detached again
 * by save or cancel.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Serilog;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.Models.Widgets;
using Evvitor.App.Navigator.UI.Features.HomeFeature.Components;
using Evvitor.App.Navigator.UI.Features.WidgetEditorModalFeature.Components;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Shared.Widgets;

[Authorize]
public class WidgetListMenuComponent : ComponentBase
{
    /// <summary>
    /// View id under which every configuration is loaded, saved and refreshed, and which is also
    /// passed to the editor.
    /// </summary>
    private const string WIDGET_VIEW = "home";

    [CascadingParameter]
    public Ui.ModalDialog ModalDialog { get; set; }

    /// <summary>
    /// Passed on to every widget-service call and to the editor component.
    /// </summary>
    [CascadingParameter]
    internal Features.GlobalFeature.Models.ApplicationContext ApplicationContext { get; init; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Queried from the service again on every access, which means on every render of the widget
    /// list.
    /// </summary>
    private IEnumerable<WidgetEditorAttribute> AvailableWidgets => WidgetService.GetAvailableWidgets();

    [Inject]
    private IState<Features.GlobalFeature.Store.GlobalState> GlobalState { get; init; }

    [Inject]
    private IWidgetService WidgetService { get; init; }

    /// <summary>
    /// Picks the configuration type by comparing the editor type's name case-insensitively; an
    /// editor type that matches none of these branches opens nothing. The fresh configuration
    /// instance becomes the sender, which is the receiver of the dialog callbacks and is passed to
    /// the save and refresh calls.
    /// </summary>
    public async Task OpenEditorDialog(WidgetEditorAttribute widgetAttibute)
    {
        var editorTypeName = widgetAttibute.EditorType.Name;

        if (string.Equals(editorTypeName, nameof(QuickLinksWidgetEditorComponent), StringComparison.OrdinalIgnoreCase))
        {
            await this.OpenEditorDialog<QuickLinksWidgetConfiguration>(widgetAttibute, new QuickLinksWidgetConfiguration());
        }
        else if (string.Equals(editorTypeName, nameof(SliderWidgetEditorComponent), StringComparison.OrdinalIgnoreCase))
        {
            await this.OpenEditorDialog<SliderWidgetConfiguration>(widgetAttibute, new SliderWidgetConfiguration());
        }
        else if (string.Equals(editorTypeName, nameof(OverviewWidgetEditorComponent), StringComparison.OrdinalIgnoreCase))
        {
            await this.OpenEditorDialog<OverviewWidgetConfiguration>(widgetAttibute, new OverviewWidgetConfiguration());
        }
        else if (string.Equals(editorTypeName, nameof(ResourcesWidgetEditorComponent), StringComparison.OrdinalIgnoreCase))
        {
            await this.OpenEditorDialog<ResourcesWidgetConfiguration>(widgetAttibute, new ResourcesWidgetConfiguration());
        }
        else if (string.Equals(editorTypeName, nameof(FullSizeWidgetEditorComponent), StringComparison.OrdinalIgnoreCase))
        {
            await this.OpenEditorDialog<FullSizeWidgetConfiguration>(widgetAttibute, new FullSizeWidgetConfiguration());
        }
    }

    /// <summary>
    /// Passes the widget service's save-disabled signal on to the modal dialog's save button.
    /// </summary>
    private void OnSaveDisabled(bool isDisabled)
    {
        ModalDialog.SetSaveDisabled(isDisabled);
    }

    private async Task OpenEditorDialog<T>(WidgetEditorAttribute widgetAttribute, object sender)
        where T : IWidgetConfiguration
    {
        WidgetService.OnSaveDisabled += OnSaveDisabled;
        // Starts from the current culture; onChangeLanguage later overwrites this captured value,
        // so later renders of the editor and header use the chosen language.
        var initialLcid = System.Globalization.CultureInfo.CurrentCulture.LCID;

        // The widget type sent is the configuration type's name, e.g. "SliderWidgetConfiguration"
        // for the slider editor.
        var editorConfig = await WidgetService.GetWidgetConfig<T>(ApplicationContext, WIDGET_VIEW, widgetType: typeof(T).Name, OperationMode.Edit);
        var editorAttribute = widgetAttribute;
        // Cultures are copied to a list once, when the dialog opens.
        var cultures = GlobalState.Value.AvailableCultures.ToList();

        // Both references stay null until the modal renders the fragments below and their capture
        // callbacks run.
        WidgetEditDialogBase<T> widgetEditDialogRef = null;
        EditorHeader editorHeaderRef = null;

        // If no configuration comes back, the error is logged and no dialog is shown.
        if (editorConfig is null || editorAttribute is null)
        {
            Log.Error("Cannot open the editor UI because it has not been configured for {Name}", widgetAttribute.EditorType.Name);
            return;
        }

        // Language changes update the captured LCID and push the new value into whichever of the
        // editor and header already exist.
        EventCallback<int> onChangeLanguage = EventCallback.Factory.Create<int>(sender, new Action<int>((lcid) =>
        {
            // Set widgets preview lcid to modal lcid
            initialLcid = lcid;

            // Set widgets dialog lcid to modal lcid
            widgetEditDialogRef?.UpdateLcid(lcid);
            editorHeaderRef?.UpdateLcid(lcid);
        }));


        // Order matters: the edited configuration is read from the editor, saved, and only then
        // refreshed. Save assumes the editor has been rendered, since widgetEditDialogRef is used
        // without a null check.
        var invokeSave = EventCallback.Factory.Create(sender, new Func<Task>(async () =>
        {
            var editedConfig = await widgetEditDialogRef.Save(OperationMode.Edit);
            await WidgetService.SaveWidgetConfig<T>(sender, ApplicationContext, WIDGET_VIEW, widgetType: typeof(T).Name, OperationMode.Edit, configuration: editedConfig);
            await WidgetService.RefreshWidgetConfig<T>(sender, ApplicationContext, WIDGET_VIEW, widgetType: typeof(T).Name);

            // Remove subscription to disable save button of widgets
            WidgetService.OnSaveDisabled -= OnSaveDisabled;
        }));

        // Cancel also relies on the editor reference having been captured.
        var invokeCancel = EventCallback.Factory.Create(sender, new Func<Task>(async () =>
        {
            await widgetEditDialogRef.Cancel();

            // Remove subscription to disable save button of widgets
            WidgetService.OnSaveDisabled -= OnSaveDisabled;
        }));

        var renderEditorModal = new RenderFragment(builder =>
        {
            // Once the editor exists, re-renders pass its EditedConfiguration rather than the
            // loaded one, so edits in progress survive a re-render such as a language switch.
            var config = widgetEditDialogRef is not null
                ? widgetEditDialogRef.EditedConfiguration
                : editorConfig;

            // The calls below always run in the same order, so the sequence numbers stay stable
            // across renders: 0 to 4 for the component and its attributes, 5 for the reference
            // capture.
            var n = 0;

            builder.OpenComponent(n++, editorAttribute.EditorType);
            builder.AddAttribute(n++, "Configuration", config);
            builder.AddAttribute(n++, "ApplicationContext", ApplicationContext);
            builder.AddAttribute(n++, "ViewId", WIDGET_VIEW);
            builder.AddAttribute(n++, "LCID", initialLcid);
            // The editor type must derive from WidgetEditDialogBase<T>, otherwise this cast
            // throws.
            builder.AddComponentReferenceCapture(n, value => widgetEditDialogRef = (WidgetEditDialogBase<T>)value);
            builder.CloseComponent();
        });

        var renderEditorHeader = new RenderFragment(builder =>
        {
            var n = 0;

            builder.OpenComponent<EditorHeader>(n++);
            builder.AddAttribute(n++, "Title", Localizer[editorAttribute.EditorTitleResourceKey]);
            builder.AddAttribute(n++, "Cultures", cultures);
            builder.AddAttribute(n++, "CurrentLcid", initialLcid);
            builder.AddAttribute(n++, "OnChangeLanguage", onChangeLanguage);
            // Marks CurrentLcid as the parameter that the header's language change keeps up to
            // date.
            builder.SetUpdatesAttributeName(nameof(EditorHeader.CurrentLcid));
            builder.AddComponentReferenceCapture(n, value => editorHeaderRef = (EditorHeader)value);
            builder.CloseComponent();
        });

        // If no ModalDialog is cascaded, the conditional call skips showing the dialog and nothing
        // opens.
        ModalDialog?.Show(renderEditorModal, renderEditorHeader, onSave: invokeSave, onCancel: invokeCancel, dialogAlignment: Shared.ModalDialog.DialogAlignment.Right);
    }

    /// <summary>
    /// The toggle and content fragments are given sequence numbers 5 and 15, and their own elements
    /// use 6 to 14 and 16 to 21, so no number is reused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dropdown>(0);
        builder.AddComponentParameter(1, "HideOnClick", true);
        builder.AddComponentParameter(2, "Placement", TooltipPlacement.BottomEnd);
        // Placement offset of the dropdown, passed as two values: 0 and 2.
        builder.AddComponentParameter(3, "Offset", new double[] { 0d, 2d });
        builder.AddComponentParameter(4, "WrapperClasses", "border border-trueGray-200");
        builder.AddAttribute(5, "Toggle", (RenderFragment)RenderMenuToggle);
        builder.AddAttribute(15, "Content", (RenderFragment)RenderWidgetList);
        builder.CloseComponent();
    }

    private void RenderMenuToggle(RenderTreeBuilder toggle)
    {
        toggle.OpenElement(6, "button");
        toggle.AddAttribute(7, "class", "rounded-md text-left w-full cursor-pointer border border-trueGray-200 px-3 py-1 shadow-sm focus:border-trueGray-500 focus:ring-inset focus:ring-1 focus:ring-trueGray-500");

        toggle.OpenElement(8, "span");
        toggle.AddAttribute(9, "class", "block text-xxs font-medium text-trueGray-400");
        toggle.AddContent(10, Localizer["WidgetListMenuComponent_LabelMenu"]);
        toggle.CloseElement();

        toggle.AddMarkupContent(11, "\r\n            ");

        toggle.OpenElement(12, "p");
        toggle.AddAttribute(13, "class", "text-trueGray-800 text-sm");
        toggle.AddContent(14, Localizer["WidgetListMenuComponent_PlaceHolder"]);
        toggle.CloseElement();

        toggle.CloseElement();
    }

    private void RenderWidgetList(RenderTreeBuilder content)
    {
        content.OpenElement(16, "ul");

        // Each entry uses its title resource key both as its element id and to look up its visible
        // label.
        foreach (var widget in AvailableWidgets)
        {
            content.OpenElement(17, "li");
            content.AddAttribute(18, "id", widget.EditorTitleResourceKey);
            content.AddAttribute(19, "class", "px-4 py-1.5 transition hover:bg-trueGray-100 cursor-pointer");
            // A foreach loop variable is fresh on each pass, so each entry's lambda opens its own
            // widget's editor.
            content.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEditorDialog(widget)));
            content.AddContent(21, Localizer[widget.EditorTitleResourceKey]);
            content.CloseElement();
        }

        content.CloseElement();
    }
}
