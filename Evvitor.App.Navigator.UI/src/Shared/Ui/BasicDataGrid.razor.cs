/*
 * Renders a Blazor grid whose columns are declared as child components. The grid cascades itself
 * to its ChildContent, and each BasicDataGridColumn adds itself to the grid's Columns list when it
 * initializes. The grid then draws a header row and one row per record. The first column gets a
 * share of a CSS grid derived from FirstColumnWidthRatio, and the other columns split a nested
 * grid spanning the rest. Clicking a row sends its record to OnSelectionChanged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using System.Linq.Expressions;

namespace Evvitor.App.Navigator.UI.Shared.Ui
{
    [Authorize]
    [CascadingTypeParameter(nameof(TRecord))]
    public class BasicDataGrid<TRecord> : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; init; }
        /// <summary>
        /// Not a parameter: it is filled only by BasicDataGridColumn.OnInitialized, in the order
        /// the columns initialize, and Columns[0] is treated as the first column.
        /// </summary>
        public List<BasicDataGridColumn<TRecord>> Columns { get; init; } = new();
        /// <summary>
        /// Fraction of the row given to the first column, turned into a grid column count in
        /// BuildRenderTree.
        /// </summary>
        [Parameter] public double FirstColumnWidthRatio { get; init; } = 0.33;
        [Parameter] public IEnumerable<TRecord> Records { get; init; } = Enumerable.Empty<TRecord>();
        [Parameter] public EventCallback<TRecord> OnSelectionChanged { get; init; }
        [Inject] private IDateService DateService { get; set; }
        [Inject] private INavigationService NavigationService { get; set; }
        [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
        [Inject] private Fluxor.IDispatcher Dispatcher { get; set; }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            // On the first render Columns is still empty, because the columns register while the
            // child content renders. This extra render lets the header and rows appear.
            if (firstRender)
            {
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<BasicDataGrid<TRecord>>>(0);
            // The grid passes itself as a fixed value, so each column receives the same grid
            // reference once and no change tracking is set up.
            builder.AddAttribute(1, "IsFixed", true);
            builder.AddAttribute(2, "Value", this);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();

            // For example, 0.33 gives Floor(3.03) = 3 grid columns and 0.25 gives 4; the first
            // column takes one of them.
            var gridColumns = Math.Floor(1d / FirstColumnWidthRatio);

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "mb-8 overflow-x-auto pb-3 scrollbar scrollbar-thumb-trueGray-300 scrollbar-track-white scrollbar-thumb-rounded-full scrollbar-track-rounded-full");

            // With no registered columns, only the empty scroll wrapper is emitted.
            if (Columns.Any())
            {
                var firstColumn = Columns[0];
                // With 3 grid columns and 4 registered columns this gives "col-span-2
                // grid-cols-3": the nested grid spans the remaining two slots and splits them
                // among the other three columns.
                var otherColumns = $"col-span-{gridColumns - 1d} grid-cols-{Columns.Count - 1}";

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "inline-block w-full min-w-[1250px]");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "overflow-hidden");

                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "bg-trueGray-100 py-2.5 px-1 mb-1 grid gap-8 xl:gap-16 items-center " + $"grid-cols-{gridColumns}");
                // A HeaderTemplate takes precedence over the plain Header text.
                if (firstColumn.HeaderTemplate != null)
                {
                    builder.AddContent(13, firstColumn.HeaderTemplate);
                }
                else
                {
                    builder.OpenElement(14, "label");
                    builder.AddAttribute(15, "class", "text-left text-sm font-semibold pl-12");
                    builder.AddContent(16, firstColumn.Header);
                    builder.CloseElement();
                }

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "grid gap-4 " + otherColumns);
                foreach (var column in Columns.Skip(1))
                {
                    if (column.HeaderTemplate != null)
                    {
                        builder.AddContent(19, column.HeaderTemplate);
                    }
                    else
                    {
                        builder.OpenElement(20, "label");
                        builder.AddAttribute(21, "class", "text-left text-sm font-semibold truncate");
                        builder.AddContent(22, column.Header);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();

                // Each record gets its own clickable wrapper holding one grid row.
                foreach (var record in Records)
                {
                    builder.OpenElement(23, "div");
                    builder.AddAttribute(24, "class", "divide-y divide-trueGray-200");
                    // The foreach variable is new on each iteration, so each row's handler passes
                    // its own record.
                    builder.AddAttribute(25, "onclick", (Func<Task>)(() => OnSelectionChanged.InvokeAsync(record)));

                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "group grid gap-8 xl:gap-16 items-center py-1 px-1 hover:bg-trueGray-100 transition-all " + $"grid-cols-{gridColumns}");
                    // CellTemplate takes precedence over ValueSelector. If neither is set, nothing
                    // is emitted for the cell, so the grid has no placeholder in that slot.
                    if (firstColumn.CellTemplate != null)
                    {
                        builder.AddContent(28, firstColumn.CellTemplate(record));
                    }
                    else if (firstColumn.ValueSelector != null)
                    {
                        builder.OpenElement(29, "span");
                        builder.AddAttribute(30, "class", "text-trueGray-500 text-sm");
                        builder.AddContent(31, firstColumn.GetValue(record));
                        builder.CloseElement();
                    }

                    builder.OpenElement(32, "div");
                    builder.AddAttribute(33, "class", "grid gap-4 items-center " + otherColumns);
                    foreach (var column in Columns.Skip(1))
                    {
                        if (column.CellTemplate != null)
                        {
                            builder.AddContent(34, column.CellTemplate(record));
                        }
                        else if (column.ValueSelector != null)
                        {
                            builder.OpenElement(35, "span");
                            // The id comes from the record's hash code, so every value span in one
                            // row carries the same id.
                            builder.AddAttribute(36, "data-id", "data-grid-data-" + record.GetHashCode().ToString());
                            builder.AddAttribute(37, "class", "text-trueGray-500 text-sm");
                            builder.AddContent(38, column.GetValue(record));
                            builder.CloseElement();
                        }
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    public class BasicDataGridColumn<TRecord> : ComponentBase
    {
        /// <summary>
        /// Compiled once per parameter update instead of once per row.
        /// </summary>
        private Func<TRecord, object> _compiledValueSelector;

        [Parameter] public RenderFragment<TRecord> CellTemplate { get; init; }
        [CascadingParameter] public BasicDataGrid<TRecord> Grid { get; init; }
        [Parameter] public string Header { get; init; }
        [Parameter] public RenderFragment HeaderTemplate { get; init; }
        [Parameter] public Expression<Func<TRecord, object>> ValueSelector { get; set; }

        /// <summary>
        /// Returns null for a null record, and also when the selector throws, so a failing cell
        /// renders empty instead of breaking the grid.
        /// </summary>
        internal object GetValue(TRecord record)
        {
            if (record is null)
                return null;
            try
            {
                return _compiledValueSelector(record);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Needs the grid cascaded by an enclosing BasicDataGrid, because registration goes through
        /// Grid.
        /// </summary>
        protected override void OnInitialized()
        {
            Grid.Columns.Add(this);
        }

        protected override void OnParametersSet()
        {
            // Recompiles on every parameter update. A null ValueSelector leaves a null delegate,
            // and the grid avoids calling GetValue in that case.
            _compiledValueSelector = ValueSelector?.Compile();
        }
    }
}
