/*
 * Lays out authorized pages without a top bar, composing the render tree in code. An AuthorizeView
 * sends unauthenticated users to RedirectToLogin. For authorized users the page is nested in
 * ShareModal, then ModalDialog, then a cascading ApplicationContext built from the Fluxor
 * GlobalState. Innermost is a main element holding the action, subscription and detail modals, the
 * scope filter widget when a company and tenant are known, and the routed Body. Scope filter
 * changes from the widget go back to the store as SetCurrentScopeFiltersAction.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Localization;
using Fluxor.Blazor.Web.Components;
using Evvitor.App.Navigator.UI.Resources;
using Fluxor;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Components;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Components;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Components;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Shared.Widgets;
using Microsoft.Extensions.Localization;

namespace Evvitor.App.Navigator.UI.Shared;

[Authorize]
public class FullScreenLayout : FluxorLayout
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
    private IState<GlobalState> State { get; set; }

    /// <summary>
    /// Gives null unless the company, the user info and its current storage are all set, so
    /// descendants reading the cascading ApplicationContext get null in that case.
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
    /// Hands the widget's selection to the Fluxor store; this layout keeps no copy of it.
    /// </summary>
    private void OnScopeFilterChanged(ScopeFilterValueDto scopeFilter)
    {
        this.Dispatcher.Dispatch(new SetCurrentScopeFiltersAction(scopeFilter));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "page");

        builder.OpenComponent<AuthorizeView>(2);
        // A user who is authenticated but fails authorization gets nothing rendered here; only
        // anonymous users are redirected.
        builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
        {
            if (context.User.Identity?.IsAuthenticated != true)
            {
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(4);
                notAuthorizedBuilder.CloseComponent();
            }
        }));
        // The authentication state is not used; the method group serves directly as the render
        // fragment.
        builder.AddAttribute(5, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShareModal>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(shareModalBuilder =>
        {
            shareModalBuilder.OpenComponent<Ui.ModalDialog>(8);
            shareModalBuilder.AddAttribute(9, "ChildContent", (RenderFragment)BuildApplicationContent);
            shareModalBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildApplicationContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<ApplicationContext>>(10);
        // Recomputed from the current state on every render, so the cascaded value follows store
        // updates that re-render this layout.
        builder.AddComponentParameter(11, "Value", GetApplicationContext(State.Value));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(13, "main");

        builder.OpenComponent<ActionModalComponent>(14);
        builder.CloseComponent();

        builder.OpenComponent<AddSubscriptionModalComponent>(16);
        builder.CloseComponent();

        builder.OpenComponent<DetailModalComponent>(18);
        builder.CloseComponent();

        // The widget is left out while the current company is null or the tenant id is null or
        // empty.
        if (State.Value.CurrentCompany != null && !string.IsNullOrEmpty(State.Value.TenantId))
        {
            builder.OpenComponent<ScopeFilterWidgetComponent>(19);
            builder.AddComponentParameter(20, "WidgetView", "home");
            builder.AddComponentParameter(21, "IsVisible", State.Value.PersonalSettingsWidgetIsVisible);
            // Using this as the receiver makes Blazor re-render the layout after the callback
            // runs.
            builder.AddComponentParameter(22, "OnScopeFilterChanged", EventCallback.Factory.Create<ScopeFilterValueDto>(this, OnScopeFilterChanged));
            builder.CloseComponent();
        }

        // The routed page goes last inside main, after the modals and the widget.
        builder.AddContent(23, Body);

        builder.CloseElement();
    }
}
