/*
 * Pairs a layout key with a JSON value that is kept as raw text.
 */
using Newtonsoft.Json.Linq;

namespace Evvitor.App.Navigator.Models.Graphic
{
    public record ResultLayout
    {
        public string Key { get; init; }
        /// <summary>
        /// JRaw holds JSON text verbatim, without parsing it into tokens.
        /// </summary>
        public JRaw Value { get; init; }
    }
}
