/*
 * A warning with a description and an optional integer severity.
 */
namespace Evvitor.App.Navigator.Models.Graphic
{
    public class Warning
    {
        public string Description { get; set; }
        public int? Severity { get; set; }
    }
}
