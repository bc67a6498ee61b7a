/*
 * Gives the comparer base the order "i" then "o".
 */
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models;

public class InputOutputComparer : ComparerBase
{
    protected override List<string> BaseOrder => ["i", "o"];
}
