/*
 * Code-behind for a Blazor component that receives a list of UI elements as a parameter and
 * supplies helpers for showing them: a comma-joined change list, a gray state label with a short
 * date, and opening external links. Opening the detail view dispatches a Fluxor action that
 * carries every element, while the hierarchy modal is tracked locally through the selected element
 * and an open flag.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Shared.Ui;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components.Lists;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Extensions;

namespace Evvitor.App.Navigator.UI.Features.HomeFeature.Components
{
    [Authorize]
    public partial class EvaluationWidgetList
    {
        /// <summary>
        /// Holds the element shown in the hierarchy modal. It is set together with the open flag
        /// and stays set after the modal closes.
        /// </summary>
        private UiElement? HierarchyModalElement { get; set; }
        private bool IsHierarchyModalOpen { get; set; } = false;

        [Parameter]
        public List<UiElement> Elements { get; set; } = [];

        [Inject]
        private IDateService DateService { get; set; } = null!;
        [Inject]
        private INavigationService NavigationService { get; set; } = null!;
        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
        [Inject]
        private IDispatcher Dispatcher { get; set; } = null!;

        private static string GetTypeOfChanges(UiElement element)
        {
            // Joins the change types with a comma and no space, so types A and B give "A,B".
            return string.Join(',', element.TypeOfChange);
        }

        private async Task OnNavigateToUrl(string url)
        {
            // Empty or whitespace-only URLs are ignored, so no navigation happens.
            if (!string.IsNullOrWhiteSpace(url))
            {
                await NavigationService.NavigateToExternal(url, true);
            }
        }

        private void CloseHierarchyModal()
        {
            IsHierarchyModalOpen = false;
        }

        private (string name, string color) GetState(UiElement element)
        {
            // The date service converts the release time, which is then formatted with the
            // culture's short date pattern "d". If the conversion gives null, the label ends in
            // "()".
            string date = DateService.ToStorageTime(element.ReleasedOn)?.ToString("d");
            return ($"{element.StateName} ({date})", "gray");
        }

        private void OpenDetailModal(Guid elementId)
        {
            // Every element is converted to a detail element and sent with the selected id, so the
            // detail modal receives the full list.
            Dispatcher.Dispatch(new OpenDetailModalAction(elementId, [.. Elements.ConvertAll(e => e.ToDetailElement())], null, null));
        }

        private void OpenHierarchyModal(UiElement element)
        {
            HierarchyModalElement = element;
            IsHierarchyModalOpen = true;
        }
    }
} 
