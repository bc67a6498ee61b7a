using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

/// <summary>
/// Shows the page at ExternalUri in an iframe that fills the box around it; the caller sizes the
/// box.
/// </summary>
public class IframeContent : ComponentBase
{
    [Parameter] public string? ExternalUri { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "iframe");
        builder.AddAttribute(1, "src", ExternalUri);
        builder.AddAttribute(2, "class", "w-full h-full border-0");
        builder.CloseElement();
    }
}
