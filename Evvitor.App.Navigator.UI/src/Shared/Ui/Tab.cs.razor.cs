/*
 * Defines one tab that joins the TabSet cascaded to it: it adds itself on initialization, removes
 * itself on disposal and asks the set to activate it when clicked. It reads whether it is active
 * from the set by comparing ids. The cascaded TabStyle decides whether it renders as a button or
 * as an option element.
 */
namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    using Fluxor;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Evvitor.App.Navigator.UI.Resources;
    using Evvitor.App.Navigator.UI.Services;

    [Authorize]
    public sealed class Tab : ComponentBase, IDisposable
    {
        [Parameter]
        public RenderFragment? ChildContent { get; set; }
        [CascadingParameter]
        public TabSet? ContainerTabSet { get; set; }
        /// <summary>
        /// This compares ids rather than references, so two tabs given the same Id would both
        /// report active.
        /// </summary>
        public bool IsActive => this.ContainerTabSet?.ActiveTab?.Id == this.Id;
        [Parameter]
        public bool IsLoading { get; set; }
        [Parameter]
        public string Id { get; set; } = Guid.NewGuid().ToString();
        [CascadingParameter(Name = "TabStyle")]
        public TabStyle TabStyle { get; set; }
        [Parameter]
        public string Title { get; set; }
        /// <summary>
        /// This is null when no TabSet is cascaded, and the concatenation in the button branch then
        /// yields only the disabled-state classes.
        /// </summary>
        private string TitleCssClass => this.ContainerTabSet?.GetButtonClass(this);

        [Inject]
        private IDateService DateService { get; set; } = null!;
        [Inject]
        private INavigationService NavigationService { get; set; } = null!;
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject]
        private IDispatcher Dispatcher { get; set; } = null!;

        public void Dispose()
        {
            this.ContainerTabSet?.RemoveTab(this);
        }

        protected override void OnInitialized()
        {
            // Registering here makes the first tab to initialize the active one, since AddTab
            // activates a tab when none is active.
            this.ContainerTabSet?.AddTab(this);
            base.OnInitialized();
        }

        private void ActivateTab() => this.ContainerTabSet?.SetActiveTab(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Any TabStyle other than Button or Option renders nothing.
            if (TabStyle == TabStyle.Button)
            {
                builder.OpenElement(5, "button");
                // The button is disabled while IsLoading, so the tab cannot be switched to while
                // its spinner shows.
                builder.AddAttribute(6, "disabled", IsLoading);
                builder.AddAttribute(7, "data-id", Id);
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ActivateTab));
                builder.AddAttribute(9, "class", TitleCssClass + " disabled:opacity-50 disabled:cursor-not-allowed disabled:pointer-events-none");
                builder.OpenElement(10, "span");
                builder.AddContent(11, Title);
                builder.CloseElement();
                if (IsLoading)
                {
                    builder.AddMarkupContent(12, "<div class=\"w-7 inline-flex items-center justify-center\"><i class=\"text-trueGray-400 far w-4 h-2 fa-spin fa-spinner-third\"></i></div>");
                }
                builder.CloseElement();
            }
            else if (TabStyle == TabStyle.Option)
            {
                builder.OpenElement(0, "option");
                builder.AddAttribute(1, "disabled", IsLoading);
                builder.AddAttribute(2, "selected", IsActive);
                // The option's value is the tab Id, so a containing select's value identifies the
                // chosen tab by id.
                builder.AddAttribute(3, "value", Id);
                builder.AddContent(4, Title);
                builder.CloseElement();
            }
        }
    }
}
