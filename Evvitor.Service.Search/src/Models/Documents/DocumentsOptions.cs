/*
 * Init-only record carrying an array of selected field strings, null unless initialised.
 */
namespace Evvitor.Service.Search.Models.Documents
{
    public record DocumentsOptions
    {
        public string[] SelectedFields { get; init; }
    }
}
