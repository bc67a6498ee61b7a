/*
 * Filterable items expose an id and a name, and can be compared for equality with each other.
 */
namespace Evvitor.App.Navigator.Models;

public interface IFilterable: IEquatable<IFilterable>
{
    string Id { get; }
    string Name { get; }
}
