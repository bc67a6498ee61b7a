/*
 * A component base type for this namespace that receives the shared string localizer by injection
 * and renders nothing of its own.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.Service.Profile.UI.Components.Resources;

namespace Evvitor.Service.Profile.UI.Components;

public class _Imports : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
}
