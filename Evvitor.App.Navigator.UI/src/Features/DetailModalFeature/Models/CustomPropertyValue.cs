/*
 * Pairs a property name, fixed once created, with a value that can still be reassigned afterwards.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public record CustomPropertyValue
{
    public string Name { get; init; }

    public object Value { get; set; }
}
