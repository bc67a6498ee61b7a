/*
 * Renders FlashMessageComponent as a dismissable error, in a context from ProfileServiceStub with
 * nothing stored. It then checks the red styling, the error icon, the title and message
 * paragraphs, and that a click on dismiss calls OnDismiss once.
 */
using Bunit;
using Evvitor.Service.Profile.UI.Components.Models;
using Evvitor.Service.Profile.UI.Components.Shared;

namespace Evvitor.Tests.Profile;

/// <summary>
/// The coloured notice banner.
/// </summary>
public class FlashMessageComponentTests
{
    [Fact]
    public void ShowsAnErrorInRedAndReportsTheDismissal()
    {
        using var context = ProfileServiceStub.Context([]);
        var dismissed = 0;

        var cut = context.Render<FlashMessageComponent>(p => p
            .Add(c => c.MessageType, FlashMessageType.ERROR).Add(c => c.Title, "Not saved").Add(c => c.Message, "Try again")
            .Add(c => c.IsDismissable, true).Add(c => c.OnDismiss, () => dismissed++));
        // The click comes before the asserts, so the count check shows the callback ran exactly
        // once.
        cut.Find("[data-id='btnDismiss']").Click();

        Assert.Contains("bg-red-50", cut.Find("div").ClassName);
        Assert.NotNull(cut.Find("i.fa-circle-xmark"));
        Assert.Equal(["Not saved", "Try again"], cut.FindAll("p").Select(p => p.TextContent));
        Assert.Equal(1, dismissed);
    }
}
