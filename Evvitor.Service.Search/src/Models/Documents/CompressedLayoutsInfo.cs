/*
 * Init-only record; Exists is nullable, so null means the flag was never set.
 */
namespace Evvitor.Service.Search.Models.Documents
{
    using System;
    public record CompressedLayoutsInfo
    {
        public System.Nullable<bool> Exists { get; init; }
        public string Info { get; init; }
    }
}
