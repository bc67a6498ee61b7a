namespace Evvitor.Service.Search.ClientRefitInternalGenerated;

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Instructs the Xamarin linker to not remove when linking (Remove Unused Code = "Link Framework SDK Only" option).
/// </summary>
[ExcludeFromCodeCoverage]
[EditorBrowsable(EditorBrowsableState.Never)]
[AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
internal sealed class PreserveAttribute : Attribute {
    /// <summary>
    /// When set on a type, asks the linker to keep every member of it, not only the marked one.
    /// </summary>
    public bool AllMembers;
    /// <summary>
    /// When set, the member is kept only if its declaring type is kept.
    /// </summary>
    public bool Conditional;
}
