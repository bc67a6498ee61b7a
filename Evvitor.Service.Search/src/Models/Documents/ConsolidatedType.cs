/*
 * Init-only record pairing an Area string with a Key string; record equality compares both.
 */
namespace Evvitor.Service.Search.Models.Documents
{
    public record ConsolidatedType
    {
        public string Area { get; init; }
        public string Key { get; init; }
    }
}
