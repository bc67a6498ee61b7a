/*
 * Shared UI types: an image URL contract, icon sizes, dialog content modes and text filter styles.
 */
namespace Evvitor.App.Navigator.UI.Models;

public interface IHasImageInformation
{
    string ImageUrl { get; init; }
}

public enum IconSize
{
    Small,
    Large
}

public enum DialogContentMode
{
    Modal,
    ShareModal,
    Dropdown
}

public enum TextFilterType
{
    Default,
    White,
    Modern,
    FullWidth
}
