/*
 * Visual styles a tab can take: button-like or option-like.
 */
namespace Evvitor.App.Navigator.UI.Shared.Ui;

public enum TabStyle
{
    Button = 0,
    Option = 1,
}
