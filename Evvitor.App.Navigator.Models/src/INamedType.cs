namespace Evvitor.App.Navigator.Models;

/// <summary>
/// Represents a non specific Icon or TypeInfo Model
/// </summary>
public interface INamedType
{
    /// <summary>
    /// Shared shape for icon and type models, so one lookup by Id serves both.
    /// </summary>
    string Id { get; }
    string Name { get; }
}
