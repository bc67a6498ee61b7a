/*
 * Immutable record tying an item id and name to an aggregate name.
 */
namespace Evvitor.App.Navigator.Models;

public record AggregatedInfoModel(string AggregateName, string ItemId, string ItemName);
