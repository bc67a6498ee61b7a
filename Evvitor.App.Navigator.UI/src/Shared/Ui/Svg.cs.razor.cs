/*
 * Renders SVG markup as raw HTML inside a div with its own id, and forwards clicks inside it to
 * the OnClick callback through JavaScript interop. After a render whose markup differs from the
 * last markup handled, it drops any earlier click registration and script module. It then imports
 * the script module again and registers handlers for the div's id, passing a .NET reference to
 * this component. Disposal runs the same teardown, so rendering and disposal share the
 * registration state held in _module, _dotNetHelper and _eventHandlersRegistered.
 */
namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    using Fluxor;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Evvitor.App.Navigator.UI.Resources;
    using Evvitor.App.Navigator.UI.Services;
    using Evvitor.App.Navigator.UI.Utils;

    [Authorize]
    public class Svg : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// The Guid "N" format gives 32 hex digits without hyphens, so the id is "svg_" followed by
        /// 32 characters; registration and unregistration are both keyed by it.
        /// </summary>
        private string Id { get; } = $"svg_{Guid.NewGuid():N}";

        [Parameter]
        public EventCallback<string> OnClick { get; set; }

        [Inject]
        private IDateService DateService { get; set; } = null!;
        [Inject]
        private INavigationService NavigationService { get; set; } = null!;
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject]
        private IDispatcher Dispatcher { get; set; } = null!;
        [Inject]
        private IJSRuntime JSRuntime { get; init; } = null!;
        private DotNetObjectReference<Svg>? _dotNetHelper;
        private bool _eventHandlersRegistered;
        [Parameter]
        public string SvgMarkup { get; set; }
        private IJSObjectReference _module;
        private string _previousSvgMarkup;

        public async ValueTask DisposeAsync()
        {
            await DisposeSvgClickHandlersAndModule();
        }

        [JSInvokable]
        public async Task OnClientClickAsync(string value) => await OnClick.InvokeAsync(value);

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Registration runs after render because the div must exist in the DOM first;
            // comparing against the last handled markup skips re-registering when only other state
            // changed.
            if (SvgMarkup != _previousSvgMarkup)
            {
                await DisposeSvgClickHandlersAndModule();

                if (SvgMarkup is not null)
                {
                    var dotNetHelper = await this.JSRuntime.InvokeAsync<IJSObjectReference>("import", "./scripts/svg.js");
                    _module = dotNetHelper;
                    _dotNetHelper = DotNetObjectReference.Create(this);
                    // The returned flag tells teardown whether there is anything to unregister.
                    _eventHandlersRegistered = await JSRuntime.InvokeAsync<bool>("SvgClickManager.registerClickHandlers",
                       Id, _dotNetHelper, "a[data-pz-link-id]", "data-pz-link-id", "click", nameof(OnClientClickAsync));

                    // This is set only when markup is non-null, so after markup becomes null the
                    // comparison keeps differing and teardown reruns, which changes nothing once
                    // the state is cleared.
                    _previousSvgMarkup = SvgMarkup;
                }
            }


            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task DisposeSvgClickHandlersAndModule()
        {
            // Dispose event handler
            if (_eventHandlersRegistered)
            {
                // Unregistering before disposing the reference tells the script to stop using it
                // before it becomes invalid.
                await JSRuntime.InvokeVoidAsync("SvgClickManager.unregisterClickHandlers", Id);
                _dotNetHelper?.Dispose();
                _dotNetHelper = null;
            }
            _eventHandlersRegistered = false;

            // Dispose module
            if (_module is not null)
            {
                await _module.DisposeAsync();
                _module = null;
            }
        }

        private string GetSvgMarkup() => ElementUtils.ReplaceImageCacheUrls(SvgMarkup, NavigationService.BaseUri, NavigationService.GetCompanyShortName(), NavigationService.GetTenantId(false));

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", Id);
            builder.AddAttribute(2, "class", "mx-auto");
            builder.AddAttribute(3, "type", "image/svg+xml");
            // MarkupString inserts the string as HTML without encoding, after GetSvgMarkup has
            // rewritten image cache URLs.
            builder.AddContent(4, (MarkupString)GetSvgMarkup());
            builder.CloseElement();
        }
    }
}
