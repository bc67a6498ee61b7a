/*
 * Renders the admin-only settings page for a company and tenant route and wires the storage
 * settings editor into shared Fluxor state. The editor's callbacks set a private message type and
 * text, and the render switch reads that pair to decide which dismissable banner, if any, appears
 * above the editor. A successful save dispatches actions that refresh the logo and, when a storage
 * name comes back, the user info and current storage name. The route's TenantId is parsed as a
 * Guid while rendering, so the tenant segment must be a GUID string.
 */
using Evvitor.Service.Profile.UI.Components;
using Evvitor.App.Navigator.Models;
using Evvitor.Service.Profile.UI.Components.Models;
using Evvitor.Service.Profile.UI.Components.Shared;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;

namespace Evvitor.App.Navigator.UI.Features.SettingsFeature.Components;

[Authorize]
[Route("/{CompanyId}/{TenantId}/settings")]
public class SettingsPageComponent : ComponentBase
{
    [Inject]
    internal IState<GlobalState> GlobalState { get; set; } = null!;

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Parameter]
    public string CompanyId { get; init; }

    [Parameter]
    public string TenantId { get; init; }

    private static string DefaultLogoUrl => "/assets/images/evvitor-logo.svg";

    /// <summary>
    /// Each link in the chain is null-checked, so a missing user, storage or name yields an empty
    /// string rather than throwing.
    /// </summary>
    private string DefaultStorageName => GlobalState.Value?.UserInfo?.CurrentStorage?.Name ?? string.Empty;

    /// <summary>
    /// This holds the banner text; it is only shown while the message type below is a case the
    /// render switch handles.
    /// </summary>
    private string _flashMessage;

    /// <summary>
    /// The render switch reads this to pick the banner; NONE, the value every dismiss or close
    /// sets, matches no case and so hides the banner.
    /// </summary>
    private FlashMessageType _flashMessageType;

    protected override Task OnParametersSetAsync()
    {
        // Roles are compared by their order, so any role ranked below Admin is redirected; there
        // is no early return, so the base call still runs after navigation is requested.
        if (GlobalState.Value.UserInfo.Role < UserRole.Admin)
        {
            NavigationService.NavigateToAccessDenied();
        }

        return base.OnParametersSetAsync();
    }

    private void OnFlashMessageDismissed()
    {
        // Only the type is reset; the stale text stays but is not rendered because NONE matches no
        // switch case.
        _flashMessageType = FlashMessageType.NONE;
    }

    private void OnStorageSettingsClosed()
    {
        // The banner is cleared before leaving so it does not reappear if the component is shown
        // again.
        _flashMessageType = FlashMessageType.NONE;
        NavigationService.NavigateToHome();
    }

    private void OnStorageSettingsError(string message)
    {
        // The editor's OnError callback maps to an ERROR banner, while OnFailed below maps to
        // WARNING; both reuse the same text field.
        _flashMessageType = FlashMessageType.ERROR;
        _flashMessage = message;
    }

    private void OnStorageSettingsFailed(string message)
    {
        _flashMessageType = FlashMessageType.WARNING;
        _flashMessage = message;
    }

    private void OnStorageSettingsSaved(string storageName)
    {
        // The logo refresh is dispatched on every save, including saves that report a null storage
        // name.
        Dispatcher.Dispatch(new SetLogoUrlAction());

        // A null name skips the user and storage-name updates but still shows the success banner.
        if (storageName != null)
        {
            // The user info held in state is dispatched again first, and the storage-name action
            // follows, so the new name is applied last.
            Dispatcher.Dispatch(new SetUserInfoAction(GlobalState.Value.UserInfo));
            Dispatcher.Dispatch(new SetCurrentStorageNameAction(storageName));
        }

        _flashMessageType = FlashMessageType.SUCCESS;
        _flashMessage = Localizer["Settings_Save_Success"];
        // A re-render is requested so the success banner appears straight after the save
        // completes.
        StateHasChanged();
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "container py-24 lg:py-40");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "flex flex-col lg:flex-row gap-8 max-w-6xl mx-auto");
        __builder.OpenElement(4, "h1");
        __builder.AddAttribute(5, "class", "text-4xl font-bold mb-4 flex-1");
        __builder.AddContent(6, Localizer["UserMenu_Settings"].Value);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\r\n    ");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "flex flex-col lg:flex-row gap-4 lg:gap-8 max-w-6xl mx-auto");
        __builder.OpenElement(10, "div");
        __builder.AddAttribute(11, "class", "flex-1");
        __builder.OpenElement(12, "div");
        __builder.AddAttribute(13, "class", "mb-2 space-y-1");

        // Each case uses its own sequence numbers, so switching between banner types replaces the
        // component rather than patching it.
        switch (_flashMessageType)
        {
            case FlashMessageType.SUCCESS:
                __builder.OpenComponent<FlashMessageComponent>(14);
                __builder.AddComponentParameter(15, "MessageType", FlashMessageType.SUCCESS);
                __builder.AddComponentParameter(16, "Title", _flashMessage);
                __builder.AddComponentParameter(17, "IsDismissable", true);
                __builder.AddComponentParameter(18, "OnDismiss", EventCallback.Factory.Create(this, OnFlashMessageDismissed));
                __builder.CloseComponent();
                break;
            case FlashMessageType.WARNING:
                __builder.OpenComponent<FlashMessageComponent>(19);
                __builder.AddComponentParameter(20, "MessageType", FlashMessageType.WARNING);
                __builder.AddComponentParameter(21, "Title", _flashMessage);
                __builder.AddComponentParameter(22, "IsDismissable", true);
                __builder.AddComponentParameter(23, "OnDismiss", EventCallback.Factory.Create(this, OnFlashMessageDismissed));
                __builder.CloseComponent();
                break;
            case FlashMessageType.ERROR:
                __builder.OpenComponent<FlashMessageComponent>(24);
                __builder.AddComponentParameter(25, "MessageType", FlashMessageType.ERROR);
                __builder.AddComponentParameter(26, "Title", _flashMessage);
                __builder.AddComponentParameter(27, "IsDismissable", true);
                __builder.AddComponentParameter(28, "OnDismiss", EventCallback.Factory.Create(this, OnFlashMessageDismissed));
                __builder.CloseComponent();
                break;
        }

        __builder.CloseElement();
        __builder.AddMarkupContent(29, "\r\n            ");
        __builder.OpenElement(30, "div");
        __builder.AddAttribute(31, "class", "bg-white shadow rounded-lg p-4 lg:p-8");
        __builder.OpenComponent<StorageSettingsComponent>(32);
        __builder.AddComponentParameter(33, "CompanyId", CompanyId);
        // Guid.Parse throws a FormatException here if the tenant route segment is not a GUID, for
        // example "abc".
        __builder.AddComponentParameter(34, "StorageId", Guid.Parse(TenantId));
        __builder.AddComponentParameter(35, "DefaultStorageName", DefaultStorageName);
        __builder.AddComponentParameter(36, "DefaultLogoUrl", DefaultLogoUrl);
        // Cancel leads home through the close handler, while the three string callbacks carry
        // either a storage name or a message to show.
        __builder.AddComponentParameter(37, "OnCanceled", EventCallback.Factory.Create(this, OnStorageSettingsClosed));
        __builder.AddComponentParameter(38, "OnSaved", EventCallback.Factory.Create<string>(this, OnStorageSettingsSaved));
        __builder.AddComponentParameter(39, "OnFailed", EventCallback.Factory.Create<string>(this, OnStorageSettingsFailed));
        __builder.AddComponentParameter(40, "OnError", EventCallback.Factory.Create<string>(this, OnStorageSettingsError));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
