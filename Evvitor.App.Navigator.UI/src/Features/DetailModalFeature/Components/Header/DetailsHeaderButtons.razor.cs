/*
 * Renders a row of three BigButton instances: subscribe, request and chat. Subscribe and request
 * take their enabled state and click handlers from the parent's parameters, so this component only
 * displays them and forwards clicks. Chat is always disabled, has no click handler and shows a
 * localized coming-soon tooltip. Every label is read from the shared localizer on each render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui.Buttons;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components.Header;

[Authorize]
public class DetailsHeaderButtons : ComponentBase
{
    /// <summary>
    /// Both enable flags are inverted into BigButton's IsDisabled below, so false here shows a
    /// disabled button.
    /// </summary>
    [Parameter] [EditorRequired] public bool EnableActionModal { get; init; }
    [Parameter] [EditorRequired] public bool EnableSubscriptionModal { get; init; }
    [Parameter] [EditorRequired] public EventCallback OnOpenActionModal { get; init; }
    [Parameter] [EditorRequired] public EventCallback OnOpenSubscriptionModal { get; init; }

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;

    [Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<Resources.SharedResources> Localizer { get; set; } =
        null!;

    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex items-center mt-4 mb-2 gap-x-2");

        // The subscribe button is rendered first, followed by request, then chat.
        builder.OpenComponent<BigButton>(2);
        builder.AddComponentParameter(3, "IsDisabled", !EnableSubscriptionModal);
        // The parent's callback is passed through with this component as the receiver.
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, OnOpenSubscriptionModal));
        builder.AddComponentParameter(5, "ButtonIcon", "fas fa-fw fa-eye");
        builder.AddComponentParameter(6, "ButtonTitle", (string)Localizer["DetailsHeaderButtons_Subscribe"]);
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n\r\n    ");

        builder.OpenComponent<BigButton>(8);
        builder.AddComponentParameter(9, "IsDisabled", !EnableActionModal);
        builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, OnOpenActionModal));
        builder.AddComponentParameter(11, "ButtonIcon", "fas fa-fw fa-comment-alt-edit");
        builder.AddComponentParameter(12, "ButtonTitle", (string)Localizer["DetailsHeaderButtons_Request"]);
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n\r\n    ");

        // No OnClick is passed, so the chat button never triggers anything.
        builder.OpenComponent<BigButton>(14);
        builder.AddComponentParameter(15, "IsDisabled", true);
        builder.AddComponentParameter(16, "ButtonIcon", "fas fa-fw fa-comment");
        builder.AddComponentParameter(17, "ButtonTitle", (string)Localizer["DetailsHeaderButtons_Chat"]);
        builder.AddComponentParameter(18, "ButtonTooltip", (string)Localizer["DetailsHeaderButtons_ComingSoon_Notice"]);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
