/*
 * Renders the header brand link, which goes home when clicked and shows the current storage's
 * logo, or a spinner while that logo is looked up. The logo address comes from the profile
 * service's company logo. When the service gives none, or an image fails to load, SetLogoUrl steps
 * through server and built-in defaults, driven by two fallback flags. OnParametersSetAsync starts
 * a lookup only when the storage id changes. Dispose drops any Fluxor action subscriptions held
 * for this instance.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Service.Profile.Client.ProfileClient;
using ErrorEventArgs = Microsoft.AspNetCore.Components.Web.ErrorEventArgs;

namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    [Authorize]
    public class StorageLogo : ComponentBase, IDisposable
    {
        [Parameter]
        public string CompanyId { get; init; } = string.Empty;

        [Parameter]
        public bool DisplayStorageName { get; init; }

        [Parameter]
        [EditorRequired]
        public string StorageId { get; init; }

        [Parameter]
        public string StorageName { get; init; }

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IProfileClient ProfileClient { get; init; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IActionSubscriber ActionSubscriber { get; init; }

        /// <summary>
        /// Name of the server-side default logo, requested as /api/logo/evvitor-logo.svg.
        /// </summary>
        private const string DefaultLogoName = "evvitor-logo";

        private bool _isDisposed;
        /// <summary>
        /// Storage id that was last loaded; comparing against it stops a parent re-render with the
        /// same id from repeating the service call.
        /// </summary>
        private string _logoStorageId;
        private bool _isLoading;

        /// <summary>
        /// Set after the server default has been tried, so the next failure uses the built-in asset
        /// file.
        /// </summary>
        private bool LoadLogoFromAssetsFolder { get; set; }
        private string LogoUrl { get; set; }

        /// <summary>
        /// Set by a load error to skip the service call and move to the next fallback; it is
        /// cleared again after each SetLogoUrl pass.
        /// </summary>
        private bool UseDefaultStorageLogo { get; set; }

        public void Dispose()
        {
            // The flag makes a second Dispose call do nothing.
            if (!_isDisposed)
            {
                ActionSubscriber.UnsubscribeFromAllActions(this);
                _isDisposed = true;
            }
            GC.SuppressFinalize(this);
        }

        public async Task SetLogoUrl()
        {
            // Before the storage is known there is no logo to ask for; OnParametersSetAsync loads
            // it once the storage id arrives.
            if (StorageId == null)
            {
                return;
            }

            try
            {
                _isLoading = true;
                // An id that isn't a GUID is sent as Guid.Empty instead of failing.
                var storageId = Guid.TryParse(StorageId, out Guid test) ? test : Guid.Empty;

                // While stepping through fallbacks, result stays default; the order of the &&
                // checks below means it is never read in that case.
                var result = UseDefaultStorageLogo ? default : await ProfileClient.GetCompanyLogoAsync(storageId, CompanyId);

                if (!UseDefaultStorageLogo && result.Success && result.Content?.LogoUrl != null)
                {
                    // The ticks value makes each loaded address distinct, so the browser fetches
                    // the image again instead of reusing a cached copy.
                    LogoUrl = $"{result.Content.LogoUrl}?DummyTicks={DateTime.Now.Ticks}";
                }
                else
                {
                    // Trace: a service reply without a logo gives /api/logo/{StorageId}.svg. The
                    // first image error gives /api/logo/evvitor-logo.svg and sets
                    // LoadLogoFromAssetsFolder. The next error gives
                    // /assets/images/evvitor-logo.svg, which further errors keep. A failed company
                    // logo goes straight to the server default.
                    var logoId = !UseDefaultStorageLogo && !LoadLogoFromAssetsFolder && StorageId != null ? StorageId : DefaultLogoName;
                    var logoUrl = LoadLogoFromAssetsFolder ? "/assets/images/evvitor-logo.svg" : $"/api/logo/{logoId}.svg";

                    LoadLogoFromAssetsFolder = UseDefaultStorageLogo;
                    LogoUrl = logoUrl;
                }

                UseDefaultStorageLogo = false;
            }
            finally
            {
                _isLoading = false;
            }
            await InvokeAsync(StateHasChanged);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationService.NavigateToHome()));
            builder.AddAttribute(2, "class", "header-brand flex-shrink-0 pl-4 cursor-pointer");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "flex items-center space-x-4 flex-shrink-0");

            // ComponentBase renders once OnParametersSetAsync first awaits, so the spinner shows
            // while the service call is pending.
            if (_isLoading)
            {
                builder.AddMarkupContent(5, "<i class=\"text-trueGray-400 far px-2 py-1 fa-spin fa-spinner-third\"></i>");
            }
            else if (LogoUrl == null)
            {
                // With no address yet, for instance while StorageId is null, a font glyph stands
                // in for the image.
                builder.AddMarkupContent(6, "<i class=\"fa-kit fa-evvitor-melnonix text-4xl\"></i>");
            }
            else
            {
                builder.OpenElement(7, "img");
                // Each error triggers another SetLogoUrl call, which steps to the next fallback
                // without asking the service again.
                builder.AddAttribute(8, "onerror", EventCallback.Factory.Create<ErrorEventArgs>(this, RetryLoadLogo));
                builder.AddAttribute(9, "src", LogoUrl);
                builder.AddAttribute(10, "class", "header-brand-logo");
                builder.CloseElement();
            }

            if (DisplayStorageName)
            {
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", "text-trueGray-800 font-bold hidden sm:block");
                builder.AddContent(13, StorageName);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// New parameters reset the fallback chain, so a different storage starts again with its
        /// own logo, which is loaded whenever the storage id arrives or changes.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Both flags reset on every parameter set, even when the storage id is unchanged and
            // no lookup follows.
            UseDefaultStorageLogo = false;
            LoadLogoFromAssetsFolder = false;

            if (StorageId != _logoStorageId)
            {
                _logoStorageId = StorageId;
                await SetLogoUrl();
            }

            await base.OnParametersSetAsync();
        }

        private async Task RetryLoadLogo()
        {
            UseDefaultStorageLogo = true;
            await SetLogoUrl();
        }
    }
}
