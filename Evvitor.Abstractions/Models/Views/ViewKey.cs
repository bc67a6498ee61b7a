namespace Evvitor.Abstractions.Models.Views;

/// <summary>
/// Names which view of an element type's property configuration is asked for.
/// </summary>
public enum ViewKey
{
    Default = 0,
}
