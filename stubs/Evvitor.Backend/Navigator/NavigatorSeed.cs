// Part of the backend stand-in (stubs/Evvitor.Backend): the Navigator backend's seed, read from Seed/navigator.json.
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models.Insight;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NavigatorConfiguration = Evvitor.App.Navigator.Models.Configuration.Configuration;

namespace Evvitor.Backend.Navigator;

/// <summary>
/// The seed company's settings, storages, configuration and insight reports in 005's DTO types, the
/// signed-in user's role, and the storage names the profile service starts with (by storage id).
/// </summary>
public sealed class NavigatorSeed
{
    /// <summary>
    /// The serializer settings of 002's Refit clients: Newtonsoft, camelCase names, enums as numbers.
    /// </summary>
    public static readonly JsonSerializerSettings Json = new() { ContractResolver = new CamelCasePropertyNamesContractResolver() };

    public UserRole SignedInUserRole { get; init; }

    public SettingsDto Settings { get; init; } = new();

    public List<StorageDto> Storages { get; init; } = [];

    public NavigatorConfiguration Configuration { get; init; } = new();

    public List<ReportsResult.Report> Reports { get; init; } = [];

    public Dictionary<Guid, string> StorageNames { get; init; } = [];

    public static NavigatorSeed Load(string seedFolder)
        => JsonConvert.DeserializeObject<NavigatorSeed>(File.ReadAllText(Path.Combine(seedFolder, "navigator.json")), Json)!;
}
