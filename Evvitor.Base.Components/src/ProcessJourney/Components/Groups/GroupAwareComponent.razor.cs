/*
 * Renders one view grouping, handing role and task groupings to their own components. Any other
 * grouping is listed property by property, capped at five data items, with a show more/less
 * toggle. OnParametersSet snapshots the grouping into Properties, which GetAllowedProperties and
 * the count properties read on every render. When collapsed, GetAllowedProperties reconfigures the
 * data provider that reaches the cap so the list stops at five. When expanded, it resets each
 * yielded provider to the default configuration. ToggleExpandElements flips the flag, and the
 * re-render that follows runs the selection again.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.Base.Components.ProcessJourney.Models.DataGroups;
using Evvitor.Base.Components.ProcessJourney.Resources;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Base.Components.ViewConfiguration.Models.ViewGrouping;
using Evvitor.Base.Components.ProcessJourney.Components.Data;
namespace Evvitor.Base.Components.ProcessJourney.Components.Groups;

public class GroupAwareComponent : ComponentBase
{
    /// <summary>
    /// Cap on data items shown while collapsed, summed across all properties rather than counted
    /// per property.
    /// </summary>
    private const int MAX_GROUPDATA_TO_DISPLAY = 5;

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;

    private bool ElementsExpanded { get; set; }

    /// <summary>
    /// Number of hidden items shown in the button label; e.g. counts 3 and 5 give FilterCount 8, so
    /// the label reads (+3). It is zero or negative whenever ShowExpandButton is false.
    /// </summary>
    private int ElementsToLoad => FilterCount - MAX_GROUPDATA_TO_DISPLAY;

    /// <summary>
    /// Recomputed on every read by asking each provider for its count, including properties whose
    /// count is zero.
    /// </summary>
    private int FilterCount => Properties.Sum(x => x.DataProvider.GetCount());

    /// <summary>
    /// Null until OnParametersSet fills it, which the framework runs before the first render.
    /// </summary>
    private ImmutableList<IViewRenderInformation> Properties { get; set; } = null!;

    private bool ShowExpandButton => FilterCount > MAX_GROUPDATA_TO_DISPLAY;

    [Parameter] [EditorRequired] public IViewGrouping Group { get; init; } = default!;

    [Parameter] public EventCallback<Guid> OnRelationClicked { get; init; } = EventCallback<Guid>.Empty;

    protected override void OnParametersSet()
    {
        // Taken again on every parameter set so the list follows a new or changed Group.
        Properties = Group.ToImmutableList();
        base.OnParametersSet();
    }

    /// <summary>
    /// Lazily picks the properties to render. Example, collapsed with counts 2, 0, 4: the first is
    /// yielded with a running total of 2 and the second is skipped. The third reaches 2 + 4 &gt;=
    /// 5, so its provider is configured with 3 and iteration stops, giving five items. Properties
    /// yielded before the cap keep whatever configuration their provider already had.
    /// </summary>
    private IEnumerable<IViewRenderInformation> GetAllowedProperties()
    {
        var currentCount = 0;
        foreach (var property in Properties)
        {
            var count = property.DataProvider.GetCount();

            // Skip if there is no data to show
            if (count == default)
            {
                continue;
            }

            // Resetting to the default undoes any cap set on a provider while the list was
            // collapsed.
            if (ElementsExpanded)
            {
                // Sincronize Data Provider
                property.DataProvider.Configure(DataProviderConfiguration.Default);
                yield return property;
            }
            else
            {
                // Because the test is >=, a property that lands exactly on five is also configured
                // and ends the list, so no later property is yielded.
                if (currentCount + count >= MAX_GROUPDATA_TO_DISPLAY)
                {
                    var dataProviderConfiguration = new DataProviderConfiguration
                        ((MAX_GROUPDATA_TO_DISPLAY - currentCount));
                    property.DataProvider.Configure(dataProviderConfiguration);
                    yield return property;
                    break;
                }

                currentCount += count;
                yield return property;
            }
        }
    }

    private void ToggleExpandElements()
    {
        ElementsExpanded = !ElementsExpanded;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no Group nothing at all is rendered.
        if (Group == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        // The div is closed at once, so it is an empty marker carrying only the data-id and sits
        // before the group's content, not around it.
        builder.AddAttribute(1, "data-id", "divGroup-" + Group.Group.Name);
        builder.CloseElement();

        switch (Group)
        {
            case RoleGrouping roleGrouping:
                builder.OpenComponent<RoleGroupComponent>(2);
                builder.AddComponentParameter(3, "Group", roleGrouping);
                // Role clicks from the child are forwarded to this component's OnRelationClicked.
                builder.AddComponentParameter(4, "OnRoleClicked", EventCallback.Factory.Create<Guid>(this, OnRelationClicked));
                builder.CloseComponent();
                break;
            case TaskGrouping taskGrouping:
                builder.OpenComponent<TaskGroupComponent>(5);
                builder.AddComponentParameter(6, "Group", taskGrouping);
                builder.CloseComponent();
                break;
            default:
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "space-y-2");
                // Only properties backed by a RelatedDataProvider produce output. Others chosen by
                // GetAllowedProperties still count toward the cap but render nothing.
                foreach (var property in GetAllowedProperties())
                {
                    if (property.DataProvider is RelatedDataProvider relatedDataProvider)
                    {
                        builder.OpenComponent<RelatedDataComponent>(9);
                        builder.AddComponentParameter(10, "DataProvider", relatedDataProvider);
                        builder.AddComponentParameter(11, "ViewRenderInformation", property);
                        builder.AddComponentParameter(12, "ViewGrouping", Group);
                        builder.AddComponentParameter(13, "OnRelationClicked", EventCallback.Factory.Create<Guid>(this, OnRelationClicked));
                        builder.CloseComponent();
                    }
                }
                builder.CloseElement();

                // The button depends on the total count, so it stays visible in both states
                // whenever more than five items exist.
                if (ShowExpandButton)
                {
                    builder.OpenElement(14, "button");
                    builder.AddAttribute(15, "data-id", "btnShowMoreLess");
                    builder.AddAttribute(16, "type", "button");
                    // Created with this as receiver, so the component re-renders after the flag
                    // flips and the list is selected again.
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleExpandElements));
                    builder.AddAttribute(18, "class", "mt-4 text-trueGray-500 text-xs font-medium hover:underline");
                    builder.AddContent(19, ElementsExpanded
                        ? Localizer["GroupAware_ShowLess"].Value
                        : $"{Localizer["GroupAware_ShowMore"]} (+{ElementsToLoad})");
                    builder.CloseElement();
                }
                break;
        }
    }
}
