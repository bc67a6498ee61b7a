/*
 * Lays out authorized pages with a top bar, composing the render tree in code. An AuthorizeView
 * sends unauthenticated users to RedirectToLogin. For authorized users it nests ShareModal,
 * ModalDialog and a cascading ApplicationContext derived from the Fluxor GlobalState around the
 * page content. That content is the top bar, then a main element with the detail, action and
 * subscription modals, the scope filter widget when a company and tenant are known, and the routed
 * Body. The AI chat follows main when its feature flag is on. Widget filter changes are dispatched
 * to the store as SetCurrentScopeFiltersAction.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Localization;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Components;
using Evvitor.App.Navigator.UI.Features.AiChatFeature.Components;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;
using Evvitor.App.Navigator.UI.Features.TopBarFeature.Components;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Widgets;

namespace Evvitor.App.Navigator.UI.Shared;

[Authorize]
public class MainLayout : FluxorLayout
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject]
    private IFeatureService FeatureService { get; init; }

    [Inject]
    private IState<GlobalState> State { get; init; }

    /// <summary>
    /// Returns null when the company, the user info or its current storage is missing, so the
    /// cascaded ApplicationContext is null in that case.
    /// </summary>
    private static ApplicationContext GetApplicationContext(GlobalState state)
    {
        if (state.CurrentCompany == null || state.UserInfo == null || state.UserInfo.CurrentStorage == null)
        {
            return null;
        }

        return new ApplicationContext(state.CurrentCompany, state.UserInfo.CurrentStorage, state.UserInfo);
    }

    /// <summary>
    /// Only forwards the widget's selection to the Fluxor store; the layout keeps no copy of it.
    /// </summary>
    private void OnScopeFilterChanged(ScopeFilterValueDto scopeFilter)
    {
        this.Dispatcher.Dispatch(new SetCurrentScopeFiltersAction(scopeFilter));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "page");

        builder.OpenComponent<AuthorizeView>(3);
        // Authenticated users who fail authorization see an empty page rather than a redirect.
        builder.AddAttribute(4, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
        {
            if (context.User.Identity?.IsAuthenticated != true)
            {
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(5);
                notAuthorizedBuilder.CloseComponent();
            }
        }));
        builder.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShareModal>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(shareModalBuilder =>
        {
            shareModalBuilder.OpenComponent<Ui.ModalDialog>(9);
            shareModalBuilder.AddAttribute(10, "ChildContent", (RenderFragment)BuildApplicationContent);
            shareModalBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildApplicationContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<ApplicationContext>>(11);
        // Built afresh from the store on each render, so a store change that re-renders this
        // layout also refreshes the cascaded context.
        builder.AddComponentParameter(12, "Value", GetApplicationContext(State.Value));
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // The top bar sits outside main, directly under the authorized content.
        builder.OpenComponent<TopBarComponent>(14);
        builder.CloseComponent();

        builder.OpenElement(16, "main");

        builder.OpenComponent<DetailModalComponent>(18);
        builder.CloseComponent();

        builder.OpenComponent<ActionModalComponent>(20);
        builder.CloseComponent();

        builder.OpenComponent<AddSubscriptionModalComponent>(22);
        builder.CloseComponent();

        // The widget appears only when a company is selected and the tenant id is non-empty.
        if (State.Value.CurrentCompany != null && !string.IsNullOrEmpty(State.Value.TenantId))
        {
            builder.OpenComponent<ScopeFilterWidgetComponent>(23);
            builder.AddComponentParameter(24, "WidgetView", "home");
            builder.AddComponentParameter(25, "IsVisible", State.Value.PersonalSettingsWidgetIsVisible);
            // With this as the receiver, Blazor re-renders the layout once the callback finishes.
            builder.AddComponentParameter(26, "OnScopeFilterChanged", EventCallback.Factory.Create<ScopeFilterValueDto>(this, OnScopeFilterChanged));
            builder.CloseComponent();
        }

        builder.AddContent(27, Body);

        builder.CloseElement();

        // Evaluated on each render. The chat component is placed after main rather than inside it.
        if (FeatureService.IsActivated(FeatureFlags.ENABLE_AICHAT))
        {
            builder.OpenComponent<AiChatComponent>(28);
            builder.CloseComponent();
        }
    }
}
