using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
///     BasicJournalElement
/// </summary>
public interface IBasicJournalElement : IHasFullInformation, IHasImageInformation, IHasAssignees, IHasVersionInfo,
    IHasRelations, IHasLinks
{
    /// <summary>
    ///     The purpose (of a document or process)
    /// </summary>
    public string? Purpose { get; init; }

    /// <summary>
    ///     THe scope (of a document or process)
    /// </summary>
    public string? Scope { get; init; }
}
