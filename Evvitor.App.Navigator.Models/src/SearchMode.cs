/*
 * Search modes with explicit numbers: Or is zero and the default, And is one.
 */
namespace Evvitor.App.Navigator.Models;

public enum SearchMode
{
    Or = 0,
    And = 1
}
