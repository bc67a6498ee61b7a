/*
 * Draws a titled card of horizontal bars, one per key of RelativeCountPerValue, and lets the user
 * pick which keys count as selected. The parent supplies the relative counts, optional totals and
 * the selected values. The component keeps its own set of selected keys, which click handling and
 * bar styling read. Each click updates that set and reports it through OnValueSelected. An empty
 * set means every bar is drawn as selected. Bar widths are each relative count divided by a
 * maximum that comes from the totals when any are given.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.Base.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

[Authorize]
public class HorizontalBarChartFilter : ComponentBase
{
    [Inject]
    private IDateService DateService { get; set; }

    [Inject]
    private INavigationService NavigationService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    /// <summary>
    /// Holds the last list the parent passed in, so the setter can tell a new selection from a
    /// re-render that sends the same list again.
    /// </summary>
    private ImmutableList<string> _initialSelectedValues = ImmutableList.Create<string>();

    [Parameter]
    public Dictionary<string, int> RelativeCountPerValue { get; init; } = new Dictionary<string, int>();

    [Parameter]
    public Dictionary<string, int> TotalCountPerValue { get; init; } = new Dictionary<string, int>();

    [Parameter]
    public ImmutableList<string> CurrentlySelectedValues
    {
        get => _initialSelectedValues;
        set
        {
            // A null value from the parent is ignored, and the previous selection stays in effect.
            if (value is null)
            {
                return;
            }

            // The compare depends on order, so ["A","B"] after ["B","A"] counts as a change and
            // rebuilds the set. When the same list arrives again, the internal set is left alone,
            // and bars clicked since the last change keep their state.
            if (!_initialSelectedValues.SequenceEqual(value))
            {
                CurrentlySelectedValuesIntern = new HashSet<string>(value);
            }

            _initialSelectedValues = value;
        }
    }

    [Parameter] public EventCallback<IEnumerable<string>> OnValueSelected { get; init; }


    [Parameter] public string Title { get; init; }
    /// <summary>
    /// Sums the relative counts of the parent-supplied selection, with unknown keys counting as 0.
    /// With nothing selected it sums all relative counts. For example, {A:3, B:5, C:2} with
    /// selection [A, X] gives 3. This reads the parameter, not the internal set, so the header
    /// changes only after the parent passes a new selection back.
    /// </summary>
    private int FilteredCount =>
        CurrentlySelectedValues.Count > 0
            ? CurrentlySelectedValues.Select(x => RelativeCountPerValue.TryGetValue(x, out var c) ? c : 0).Sum()
            : RelativeCountPerValue.Values.Sum();

    /// <summary>
    /// The selection that drives styling and clicks. It is rebuilt from the parameter only when the
    /// parameter changes, and SelectBar changes it in place.
    /// </summary>
    private HashSet<string> CurrentlySelectedValuesIntern { get; set; } = new();

    /// <summary>
    /// The "0%" format multiplies by 100 and rounds. A value of 30 against a maximum of 120 gives
    /// 0.25, which renders as "25%". Zero or negative values skip the division and give "0%".
    /// </summary>
    private string GetBarCssWidth(KeyValuePair<string, int> barEntry)
    {
        int barValue = barEntry.Value;

        if (barValue <= 0)
        {
            return "0%";
        }

        return ((double)barValue / GetRelativeMaxValue(barEntry)).ToString("0%");
    }

    private string GetBarInnerDivCss(string key)
    {
        return IsSelected(key) ? "bg-blue-600 relative" : "bg-trueGray-400";
    }

    private string GetBarLabelCss(string key)
    {
        return IsSelected(key) ? "text-trueGray-800 font-semibold" : "text-trueGray-500";
    }

    private string GetBarOuterDivCss(string key)
    {
        return IsSelected(key) ? "opacity-100" : "opacity-50 hover:opacity-100";
    }

    /// <summary>
    /// The number at the end of the row is the total for the key when one exists. Otherwise it is
    /// the relative value, so {A:4} with no total for A shows 4.
    /// </summary>
    private int GetCountByBar(KeyValuePair<string, int> barEntry)
    {
        if (!TotalCountPerValue.TryGetValue(barEntry.Key, out int totalValue))
        {
            return barEntry.Value;
        }

        return totalValue;
    }

    /// <summary>
    /// Without totals, every bar is scaled against the largest relative count. Bars are built only
    /// from RelativeCountPerValue keys, so that dictionary is never empty here. With totals present,
    /// a key absent from the totals is scaled against the largest total
    /// instead. The result is clamped to at least 1 so the division in GetBarCssWidth never divides
    /// by zero.
    /// </summary>
    private int GetRelativeMaxValue(KeyValuePair<string, int> barEntry)
    {
        int valueToUse;

        if (TotalCountPerValue.Count > 0)
        {
            valueToUse = TotalCountPerValue.TryGetValue(barEntry.Key, out var value)
                ? value
                : TotalCountPerValue.Values.Max();
        }
        else
        {
            valueToUse = RelativeCountPerValue.Values.Max();
        }

        return valueToUse > 0 ? valueToUse : 1;
    }

    /// <summary>
    /// An empty set counts as "all selected", so before any choice every bar is drawn highlighted
    /// and at full opacity.
    /// </summary>
    private bool IsSelected(string key)
    {
        return CurrentlySelectedValuesIntern.Count == 0 || CurrentlySelectedValuesIntern.Contains(key);
    }

    /// <summary>
    /// Clicking a key that is not yet selected adds it, so {A} then B gives {A, B}. Clicking a key
    /// that is already selected among others narrows the selection to just that key, so {A, B} then
    /// A gives {A}. Clicking the only selected key does nothing.
    /// </summary>
    private async Task SelectBar(string state)
    {
        if (CurrentlySelectedValuesIntern.Count == 1 &&
            CurrentlySelectedValuesIntern.Contains(state))
        {
            // Revert mechanism to deselect is not included on purpose
            return;
        }

        if (CurrentlySelectedValuesIntern.Contains(state))
        {
            CurrentlySelectedValuesIntern.Clear();
        }

        CurrentlySelectedValuesIntern.Add(state);

        // The callback receives the internal set object itself, not a copy.
        await OnValueSelected.InvokeAsync(CurrentlySelectedValuesIntern);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "truncate p-4 bg-white rounded-lg flex flex-col");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex justify-between items-center mb-6");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "w-3/4");
        builder.OpenElement(6, "p");
        builder.AddAttribute(7, "class", "font-bold");
        builder.AddContent(8, Title);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "class", "text-sm");
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "text-trueGray-500");
        // The header shows the localized label, a colon and FilteredCount.
        builder.AddContent(13, Localizer["VerticalBarCharFilter_SelectedCount"].Value);
        builder.AddContent(14, ":");
        builder.CloseElement();
        builder.AddContent(15, " ");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "font-bold");
        builder.AddContent(18, FilteredCount);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "space-y-6 mt-auto");

        var barNumber = 0;
        // Bars follow the enumeration order of RelativeCountPerValue. Keys that appear only in
        // TotalCountPerValue get no bar.
        foreach (var barEntry in RelativeCountPerValue)
        {
            barNumber++;
            var label = Localizer[barEntry.Key].Value;

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "data-id", $"BarEntry-{barNumber}");
            builder.AddAttribute(23, "id", "parent-labelidbar-" + barEntry.Key.ToLower());
            // Each foreach iteration has its own barEntry, so each row's handler selects its own
            // key.
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectBar(barEntry.Key)));
            builder.AddAttribute(25, "class", "grid grid-cols-12 gap-4 items-center cursor-pointer transition-all " + GetBarOuterDivCss(barEntry.Key));

            builder.OpenComponent<PopperTooltip>(26);
            builder.AddComponentParameter(27, "ReferenceClasses", "col-span-2 truncate text-xs");
            builder.AddComponentParameter(28, "Reference", (RenderFragment)(referenceBuilder =>
            {
                referenceBuilder.OpenElement(0, "label");
                referenceBuilder.AddAttribute(1, "id", "labelidbar-" + barEntry.Key.ToLower());
                referenceBuilder.AddAttribute(2, "class", "truncate " + GetBarLabelCss(barEntry.Key));
                referenceBuilder.AddContent(3, label);
                referenceBuilder.CloseElement();
            }));
            builder.AddComponentParameter(29, "ToolTip", (RenderFragment)(toolTipBuilder =>
            {
                toolTipBuilder.AddContent(0, label);
            }));
            builder.CloseComponent();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "col-span-9 w-full bg-trueGray-200 rounded-full h-1.5");
            // Selected bars get the highlighted inner bar with a small tooltip showing the
            // relative value. Unselected bars get a plain grey bar of the same width.
            if (IsSelected(barEntry.Key))
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "h-1.5 rounded-full " + GetBarInnerDivCss(barEntry.Key));
                builder.AddAttribute(34, "style", "width: " + GetBarCssWidth(barEntry));
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "role", "tooltip");
                builder.AddAttribute(37, "data-id", "parentbar");
                builder.AddAttribute(38, "class", "inline-block absolute bottom-full right-0 -translate-y-2 translate-x-1/2 z-10 py-0.5 px-2 text-xxs font-medium text-white bg-blue-600 rounded-sm shadow-sm");
                builder.OpenElement(39, "span");
                builder.AddAttribute(40, "class", "whitespace-nowrap relative z-10");
                builder.AddContent(41, barEntry.Value);
                builder.CloseElement();
                builder.AddMarkupContent(42, "<div data-id=\"bar\" class=\"absolute left-1/2 -translate-x-1/2 rotate-45 -bottom-0.5 w-2 h-2 bg-blue-600 z-0\"></div>");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "bg-trueGray-400 h-1.5 rounded-full");
                builder.AddAttribute(45, "style", "width: " + GetBarCssWidth(barEntry));
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(46, "label");
            builder.AddAttribute(47, "class", "col-span-1 text-xs text-right font-semibold text-trueGray-800");
            // Shows the total count when available, while the bar width and tooltip use the
            // relative count.
            builder.AddContent(48, GetCountByBar(barEntry));
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
