/*
 * Plain data holder for a culture's id, name and default flag.
 */
namespace Evvitor.App.Navigator.Models;

public class Culture
{
    public int CultureId { get; set; }
    public bool CultureIsDefault { get; set; }
    public string CultureName { get; set; }
}
