/*
 * Detail dialog display options: backdrop and centering on by default, fullscreen-optimized layout
 * off.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public record DetailModalSettings(
    bool BackdropEnabled = true,
    bool DialogCentered = true,
    bool FullscreenOptimized = false);
