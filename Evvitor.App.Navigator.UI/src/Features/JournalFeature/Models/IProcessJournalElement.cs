using System.ComponentModel.DataAnnotations;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
///     BasicJournalElement
/// </summary>
public interface IProcessJournalElement : IBasicJournalElement
{
    /// <summary>
    ///     Values between 0 and 1
    /// </summary>
    public float? ProcessMaturityFraction { get; init; }

    /// <summary>
    ///     Values between 0 and 1
    /// </summary>
    public float? RiskLevelFraction { get; init; }
}
