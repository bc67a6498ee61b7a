/*
 * Renders one reusable modal dialog and passes itself down as a cascading value, so descendant
 * components can open it with their own content and callbacks. A caller runs Show, which clears
 * earlier state through ResetModal, stores the content, alignment and any callbacks, turns on one
 * button per callback it received, and marks the dialog visible. BuildRenderTree then draws either
 * a centered or a right-aligned panel, and after it, in every case, ChildContent wrapped in the
 * cascading value. Each button goes through ButtonPressed, which hides and resets the dialog
 * before running the stored callback. SetSaveDisabled greys out Save while the dialog is open, but
 * Show clears that flag.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.ModalDialog;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class ModalDialog : ComponentBase
{
    /// <summary>
    /// Page content. It is rendered after the dialog markup on every render, visible or not, inside
    /// the cascading value that hands this instance down.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Sets both the disabled attribute and the grey styling of Save. Show and ResetModal clear it,
    /// so it only holds when set after Show.
    /// </summary>
    private bool _isSaveDisabled = false;
    /// <summary>
    /// Gates all dialog markup in BuildRenderTree. Only Show sets it and only ButtonPressed clears
    /// it.
    /// </summary>
    private bool _isVisible = false;

    /// <summary>
    /// Lets the dialog's content switch Save off and on, for example while a form is incomplete.
    /// InvokeAsync queues the re-render on the renderer's context, so this can be called from code
    /// running outside it. The returned task is not awaited.
    /// </summary>
    public void SetSaveDisabled(bool isDisabled)
    {
        _isSaveDisabled = isDisabled;
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// The callbacks are nullable so that HasValue tells whether the caller passed one, and a
    /// button appears only for a callback that was supplied. Example: Show(content, onSave: s,
    /// onCancel: c) gives Save and Cancel but no footer Close in the right-aligned layout.
    /// </summary>
    public virtual void Show(
        RenderFragment childContent,
        RenderFragment headerContent = null,
        EventCallback? onClose = null,
        EventCallback? onSave = null,
        EventCallback? onCancel = null,
        DialogAlignment dialogAlignment = DialogAlignment.Center)
    {
        // Clears the previous dialog's callbacks and button flags first, so a button from an
        // earlier Show cannot carry over.
        ResetModal();

        ExternalContent = childContent;

        HeaderContent = headerContent;

        DialogAlignment = dialogAlignment;

        if (onClose.HasValue)
        {
            OnClose = onClose.Value;
            ShowCloseButton = true;
        }
        if (onSave.HasValue)
        {
            OnSave = onSave.Value;
            ShowSaveButton = true;
        }

        if (onCancel.HasValue)
        {
            OnCancel = onCancel.Value;
            ShowCancelButton = true;
        }

        _isVisible = true;
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Hides and resets before awaiting the callback. A callback that calls Show again for a
    /// follow-up dialog therefore keeps its new state instead of having it wiped afterwards. A
    /// default EventCallback, as when Show got no onClose, invokes nothing.
    /// </summary>
    private async Task ButtonPressed(EventCallback callback)
    {
        _isVisible = false;
        ResetModal();
        await callback.InvokeAsync();
        await InvokeAsync(StateHasChanged);
    }

    private RenderFragment ExternalContent { get; set; }

    private RenderFragment HeaderContent { get; set; }

    private EventCallback OnClose { get; set; }

    private EventCallback OnSave { get; set; }

    private EventCallback OnCancel { get; set; }

    private DialogAlignment DialogAlignment { get; set; }

    /// <summary>
    /// Leaves _isVisible and HeaderContent alone. ButtonPressed hides the dialog itself, and Show
    /// overwrites HeaderContent.
    /// </summary>
    private void ResetModal()
    {
        ExternalContent = null;

        ShowCloseButton = false;
        ShowSaveButton = false;
        ShowCancelButton = false;

        OnClose = default;
        OnSave = default;
        OnCancel = default;

        _isSaveDisabled = false;
    }

    private bool ShowCancelButton { get; set; }

    private bool ShowCloseButton { get; set; }

    private bool ShowSaveButton { get; set; }

    /// <summary>
    /// Sequence numbers are distinct constants: 0–21 for the centered layout, 22–71 for the
    /// right-aligned one and 72–76 for the cascading value. This lets the diff match elements
    /// between renders, so a new element needs unused numbers. An alignment other than Center or
    /// Right draws no dialog.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_isVisible)
        {
            if (DialogAlignment == DialogAlignment.Center)
            {
                RenderCenteredDialog(builder);
            }
            else if (DialogAlignment == DialogAlignment.Right)
            {
                RenderRightAlignedDialog(builder);
            }
        }

        // IsFixed tells descendants that the value never changes, so they do not subscribe to
        // change notifications from it.
        builder.OpenComponent<CascadingValue<ModalDialog>>(72);
        builder.AddAttribute(73, "Value", this);
        builder.AddAttribute(74, "IsFixed", true);
        builder.AddAttribute(75, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(76, ChildContent);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Full-screen overlay with a centered panel that holds ExternalContent and a single Close
    /// button. The Save and Cancel flags are not read here, and Close calls OnClose whether or not
    /// Show received one.
    /// </summary>
    private void RenderCenteredDialog(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fixed z-20 inset-0 overflow-y-auto");
        builder.AddAttribute(2, "aria-labelledby", "modal-title");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-modal", "true");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "flex items-end justify-center min-h-screen pt-4 px-4 pb-20 text-center sm:block sm:p-0");
        // Grey backdrop behind the panel. The zero-width-space span after it gives the
        // inline-block panel a full-height line to align to on small and larger screens.
        builder.AddMarkupContent(7, "<div class=\"fixed inset-0 bg-trueGray-400 bg-opacity-75 transition-opacity\" aria-hidden=\"true\"></div>\r\n                    ");
        builder.AddMarkupContent(8, "<span class=\"hidden sm:inline-block sm:align-middle sm:h-screen\" aria-hidden=\"true\">&#8203;</span>\r\n                    ");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "inline-block align-bottom bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-hidden shadow-xl transform transition-all sm:my-8 sm:align-middle sm:max-w-2xl sm:w-full sm:p-6");

        builder.OpenElement(11, "div");
        builder.AddContent(12, ExternalContent);
        builder.CloseElement();
        builder.AddMarkupContent(13, "\r\n                        ");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "mt-5 sm:mt-6 sm:flex sm:justify-between");
        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "data-id", "CloseModalDialog");
        builder.AddAttribute(18, "type", "button");
        builder.AddAttribute(19, "class", "mt-3 sm:mt-0 w-full sm:w-auto btn btn--white sm:order-1");
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ButtonPressed(OnClose)));
        builder.AddContent(21, (string)Localizer["ModalDialog_Close"]);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Side panel with a header row, a scrollable body holding ExternalContent and a footer. The
    /// header holds HeaderContent plus an icon button that always calls OnClose. The footer holds
    /// the buttons whose flags Show set.
    /// </summary>
    private void RenderRightAlignedDialog(RenderTreeBuilder builder)
    {
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "relative");
        builder.AddAttribute(24, "aria-labelledby", "modal-title");
        builder.AddAttribute(25, "role", "dialog");
        builder.AddAttribute(26, "aria-modal", "true");
        builder.AddMarkupContent(27, "<div class=\"fixed z-10 inset-0 bg-black bg-opacity-25 transition-opacity\"></div>\r\n                ");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "fixed z-20 inset-0");
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "flex items-end sm:items-start justify-center md:justify-end h-screen p-4 pt-20 md:pt-[69px] text-center overflow-hidden");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "flex flex-col h-full bg-white rounded-lg overflow-hidden shadow-xl transform transition-all sm:max-w-lg md:max-w-md sm:w-full");

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "py-2 pl-4 pr-2");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "flex items-center space-x-2");
        builder.AddContent(38, HeaderContent);
        builder.AddMarkupContent(39, "\r\n                                    ");
        builder.OpenElement(40, "button");
        builder.AddAttribute(41, "data-id", "CloseModalDialog");
        builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ButtonPressed(OnClose)));
        builder.AddAttribute(43, "type", "button");
        builder.AddAttribute(44, "class", "text-trueGray-400 flex flex-shrink-0 items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
        builder.AddMarkupContent(45, "<i class=\"fas fa-xmark translate-y-[1px]\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(46, "\r\n                            ");

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "relative flex-1 px-4 py-4 text-left overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full");
        builder.AddContent(49, ExternalContent);
        builder.CloseElement();
        builder.AddMarkupContent(50, "\r\n                            ");

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "p-4 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");

        // Example: with _isSaveDisabled true the class becomes "btn btn--light cursor-default
        // w-full … disabled:opacity-50 …" and the disabled attribute blocks the click. With false
        // it is "btn btn--dark cursor-pointer …".
        if (ShowSaveButton)
        {
            var saveStateClass = _isSaveDisabled ? "btn--light cursor-default" : "btn--dark cursor-pointer";
            var disabledClass = _isSaveDisabled ? "disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none" : "";

            builder.OpenElement(53, "button");
            builder.AddAttribute(54, "data-id", "SaveModalDialog");
            builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ButtonPressed(OnSave)));
            builder.AddAttribute(56, "disabled", _isSaveDisabled);
            builder.AddAttribute(57, "type", "button");
            builder.AddAttribute(58, "class", "btn " + saveStateClass + " w-full sm:w-auto sm:col-start-2 sm:justify-self-end " + disabledClass);
            builder.AddContent(59, (string)Localizer["ModalDialog_Save"]);
            builder.CloseElement();
        }

        // On wider screens Cancel and Close both start in the first grid column, while Save takes
        // the second.
        if (ShowCancelButton)
        {
            builder.OpenElement(60, "button");
            builder.AddAttribute(61, "data-id", "CancelModalDialog");
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ButtonPressed(OnCancel)));
            builder.AddAttribute(63, "type", "button");
            builder.AddAttribute(64, "class", "btn btn--white mt-2 w-full sm:w-auto sm:mt-0 sm:col-start-1 sm:justify-self-start");
            builder.AddContent(65, (string)Localizer["ModalDialog_Cancel"]);
            builder.CloseElement();
        }

        if (ShowCloseButton)
        {
            builder.OpenElement(66, "button");
            builder.AddAttribute(67, "data-id", "CloseModalDialog");
            builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ButtonPressed(OnClose)));
            builder.AddAttribute(69, "type", "button");
            builder.AddAttribute(70, "class", "btn btn--white mt-2 w-full sm:w-auto sm:mt-0 sm:col-start-1 sm:justify-self-start");
            builder.AddContent(71, (string)Localizer["ModalDialog_Close"]);
            builder.CloseElement();
        }

        // Closes the footer, panel, layout wrapper, fixed layer and outer dialog div, in that
        // order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
