/*
 * Picks which stored file GetFileDownloadUrl targets; one member is defined.
 */
namespace Evvitor.Service.Search.Models.Documents;

public enum FileField
{
    CompressedEditorSvg = 0,
}
