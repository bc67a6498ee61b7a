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
    EditorSvg
}
