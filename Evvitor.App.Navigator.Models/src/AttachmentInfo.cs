/*
 * Attachment extended with the related element's stereotype and type; ComputedType prefers the
 * stereotype name, then the type name.
 */
namespace Evvitor.App.Navigator.Models;

public record AttachmentInfo : Attachment
{
    public string ComputedType => RelatedElementStereotype?.StereotypeName ?? RelatedElementType?.Name;

    public StereotypeBase RelatedElementStereotype { get; init; }

    public ElementTypeBase RelatedElementType { get; init; }
}
