// Stand-in for Syncfusion.Blazor.Popups: the app imports this namespace but uses none of its types.
namespace Syncfusion.Blazor.Popups;

/// <summary>Keeps the namespace the app imports; it holds nothing the app calls.</summary>
internal static class PopupsNamespace;
