namespace Evvitor.App.Navigator.UI.Extensions
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;

    using Evvitor.App.Navigator.Models;
    using Evvitor.App.Navigator.UI.Shared.Ui.Filter;

    /// <summary>
    /// The extension methods for mutliselect items.
    /// </summary>
    public static class MultiselectItemExtensions
    {
        /// <summary>
        /// Convert the name of an item to a multiselect item.
        /// </summary>
        /// <param name="itemName">The name to create the item from.</param>
        /// <returns>The created multiselect item.</returns>
        public static MultiselectItem ToMultiselectItem(string itemName)
        {
            // The Id is the name with "-Id" appended, for example "Alpha" becomes "Alpha-Id", so
            // equal names give equal Ids.
            return new MultiselectItem() { Id = itemName + "-Id", Name = itemName };
        }

        /// <summary>
        /// Converts the container id and component name to a multiselect item.
        /// </summary>
        /// <param name="containerId">The container id of the element.</param>
        /// <param name="name">The name of the element.</param>
        /// <returns>The multiselect item.</returns>
        public static MultiselectItem ToMultiSelectitem(string containerId, string name)
        {
            // The container id is used unchanged as the item Id, so two elements with the same
            // container id cannot be told apart by Id.
            return new MultiselectItem() { Id = containerId, Name = name };
        }

        /// <summary>
        /// Converts a list of items to a muliselect item list.
        /// </summary>
        /// <param name="values">The immutable list of values.</param>
        /// <returns>The list of multiselect items.</returns>
        public static List<MultiselectItem> ToMultiselectItemList(this ImmutableList<string> values)
        {
            // Items are sorted by name with the default string comparer; duplicate names in the
            // list stay as duplicate items.
            return values
                .Select(x => ToMultiselectItem(x))
                .OrderBy(x => x.Name)
                .ToList();
        }

        /// <summary>
        /// Converts a hashset to a muliselect item list.
        /// </summary>
        /// <param name="values">The hashset of values.</param>
        /// <returns>The list of multiselect items.</returns>
        public static List<MultiselectItem> ToMultiselectItemList(this HashSet<string> values)
        {
            // The set removes duplicates before conversion, and sorting by name gives a stable
            // order that the set itself does not have.
            return values
                .Select(x => ToMultiselectItem(x))
                .OrderBy(x => x.Name)
                .ToList();
        }

        /// <summary>
        /// Converts a element reference list to a multiselect item list.
        /// </summary>
        /// <param name="values">The list of values of the element reference.</param>
        /// <returns>The list of multiselect items.</returns>
        public static List<MultiselectItem> ToMultiSelectItemList(this IEnumerable<ElementRef> values)
        {
            // Sorting is by element name, not container id, so elements that share a name keep
            // their incoming relative order.
            return values
                .Select(x => ToMultiSelectitem(x.ContainerId, x.Name))
                .OrderBy(x => x.Name)
                .ToList();
        }
    }
}
