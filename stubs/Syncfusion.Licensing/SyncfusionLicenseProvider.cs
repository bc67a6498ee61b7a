// Stand-in for Syncfusion.Licensing: keeps the registered key; the licence check never passes.
namespace Syncfusion.Licensing;

/// <summary>
/// Holds the licence key the app registers at start. The stand-in knows no valid key, so the check
/// fails for every key, and the components report the app as unlicensed.
/// </summary>
public static class SyncfusionLicenseProvider
{
    /// <summary>The key last given to <see cref="RegisterLicense"/>, or null.</summary>
    internal static string RegisteredKey { get; private set; }

    /// <summary>Keeps the key; it is never treated as valid.</summary>
    public static void RegisterLicense(string licenseKey) => RegisteredKey = licenseKey;

    /// <summary>The licence check: false for whatever key was registered, and for none.</summary>
    internal static bool IsLicensed() => false;
}
