namespace Evvitor.App.Navigator.Models.Configuration;

/// <summary>
/// Both URLs have no initializer and stay null when they are not configured.
/// </summary>
public sealed record CanvasApp
{
    /// <summary>
    /// URL of stylesheet for applying the look and feel specified for the customer for canvas app.
    /// </summary>
    public string CanvasAppStyleSheetUrl { get; init; }
    
    /// <summary>
    /// URL (link) to Navigator front-end.
    /// </summary>
    public string CanvasAppUrl { get; init; }
}
