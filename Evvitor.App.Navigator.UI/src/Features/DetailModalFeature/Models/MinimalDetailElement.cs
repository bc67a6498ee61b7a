/*
 * Immutable record holding the basic identifying and display fields of a detail element, each set
 * once through init.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public record MinimalDetailElement: IDetailElement
{
    public string BpmnType { get; init; }
    public string ConsolidatedTypeName { get; init; }
    public Guid ElementId { get; init; }
    public string Name { get; init; }
    public string Type { get; init; }
    public string TypeName { get; init; }
    public string Url { get; init; }
}
