/*
 * A selectable filter option with an Id and a Name. It counts as equal to another IFilterable only
 * when that is also a MultiselectItem with the same values.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Shared.Ui.Filter;

public record MultiselectItem : IFilterable
{
    public string Id { get; init; } = default!;
    public string Name { get; init; } = default!;

    public bool Equals(IFilterable? other)
        => other is MultiselectItem item && this == item;
}
