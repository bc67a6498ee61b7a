/*
 * Mutable record that pairs an optional area with an optional key; both start as null.
 */
namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

using System;

public record ConsolidatedType
{
    public String? Area { get; set; }

    public String? Key { get; set; }
}
