/*
 * Keeps the list of registered tabs and which one is active, cascades itself to the tabs rendered
 * in TabContent, and renders the active tab's ChildContent after them. Tabs call AddTab and
 * RemoveTab as they start and stop. Every change of the active tab goes through SetActiveTab,
 * which raises OnActiveTabChanged and re-renders.
 */
namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    using Fluxor;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using Evvitor.App.Navigator.UI.Resources;
    using Evvitor.App.Navigator.UI.Services;

    [Authorize]
    public class TabSet : ComponentBase
    {
        internal List<Tab> Tabs = new List<Tab>();
        [Parameter]
        public string ActiveCssClass { get; set; }
        [Parameter]
        public RenderFragment<RenderFragment> HeaderTemplate { get; set; }
        [Parameter]
        public string InactiveCssClass { get; set; }
        [Parameter]
        public EventCallback<string> OnActiveTabChanged { get; set; }
        internal Tab ActiveTab { get; set; }
        [Parameter]
        public RenderFragment TabContent { get; set; }

        [Inject]
        private IDateService DateService { get; set; } = null!;
        [Inject]
        private INavigationService NavigationService { get; set; } = null!;
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject]
        private IDispatcher Dispatcher { get; set; } = null!;

        internal void AddTab(Tab tab)
        {
            Tabs.Add(tab);
            // The first tab added becomes active; later tabs only join the list.
            if (ActiveTab is null)
            {
                SetActiveTab(tab);
            }
        }

        internal string GetButtonClass(Tab tab) => ActiveTab == tab ? ActiveCssClass : InactiveCssClass;

        internal void RemoveTab(Tab tab)
        {
            Tabs.Remove(tab);
            // Example: with tabs A and B where A is active, removing A makes B active and raises
            // OnActiveTabChanged with B's id; removing the last tab sets the active tab to null.
            if (tab == ActiveTab)
            {
                SetActiveTab(Tabs.Count > 0 ? Tabs[0] : null);
            }
        }

        internal void SetActiveTab(Tab tab)
        {
            // Setting the same tab again does nothing, so it produces no duplicate change event or
            // render.
            if (ActiveTab != tab)
            {
                ActiveTab = tab;
                // The returned task is not awaited, so this method returns before any async
                // handler completes; a null tab passes a null id.
                OnActiveTabChanged.InvokeAsync(tab?.Id);
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (HeaderTemplate == null)
            {
                builder.OpenComponent<CascadingValue<TabSet>>(0);
                builder.AddComponentParameter(1, "Value", this);
                // With IsFixed, tabs are not re-rendered when the cascade changes; they reach
                // current state through this same instance.
                builder.AddComponentParameter(2, "IsFixed", true);
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(4, TabContent)));
                builder.CloseComponent();
            }
            else
            {
                // The header template receives the cascading block as its content, so the tab
                // buttons appear wherever the template places that content.
                builder.AddContent(5, HeaderTemplate(headerBuilder =>
                {
                    headerBuilder.OpenComponent<CascadingValue<TabSet>>(6);
                    headerBuilder.AddComponentParameter(7, "Value", this);
                    headerBuilder.AddComponentParameter(8, "IsFixed", true);
                    headerBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(10, TabContent)));
                    headerBuilder.CloseComponent();
                }));
            }

            // This is null when no tab is active, which renders nothing.
            builder.AddContent(11, ActiveTab?.ChildContent);
        }
    }
}
