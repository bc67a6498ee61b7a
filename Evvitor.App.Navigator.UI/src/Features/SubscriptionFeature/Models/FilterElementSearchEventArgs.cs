/*
 * Carries a search term and a consolidated type, both null unless initialized.
 */
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;

public record FilterElementSearchEventArgs
{
    public string SearchTerm { get; init; }

    public ConsolidatedType Type { get; init; }
}
