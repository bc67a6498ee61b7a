/*
 * Element type that adds an optional display color and icon to the inherited identifier and name.
 */
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models
{
    public sealed class ElementType : ElementTypeBase, INamedType
    {
        public string? Color { get; set; }
        
        public string? Icon { get; set; }
    }
}
