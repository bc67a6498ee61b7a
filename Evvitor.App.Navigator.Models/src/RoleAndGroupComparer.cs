/*
 * Gives ComparerBase the base order r, a, s, c, i.
 */
namespace Evvitor.App.Navigator.Models;

public class RoleAndGroupComparer : ComparerBase
{
	protected override List<string> BaseOrder => new(new[] { "r", "a", "s", "c", "i" });
}
