/*
 * Culture handling: pick a storage culture from the available cultures, set up a default culture,
 * or switch culture by a Windows locale identifier.
 */
using System.Collections.Immutable;
using System.Globalization;
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Services;

public interface ICultureService
{
    Task<CultureInfo> GetStorageCultureAsync(ImmutableArray<EvvitorCulture> availableCultures);
    void InitializeDefaultCulture();
    CultureInfo TrySetCulture(int lcid);
}
