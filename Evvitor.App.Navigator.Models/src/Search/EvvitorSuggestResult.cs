/*
 * Pairs a suggested text with the document it came from.
 */
namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorSuggestResult<T>
    {
        public T Document { get; set; }

        public string Text { get; set; }
    }
}
