/*
 * Sorts "p", "si" and "so" first in that order, then other strings, then nulls.
 */
namespace Evvitor.App.Navigator.Models;

public class ApplicationComparer : ComparerBase
{
    protected override List<string> BaseOrder
    {
        get
        {
            return new List<string>
            {
                "p",
                "si",
                "so"
            };
        }
    }
}
