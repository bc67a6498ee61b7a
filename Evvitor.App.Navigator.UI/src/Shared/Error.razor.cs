/*
 * Shows a localized error message on the error and not-found routes, with or without a company and
 * tenant prefix, inside MainLayout and only for authorized users. Before each render it pushes the
 * route's TenantId into the Fluxor store. It then builds three nested divs by hand, with the error
 * text in the innermost one.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Microsoft.Extensions.Localization;
using Fluxor;

namespace Evvitor.App.Navigator.UI.Shared;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/{Company}/{TenantId}/i/error")]
[Route("/{Company}/{TenantId}/i/notfound")]
[Route("/i/error")]
[Route("/i/notfound")]
[Route("/i/404")]
public class Error : ComponentBase
{
    [Parameter]
    public string Company { get; init; }

    [Parameter]
    public string TenantId { get; init; }

    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    protected override void OnParametersSet()
    {
        // Runs on every parameter update. On the routes without a tenant segment TenantId is null,
        // and null is what gets dispatched.
        Dispatcher.Dispatch(new SetTenantIdAction(TenantId));

        base.OnParametersSet();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container pt-40 pb-24");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "error-outer");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "error");
        // The markup comes from the shared resource key App_PageError through
        // HtmlLocalizationHelper.
        builder.AddContent(6, HtmlLocalizationHelper.Html(Localizer, "App_PageError"));
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    }
}
