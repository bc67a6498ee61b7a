/*
 * Supplies ComparerBase with the type order role, group, inout, system.
 */
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models;

public class TypeComparer: ComparerBase
{
    protected override List<string> BaseOrder => ["role","group","inout","system"];
}
