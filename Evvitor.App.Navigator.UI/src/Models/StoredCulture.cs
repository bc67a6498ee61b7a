namespace Evvitor.App.Navigator.UI.Models;

/// <summary>
/// The culture kept in local storage; IsPreviouslySelected marks one the user chose rather than one
/// taken from the browser or the server's default.
/// </summary>
public record StoredCulture(string CultureName, bool IsPreviouslySelected = false);
