/*
 * Stereotype exposed as an INamedType, with Id and Name mapped onto the inherited StereotypeId and
 * StereotypeName.
 */
#nullable enable
namespace Evvitor.App.Navigator.Models;

public class Stereotype: StereotypeBase, INamedType
{
    public string Id => StereotypeId;
    public string Name => StereotypeName;
    
    public string? RelatedType { get; set; }
    public string? StereotypeTypeName { get; set; }
}
