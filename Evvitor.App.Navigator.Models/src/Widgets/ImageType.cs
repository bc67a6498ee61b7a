namespace Evvitor.App.Navigator.Models.Widgets;

/// <summary>
/// Defines different types of images
/// </summary>
public enum ImageType
{
    /// <summary>
    /// Image is zero and is the default type for a new image.
    /// </summary>
    Image,
    EditorSvg,
    /// <summary>
    /// The Navigator's names for the editor graphic's SVG.
    /// </summary>
    Svg = EditorSvg,
    Graphic = EditorSvg
}
