/*
 * Named type linking an area, type and stereotype by their keys; Id just returns Key, so setting
 * Key also changes Id.
 */
namespace Evvitor.App.Navigator.Models;

public class ConsolidatedType : INamedType
{
    public string Area { get; set; }
    public string AreaKey { get; set; }
    public string AreaName { get; set; }

    public string Id => Key;

    public string Key { get; set; }

    public string Name { get; set; }

    public string StereotypeKey { get; init; }
    public string TypeKey { get; init; }

    public string TypeName { get; init; }
}
