/*
 * Renders an authorized error page: a localized headline and a single card whose click calls
 * SignOut on the backend authentication state provider. The page is matched by four route
 * templates, all under a company segment, with an optional tenant segment and an optional error
 * type. Only the error type affects the output, and it only selects the headline. The other route
 * values are bound as parameters but not read while rendering.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Authentication;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

/// <summary>
/// The four templates cover every mix of the tenant segment and the error type segment, so
/// `ErrorType` and `TenantId` may each arrive null.
/// </summary>
[Authorize]
[Route("/{Company}/error")]
[Route("/{Company}/error/{ErrorType}")]
[Route("/{Company}/{TenantId}/error")]
[Route("/{Company}/{TenantId}/error/{ErrorType}")]
public class ErrorComponent : ComponentBase
{
    [Parameter] public string? Company { get; init; } = null!;
    [Parameter] public string? ErrorType { get; init; }
    [Parameter] public string? TenantId { get; init; }

    /// <summary>
    /// The comparison ignores case. For example, "/x/error/Access-Denied" lowers to "access-denied"
    /// and matches. For "/x/error", `ErrorType` is null, the null-conditional gives null, and the
    /// result is false.
    /// </summary>
    private bool AccessDenied => ErrorType?.ToLower() == "access-denied";

    [Inject] private BackendAuthenticationStateProvider BackendAuthenticationStateProvider { get; init; } = null!;
    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// Used as the card's click handler. It awaits `SignOut` and does not navigate by itself.
    /// </summary>
    private async Task RedirectToLogin() => await BackendAuthenticationStateProvider.SignOut();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Resolved on every render, so a route change between error types switches the headline on
        // the next render.
        string headline = AccessDenied
            ? Localizer["App_Error_Headline_Access_Denied"]
            : Localizer["App_Error_Headline"];

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container pt-40 pb-24");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "max-w-2xl mx-auto text-center");
        builder.OpenElement(4, "h1");
        builder.AddAttribute(5, "class", "text-trueGray-800 font-bold text-2xl leading-tight");
        builder.AddContent(6, headline);
        builder.CloseElement();
        builder.CloseElement();
        // The whitespace markup frames keep the rendered output spaced like hand-written markup.
        // They carry no content.
        builder.AddMarkupContent(7, "\r\n    ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class",
            "flex flex-col bg-white rounded-lg p-4 max-w-xl mx-auto mt-12 gap-y-1 divide-y divide-trueGray-200");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "pt-1");

        builder.OpenElement(12, "a");
        builder.AddAttribute(13, "data-id", "logout");
        builder.AddAttribute(14, "class",
            "flex items-center gap-2 p-1 rounded-md -mx-1 hover:bg-trueGray-100 transition-all duration-300 hover:cursor-pointer");
        // `EventCallback.Factory.Create` binds the handler to this component, so Blazor re-renders
        // it after `SignOut` completes.
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RedirectToLogin));
        builder.AddMarkupContent(16,
            "<div class=\"flex flex-shrink-0 items-center justify-center bg-blue-100 text-blue-600 w-10 h-10 md:w-12 md:h-12 rounded\"><i class=\"fas fa-user\"></i></div>\r\n                ");

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "overflow-hidden");
        builder.OpenElement(19, "p");
        builder.AddAttribute(20, "class", "leading-tight text-trueGray-800 font-bold truncate");
        // The cast uses `LocalizedString`'s conversion to its string value, so a missing key
        // renders the key name rather than nothing.
        builder.AddContent(21, (string)Localizer["App_Error_Helper_01_Headline"]);
        builder.CloseElement();
        builder.AddMarkupContent(22, "\r\n                    ");
        builder.OpenElement(23, "p");
        builder.AddAttribute(24, "class", "text-trueGray-500 text-sm truncate");
        builder.AddContent(25, (string)Localizer["App_Error_Helper_01_Subline"]);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(26, "\r\n                ");
        builder.AddMarkupContent(27,
            "<div class=\"ml-auto flex-shrink-0 pr-2 text-trueGray-500\"><i class=\"fas fa-chevron-right\"></i></div>");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
