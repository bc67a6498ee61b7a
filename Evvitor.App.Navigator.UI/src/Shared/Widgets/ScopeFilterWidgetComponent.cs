/*
 * Wraps the shared scope filter, feeding it the current culture, company and storage id from the
 * global Fluxor state, plus five disable flags read from feature toggles. The toggles are read
 * after the first render and again on every SetCurrentStorageAction, so the set of disabled
 * filters can change when the storage changes. Closing the filter clears the local IsVisible and
 * dispatches the hidden state to the store. Clicking learn more also closes the filter and raises
 * a flag that makes BuildRenderTree add the learn-more modal after the filter.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.Service.Profile.UI.Components;
using System.Globalization;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.Service.Profile.UI.Components.Shared;
using Evvitor.App.Navigator.UI.Features.LearnMoreModalFeature;

namespace Evvitor.App.Navigator.UI.Shared.Widgets
{
    [Authorize]
    public class ScopeFilterWidgetComponent : WidgetComponentBase<PersonalSettingsWidgetConfiguration>
    {
        #region Variables

        /// <summary>
        /// The five Disable flags start false, so every filter is enabled until
        /// ConfigureEnabledScopeFilters runs. They are passed unchanged as parameters of the same
        /// name to ScopeFilterComponent.
        /// </summary>
        public bool DisableLocations { get; set; } = false;
        public bool DisableOrgUnits { get; set; } = false;
        public bool DisableRoles { get; set; } = false;
        public bool DisableTags { get; set; } = false;
        public bool DisableValidStateFilter { get; set; } = false;

        [Inject]
        private IDateService DateService { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        [Inject]
        public IState<GlobalState> State { get; init; }

        [Inject]
        private IActionSubscriber ActionSubscriber { get; init; }

        [Inject]
        private IStateSelection<GlobalState, CultureInfo> CurrentCultureSelection { get; init; }

        [Inject]
        private IFeatureService FeatureService { get; init; }

        /// <summary>
        /// Set by OnLearnMoreClick and cleared by CloseLearnMoreModal. While it is true,
        /// BuildRenderTree renders the modal after the filter.
        /// </summary>
        private bool ShowLearnMoreModal { get; set; } = false;

        [Parameter] public bool IsVisible { get; set; }
        [Parameter] public EventCallback<ScopeFilterValueDto> OnScopeFilterChanged { get; set; }

        #endregion Variables

        protected override void OnAfterRender(bool firstRender)
        {
            // Render enabled scope filters after page has been rendered to
            // ensure the correct storage id is there and a request is being made with the storage id.
            if (firstRender)
            {
                // Assigning the flags does not render by itself; the new values reach the child on
                // the next render of this component.
                ConfigureEnabledScopeFilters();
            }

            base.OnAfterRender(firstRender);
        }

        protected override void OnInitialized()
        {
            // On each SetCurrentStorageAction the toggles are read again, because a different
            // storage can activate different disable toggles.
            this.ActionSubscriber.SubscribeToAction<SetCurrentStorageAction>(this,
                 (x) => ConfigureEnabledScopeFilters());

            base.OnInitialized();
        }

        protected override Task OnInitializedAsync()
        {
            // Narrows the subscription to CurrentCulture, so CurrentCultureSelection.Value is the
            // culture that BuildRenderTree reads.
            this.CurrentCultureSelection.Select(x => x.CurrentCulture!);

            return base.OnInitializedAsync();
        }

        private void CloseLearnMoreModal()
        {
            ShowLearnMoreModal = false;
        }

        /// <summary>
        /// Each flag becomes true when its matching feature key is activated, and the keys map
        /// one-to-one onto the parameters passed in BuildRenderTree.
        /// </summary>
        private void ConfigureEnabledScopeFilters()
        {
            DisableLocations = FeatureService.IsActivated("navigator-disablelocations");
            DisableOrgUnits = FeatureService.IsActivated("navigator-disableorgunits");
            DisableRoles = FeatureService.IsActivated("navigator-disableroles");
            DisableTags = FeatureService.IsActivated("navigator-disabletags");
            DisableValidStateFilter = FeatureService.IsActivated("navigator-disablevalidstatefilter");
        }

        private void OnClosed()
        {
            // The local flag hides the filter on this component's next render, and the dispatched
            // action records the hidden state in the store for other subscribers.
            this.IsVisible = false;
            this.Dispatcher.Dispatch(new SetScopeFilterVisibilityAction(false));
        }

        private void OnLearnMoreClick()
        {
            // The modal flag is set before closing, so the same render hides the filter and shows
            // the modal.
            ShowLearnMoreModal = true;
            OnClosed();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no selected culture, the LCID of the invariant culture (127) is sent.
            var lcid = this.CurrentCultureSelection.Value?.LCID ?? CultureInfo.InvariantCulture.LCID;
            // A TenantId that is null or not a GUID, for example "abc", falls back to Guid.Empty
            // as the StorageId.
            var storageId = Guid.TryParse(this.State.Value.TenantId, out var parsedStorageId) ? parsedStorageId : Guid.Empty;

            builder.OpenComponent<ScopeFilterComponent>(0);
            builder.AddComponentParameter(1, "IsVisible", this.IsVisible);
            builder.AddComponentParameter(2, "Lcid", lcid);
            builder.AddComponentParameter(3, "CompanyId", this.State.Value.CurrentCompany.Id);
            builder.AddComponentParameter(4, "StorageId", storageId);
            builder.AddComponentParameter(5, "OnScopeFilterChanged", EventCallback.Factory.Create<ScopeFilterValueDto>(this, this.OnScopeFilterChanged));
            builder.AddComponentParameter(6, "DisableLocations", DisableLocations);
            builder.AddComponentParameter(7, "DisableOrgUnits", DisableOrgUnits);
            builder.AddComponentParameter(8, "DisableRoles", DisableRoles);
            builder.AddComponentParameter(9, "DisableTags", DisableTags);
            builder.AddComponentParameter(10, "DisableValidStateFilter", DisableValidStateFilter);
            builder.AddComponentParameter(11, "OnClosed", EventCallback.Factory.Create(this, OnClosed));
            builder.AddComponentParameter(12, "OnLearnMoreClick", EventCallback.Factory.Create(this, OnLearnMoreClick));
            builder.CloseComponent();

            if (ShowLearnMoreModal)
            {
                // Sequence numbers 13–16 continue after the filter's 0–12, so the conditional
                // modal never shares a sequence number with the filter. The link target and
                // embedded URL come from localized resources and can differ by culture.
                builder.OpenComponent<LearnMoreModalComponent>(13);
                builder.AddComponentParameter(14, "OnClose", EventCallback.Factory.Create(this, CloseLearnMoreModal));
                builder.AddComponentParameter(15, "LinkTarget", Localizer["LearnMore_GetStarted_LinkTarget"].Value);
                builder.AddComponentParameter(16, "EmbeddedUrl", Localizer["LearnMore_GetStarted_EmbeddedUrl"].Value);
                builder.CloseComponent();
            }
        }
    }
}
