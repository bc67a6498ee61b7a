/*
 * Renders the top-bar user menu as a hand-written Blazor render tree. Every displayed value is
 * read from GlobalState.UserInfo through null-tolerant properties, and as a FluxorComponent it
 * re-renders when that state changes. An outer Dropdown holds the user's initials, name and email,
 * a nested storage picker, the culture selector, help, settings, sign-out and a license link.
 * Picking a storage navigates, clears all Fluxor states and then sets the new current storage.
 * Roles at or above Admin also see the widget menu and the settings entry.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Authentication;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Shared.Widgets;
using Evvitor.Base.Components;
using Evvitor.Base.Components.ToolTip.Popper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Fluxor;
using Fluxor.Blazor.Web.Components;

namespace Evvitor.App.Navigator.UI.Features.TopBarFeature.Components;

[Authorize]
public class UserMenuComponent : FluxorComponent
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    internal IState<GlobalState> GlobalAppState { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Shown only as the caption above the current storage name in the storage picker toggle.
    /// </summary>
    [Parameter]
    public string CompanyName { get; init; }

    [Inject]
    private BackendAuthenticationStateProvider BackendAuthenticationStateProvider { get; init; }

    /// <summary>
    /// Every user-derived property goes through UserInfo, which is null until the global state
    /// holds a user; the ?. chains then yield null, an empty storage list or blank text instead of
    /// throwing.
    /// </summary>
    private StorageDto CurrentStorage => UserInfo?.CurrentStorage;

    /// <summary>
    /// Set by the component reference capture at the end of BuildRenderTree and null before the
    /// first render, which is why callers use ?. when hiding the dropdown.
    /// </summary>
    private Dropdown DropdownRef { get; set; }
    private IEnumerable<StorageDto> Storages => UserInfo?.Storages ?? Enumerable.Empty<StorageDto>();
    private string UserEmail => UserInfo?.Email;
    private UserDto UserInfo => GlobalAppState.Value?.UserInfo;

    private string UserInitials
    {
        get
        {
            // A missing or whitespace-only name falls back to a space, so the result always has
            // two characters: FirstName "Ada" with no LastName gives "A ", and no names at all
            // gives two spaces.
            var firstNameInitial = string.IsNullOrWhiteSpace(UserInfo?.FirstName) ? ' ' : UserInfo.FirstName[0];
            var lastNameInitial = string.IsNullOrWhiteSpace(UserInfo?.LastName) ? ' ' : UserInfo.LastName[0];

            return $"{firstNameInitial}{lastNameInitial}";
        }
    }

    /// <summary>
    /// Null names concatenate as empty strings and Trim removes the stray separator: FirstName
    /// "Ada" with LastName null gives "Ada", and both null gives an empty string.
    /// </summary>
    private string UserName => (UserInfo?.FirstName + " " + UserInfo?.LastName).Trim();

    /// <summary>
    /// Closes the outer dropdown after requesting navigation; the ?. skips this when no reference
    /// has been captured yet.
    /// </summary>
    private void NavigateToSettings()
    {
        NavigationService.NavigateToSettings();
        DropdownRef?.HideDropdown();
    }

    /// <summary>
    /// The order matters: the URL switches to company/storage first, then ClearAllStatesAction
    /// resets every state that handles it (SubscriptionState included), and only afterwards is the
    /// new storage dispatched, so any reducer that resets on ClearAllStatesAction runs before the
    /// storage is set.
    /// </summary>
    private void SelectStorage(string id)
    {
        NavigationService.NavigateTo(GlobalAppState.Value.CurrentCompany.Id + "/" + id);
        Dispatcher.Dispatch(new ClearAllStatesAction());
        // If the id is not among the user's storages, the current storage (possibly null) is
        // dispatched again instead of null.
        Dispatcher.Dispatch(new SetCurrentStorageAction(Storages.FirstOrDefault(s => s.Id == id) ?? CurrentStorage));

        DropdownRef?.HideDropdown();
    }

    /// <summary>
    /// The integer arguments are Blazor sequence numbers that identify each call's source position
    /// for diffing. They are constants that increase through the method and repeat on every loop
    /// iteration. New calls need new unique numbers rather than a renumbering of existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative flex-shrink-0");
        builder.OpenComponent<Dropdown>(2);
        builder.AddComponentParameter(3, "Placement", TooltipPlacement.BottomEnd);
        builder.AddComponentParameter(4, "WrapperClasses", "shadow-2xl border border-trueGray-200");
        // Toggle of the outer dropdown: the avatar with initials and, through the lg: classes, the
        // full name and a caret on large screens only.
        builder.AddAttribute(5, "Toggle", new RenderFragment(toggleBuilder =>
        {
            toggleBuilder.OpenElement(6, "button");
            toggleBuilder.AddAttribute(7, "type", "button");
            toggleBuilder.AddAttribute(8, "class", "header-menu-profile flex items-center space-x-1.5 cursor-pointer py-0.5 px-0.5 lg:py-1 lg:px-2 rounded-full lg:rounded-lg transition-all duration-300 outline-none focus:ring-2 focus:ring-inset focus:ring-trueGray-200");
            toggleBuilder.OpenElement(9, "div");
            toggleBuilder.AddAttribute(10, "class", "relative w-10 h-10 flex justify-center items-center text-center bg-blue-100 text-blue-500 rounded-full");
            toggleBuilder.AddContent(11, UserInitials);
            toggleBuilder.CloseElement();
            toggleBuilder.AddMarkupContent(12, "\r\n                ");
            toggleBuilder.OpenElement(13, "span");
            toggleBuilder.AddAttribute(14, "class", "hidden lg:inline-block text-trueGray-800 text-sm font-semibold");
            toggleBuilder.AddContent(15, UserName);
            toggleBuilder.CloseElement();
            toggleBuilder.AddMarkupContent(16, "\r\n                ");
            toggleBuilder.AddMarkupContent(17, "<span class=\"hidden lg:inline-block\"><i class=\"fas fa-caret-down text-trueGray-400 text-tiny -translate-y-px\"></i></span>");
            toggleBuilder.CloseElement();
        }));
        // Menu body passed as the outer Dropdown's Content fragment: profile header, storage
        // picker, culture selector, optional admin items, help, settings, sign-out and license
        // link.
        builder.AddAttribute(18, "Content", new RenderFragment(menuBuilder =>
        {
            menuBuilder.OpenElement(19, "div");
            menuBuilder.AddAttribute(20, "class", "text-sm text-trueGray-500");
            menuBuilder.OpenElement(21, "div");
            menuBuilder.AddAttribute(22, "class", "mt-2 mb-2");
            menuBuilder.OpenElement(23, "div");
            menuBuilder.AddAttribute(24, "class", "flex px-4 items-center gap-2");
            menuBuilder.OpenElement(25, "div");
            menuBuilder.AddAttribute(26, "class", "relative w-14 h-14 flex justify-center items-center text-center bg-blue-100 text-blue-500 rounded-full text-lg");
            menuBuilder.AddContent(27, UserInitials);
            menuBuilder.CloseElement();
            menuBuilder.AddMarkupContent(28, "\r\n                        ");
            menuBuilder.OpenElement(29, "div");
            menuBuilder.OpenElement(30, "span");
            menuBuilder.AddAttribute(31, "class", "whitespace-nowrap text-tiny text-trueGray-800 font-bold leading-tight");
            menuBuilder.AddContent(32, UserName);
            menuBuilder.CloseElement();
            menuBuilder.AddMarkupContent(33, "\r\n                            ");
            menuBuilder.OpenElement(34, "span");
            menuBuilder.AddAttribute(35, "class", "block whitespace-nowrap leading-tight");
            menuBuilder.AddContent(36, UserEmail);
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.AddMarkupContent(37, "\r\n                    <div class=\"h-px bg-trueGray-200 mx-4 mt-2 mb-4\"></div>\r\n                    ");
            menuBuilder.OpenElement(38, "div");
            menuBuilder.AddAttribute(39, "class", "px-4 flex flex-col gap-1");
            // HideOnClick is set on this inner storage dropdown only; the outer one is closed
            // explicitly by SelectStorage and NavigateToSettings through DropdownRef.
            menuBuilder.OpenComponent<Dropdown>(40);
            menuBuilder.AddComponentParameter(41, "HideOnClick", true);
            menuBuilder.AddComponentParameter(42, "Placement", TooltipPlacement.BottomEnd);
            menuBuilder.AddComponentParameter(43, "Offset", new double[] { 0d, 2d });
            menuBuilder.AddComponentParameter(44, "WrapperClasses", "border border-trueGray-200");
            menuBuilder.AddAttribute(45, "Toggle", new RenderFragment(storageToggleBuilder =>
            {
                storageToggleBuilder.OpenElement(46, "button");
                storageToggleBuilder.AddAttribute(47, "class", "rounded-md text-left w-full cursor-pointer border border-trueGray-200 px-3 py-1 shadow-sm focus:border-trueGray-500 focus:ring-inset focus:ring-1 focus:ring-trueGray-500");
                storageToggleBuilder.OpenElement(48, "span");
                storageToggleBuilder.AddAttribute(49, "class", "block text-xxs font-medium text-trueGray-400");
                storageToggleBuilder.AddContent(50, CompanyName);
                storageToggleBuilder.CloseElement();
                storageToggleBuilder.AddMarkupContent(51, "\r\n                                    ");
                storageToggleBuilder.OpenElement(52, "p");
                storageToggleBuilder.AddAttribute(53, "class", "text-trueGray-800 text-sm");
                // CurrentStorage may be null, in which case this paragraph renders empty.
                storageToggleBuilder.AddContent(54, CurrentStorage?.Name);
                storageToggleBuilder.CloseElement();
                storageToggleBuilder.CloseElement();
            }));
            menuBuilder.AddAttribute(55, "Content", new RenderFragment(storageListBuilder =>
            {
                storageListBuilder.OpenElement(56, "ul");
                // Renders one list item per storage, and an empty Storages sequence gives an empty
                // list; each iteration reuses the same sequence numbers, which Blazor allows
                // inside loops.
                foreach (var storage in Storages)
                {
                    storageListBuilder.OpenElement(57, "li");
                    storageListBuilder.AddAttribute(58, "class", "px-4 py-1.5 transition hover:bg-trueGray-100 cursor-pointer");
                    // The foreach variable is fresh on each iteration, so each lambda captures its
                    // own storage and passes that id to SelectStorage.
                    storageListBuilder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectStorage(storage.Id)));
                    storageListBuilder.AddContent(60, storage.Name);
                    storageListBuilder.CloseElement();
                }
                storageListBuilder.CloseElement();
            }));
            menuBuilder.CloseComponent();
            menuBuilder.AddMarkupContent(61, "\r\n                        ");
            menuBuilder.OpenComponent<CultureSelectorComponent>(62);
            menuBuilder.CloseComponent();
            // Role is compared by enum value, so every role ordered at or above Admin gets the
            // widget list; the same test gates the settings button further down.
            if (UserInfo.Role >= UserRole.Admin)
            {
                menuBuilder.OpenComponent<WidgetListMenuComponent>(63);
                menuBuilder.CloseComponent();
            }
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.AddMarkupContent(64, "\r\n                ");
            menuBuilder.OpenElement(65, "div");
            menuBuilder.AddAttribute(66, "class", "px-4 mb-2");
            menuBuilder.OpenElement(67, "button");
            // The help-center address comes from a localized resource string, so it can differ per
            // culture.
            menuBuilder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToExternal(Localizer["Introducion_EvvitorProcess"].Value, true)));
            menuBuilder.AddAttribute(69, "class", "flex items-center gap-1 w-full text-left px-1 py-1.5 rounded hover:bg-trueGray-100 hover:text-trueGray-600 text-medium transition");
            menuBuilder.AddMarkupContent(70, "<i class=\"fas fa-fw fa-lg fa-book\"></i>\r\n                        ");
            menuBuilder.OpenElement(71, "span");
            menuBuilder.AddContent(72, Localizer["UserMenu_Helpcenter"].Value);
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            if (UserInfo.Role >= UserRole.Admin)
            {
                menuBuilder.OpenElement(73, "div");
                menuBuilder.AddAttribute(74, "class", "px-4 mb-2");
                menuBuilder.OpenElement(75, "button");
                menuBuilder.AddAttribute(76, "data-id", "btnNavigateToSettings");
                // Goes through NavigateToSettings rather than the navigation service directly, so
                // the outer dropdown is also hidden.
                menuBuilder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToSettings));
                menuBuilder.AddAttribute(78, "class", "flex items-center gap-1 w-full text-left px-1 py-1.5 rounded hover:bg-trueGray-100 hover:text-trueGray-600 text-medium transition");
                menuBuilder.AddMarkupContent(79, "<i class=\"fas fa-fw fa-lg fa-cog\"></i>\r\n                            ");
                menuBuilder.OpenElement(80, "span");
                menuBuilder.AddContent(81, Localizer["UserMenu_Settings"].Value);
                menuBuilder.CloseElement();
                menuBuilder.CloseElement();
                menuBuilder.CloseElement();
            }
            menuBuilder.AddMarkupContent(82, "<div class=\"h-px bg-trueGray-200 mx-4\"></div>\r\n                ");
            menuBuilder.OpenElement(83, "div");
            menuBuilder.AddAttribute(84, "class", "flex space-x-4 items-end justify-between leading-none px-4 py-3");
            menuBuilder.OpenElement(85, "a");
            // Sign-out is bound straight to the authentication state provider's SignOut method.
            menuBuilder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackendAuthenticationStateProvider.SignOut));
            menuBuilder.AddAttribute(87, "class", "cursor-pointer hover:underline");
            menuBuilder.OpenElement(88, "span");
            menuBuilder.AddContent(89, Localizer["UserMenu_Logout"].Value);
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.AddMarkupContent(90, "\r\n                    ");
            menuBuilder.OpenElement(91, "div");
            menuBuilder.AddAttribute(92, "class", "flex space-x-1 text-xxs");
            menuBuilder.OpenElement(93, "a");
            // Both the link target and its text are localized resources; target _blank opens the
            // link in a new browsing context.
            menuBuilder.AddAttribute(94, "href", Localizer["License_Info_Link"].Value);
            menuBuilder.AddAttribute(95, "target", "_blank");
            menuBuilder.AddAttribute(96, "class", "hover:underline");
            menuBuilder.OpenElement(97, "span");
            menuBuilder.AddContent(98, Localizer["License_Info"].Value);
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
            menuBuilder.CloseElement();
        }));
        // Captures the outer Dropdown instance so NavigateToSettings and SelectStorage can call
        // HideDropdown on it; it sits after the component's attributes and before CloseComponent.
        builder.AddComponentReferenceCapture(99, reference => DropdownRef = (Dropdown)reference);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
