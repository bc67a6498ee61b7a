/*
 * Parenthesis marker; None is numbered zero, so it is the default value.
 */
namespace Evvitor.App.Navigator.Models.Search;

public enum Parenthesis
{
    None,
    Open,
    Close,
}
