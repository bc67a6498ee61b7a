/*
 * Journal element for documents that adds a settable array of chapters to the basic journal
 * element.
 */
using System.ComponentModel.DataAnnotations;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
///     DocumentJournalElement
/// </summary>
public interface IDocumentJournalElement : IBasicJournalElement
{
    public DocumentChapter[] Chapters { get; set; }
}
