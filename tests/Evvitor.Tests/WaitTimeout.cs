using System.Runtime.CompilerServices;
using Bunit;

namespace Evvitor.Tests;

/// <summary>
/// Gives every bUnit wait room for a first, cold Refit call or a 300 ms debounce on a busy machine.
/// </summary>
internal static class WaitTimeout
{
    [ModuleInitializer]
    internal static void Lengthen() => BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(10);
}
