/*
 * Placement options for a modal dialog: centered or right-aligned.
 */
namespace Evvitor.App.Navigator.UI.Shared.ModalDialog;

public enum DialogAlignment
{
    Center = 0,
    Right = 1
}
