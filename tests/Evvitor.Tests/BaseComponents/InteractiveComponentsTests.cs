/*
 * Renders the dropdown and the toggle with bunit and drives them by clicks. The dropdown test
 * builds its items as a render fragment whose click handlers record the choice. It then checks
 * that the list exists only while the panel is open and that a click on an item both reports the
 * item and closes the panel. The toggle test collects every value reported through OnToggle.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Evvitor.Base.Components;
using Evvitor.Base.Components.Toggles;

namespace Evvitor.Tests.BaseComponents;

/// <summary>
/// The dropdown's choice and the toggle's flip.
/// </summary>
public class InteractiveComponentsTests
{
    [Fact]
    public async Task DropdownOpensListsItsItemsAndReportsTheChosenOne()
    {
        // The fixture context runs JS interop in loose mode and registers the library's services,
        // which the dropdown's rendering relies on.
        await using var context = JourneyFixtures.Context();
        string chosen = null;
        // Each li gets its own click callback that captures the loop's item, so a click on "Week"
        // sets chosen to "Week".
        RenderFragment items = b =>
        {
            foreach (var item in new[] { "Day", "Week" })
            {
                b.OpenElement(0, "li");
                b.AddAttribute(1, "onclick", EventCallback.Factory.Create(this, () => chosen = item));
                b.AddContent(2, item);
                b.CloseElement();
            }
        };

        var cut = context.Render<Dropdown>(p => p
            .Add(c => c.HideOnClick, true).Add(c => c.Toggle, "<button>Range</button>").Add(c => c.Content, items));
        // While the dropdown is closed its content is not rendered at all.
        Assert.Empty(cut.FindAll("li"));
        cut.Find("[data-id='dropdown-toggle']").Click();
        Assert.Equal(["Day", "Week"], cut.FindAll("li").Select(li => li.TextContent));
        cut.FindAll("li")[1].Click(); // bubbles to the panel, which closes on a click (HideOnClick)

        Assert.Equal("Week", chosen);
        Assert.False(cut.Instance.IsDropdownOpen);
        Assert.Empty(cut.FindAll("li"));
    }

    [Fact]
    public void ToggleFlipsItsValueOnEachClick()
    {
        using var context = new BunitContext();
        var reported = new List<bool>();

        // Starting from false, the first click reports true and the second reports false.
        var cut = context.Render<Toggle>(p => p.Add(c => c.Value, false).Add(c => c.Title, "Only valid")
            .Add(c => c.OnToggle, (bool v) => reported.Add(v)));
        cut.Find("button").Click();
        cut.Find("button").Click();

        Assert.Equal([true, false], reported);
        // After two flips, the button's aria-checked attribute is back at the starting value.
        Assert.Equal("false", cut.Find("button").GetAttribute("aria-checked"));
    }
}
