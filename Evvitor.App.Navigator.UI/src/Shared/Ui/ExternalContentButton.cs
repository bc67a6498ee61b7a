/*
 * Renders a button that opens external content from a URI, in one of three ways chosen by
 * `DialogMode`. In Modal mode, a click shows an iframe fragment in the cascaded `ModalDialog`. In
 * ShareModal mode, a click shows the cascaded `ShareModal`. In Dropdown mode, the button becomes
 * the toggle of a `Dropdown` component whose content is a fixed-size iframe. Both fragments are
 * built once in `OnInitialized`, but they read the parameters each time they run, so later
 * parameter values still take effect. `OnDialogOpened` is awaited before either modal is shown.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;
using System.Text;
using Evvitor.App.Navigator.UI.Resources;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class ExternalContentButton : ComponentBase
{
    /// <summary>
    /// Created in `OnInitialized` and passed to `ModalDialog.Show`. It reads `ExternalUri` when
    /// rendered, not when created.
    /// </summary>
    private RenderFragment _externalDialogFragment = null!;

    [Parameter] public string? Css { get; init; }
    [Parameter] public string? SpanCss { get; init; }
    [Parameter] public DialogContentMode DialogMode { get; init; }
    [Parameter] public string? ExternalUri { get; init; }
    [Parameter] public string Icon { get; init; } = null!;
    [Parameter] public IconSize IconSize { get; init; }
    [CascadingParameter] public ModalDialog? ModalDialog { get; init; }
    [Parameter] public EventCallback OnDialogOpened { get; init; }
    [CascadingParameter] public ShareModal? ShareModal { get; init; }
    [Parameter] public string? Text { get; init; }
    
    private RenderFragment? DialogButton { get; set; }

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    
    [Parameter]
    public bool IsEnabled { get; init; } = true;

    /// <summary>
    /// The caller's classes are appended last. A null `css` concatenates as empty, leaving the base
    /// string with a trailing space.
    /// </summary>
    private static string GetButtonCss(string css) => "text-trueGray-400 hover:text-trueGray-500 items-center justify-center " +
                                                      "cursor-pointer transition-all duration-300 " +
                                                      "disabled:cursor-default disabled:opacity-25 " +
                                                      css;

    /// <summary>
    /// For example, ("fas fa-share", Large) gives "fas fa-share text-3xl". Every other size returns
    /// the icon classes unchanged.
    /// </summary>
    private static string GetIconCss(IconSize iconSize, string fontawesomeIcon)
    {
        StringBuilder css = new();
        css.Append(fontawesomeIcon);
        if (iconSize == IconSize.Large)
        {
            css.Append(' ').Append("text-3xl");
        }

        return css.ToString();
    }

    protected override void OnInitialized()
    {
        // The fragment must exist before any click can reach `OpenModalDialog`, so it is assigned
        // here, before the first render.
        _externalDialogFragment = builder =>
        {
            builder.OpenComponent<IframeContent>(0);
            builder.AddAttribute(1, nameof(IframeContent.ExternalUri), ExternalUri);
            builder.CloseComponent();
        };
        CreateDialogButton();
        base.OnInitialized();
    }

    private void CreateDialogButton() =>
        DialogButton = builder =>
        {
            // Sequence numbers come from a running counter, so each frame's number depends on
            // which optional attributes were added before it.
            int sequence = 0;
            string buttonCss = GetButtonCss(Css!);
            string iconCss = GetIconCss(IconSize, Icon);
            builder.OpenElement(sequence++, "button");
            builder.AddAttribute(sequence++, "type", "button");
            builder.AddAttribute(sequence++, "class", buttonCss);
            // The Modal and ShareModal checks are exclusive, so at most one onclick is attached.
            // Dropdown mode, or a disabled button, gets no handler.
            if (DialogMode == DialogContentMode.Modal && IsEnabled)
            {
                builder.AddAttribute(sequence++, "onclick", EventCallback.Factory.Create(this, OpenModalDialog));
            }

            if (DialogMode == DialogContentMode.ShareModal && IsEnabled)
            {
                builder.AddAttribute(sequence++, "onclick", EventCallback.Factory.Create(this, OpenShareModalDialog));
            }

            if (!IsEnabled)
            {
                // Adding the attribute with no value renders `disabled`, which also activates the
                // `disabled:` utility classes from `GetButtonCss`.
                builder.AddAttribute(sequence++, "disabled");
            }

            // Large icons get an empty span placed before the icon element.
            if (IconSize == IconSize.Large)
            {
                builder.OpenElement(sequence++, "span");
                builder.CloseElement();
            }

            builder.OpenElement(sequence++, "i");
            builder.AddAttribute(sequence++, "class", iconCss);
            builder.CloseElement();
            if (!string.IsNullOrWhiteSpace(Text))
            {
                builder.OpenElement(sequence++, "span");
                // With `SpanCss` null and the button disabled, this yields "text-xs  ". The hover
                // colour is only added while the button is enabled.
                builder.AddAttribute(sequence++, "class", "text-xs " + SpanCss + " " + (IsEnabled
                    ? "group-hover:text-trueGray-500 transition-colors"
                    : string.Empty));
                builder.AddContent(sequence, Text);
                builder.CloseElement();
            }

            builder.CloseElement();
        };

    private async Task OpenModalDialog()
    {
        await OnDialogOpened.InvokeAsync();
        // If no `ModalDialog` is cascaded, the callback still runs but nothing is shown.
        ModalDialog?.Show(_externalDialogFragment, null, EventCallback.Empty);
    }

    private async Task OpenShareModalDialog()
    {
        await OnDialogOpened.InvokeAsync();
        if (ShareModal != null)
        {
            await ShareModal.Show();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Both Modal and ShareModal modes render the bare button. Only Dropdown mode wraps it.
        if (DialogMode != DialogContentMode.Dropdown)
        {
            builder.AddContent(8, DialogButton);
            return;
        }

        builder.OpenComponent<Evvitor.Base.Components.Dropdown>(0);
        builder.AddAttribute(1, "Toggle", (RenderFragment)(toggle => toggle.AddContent(2, DialogButton)));
        builder.AddAttribute(3, "Content", (RenderFragment)(content =>
        {
            // When disabled, the dropdown content stays empty, so no iframe is created.
            if (!IsEnabled)
            {
                return;
            }

            content.OpenElement(4, "div");
            // Dropdown mode uses a fixed 350×730 pixel frame, unlike the modal, which gets the
            // bare `IframeContent`.
            content.AddAttribute(5, "style", "width:350px;height:730px");
            content.OpenComponent<IframeContent>(6);
            content.AddComponentParameter(7, nameof(IframeContent.ExternalUri), ExternalUri);
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
