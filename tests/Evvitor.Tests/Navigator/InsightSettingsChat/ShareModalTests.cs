/*
 * These tests check that the share modal's link button copies the browser's current URL through
 * the clipboard.copy JS call. They also check that the modal shows the link in its dialog input
 * and marks its title as copied. The two tests differ only in when navigation happens: before the
 * modal is rendered, or after it, as a back button or plain link would. The second test makes sure
 * the URL is read at click time and not captured when the modal is built.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Shared.Ui;

namespace Evvitor.Tests.Navigator.InsightSettingsChat;

/// <summary>Sharing: a share button inside the modal's content copies the current page's link and shows it.</summary>
public class ShareModalTests
{
    [Fact]
    public void ShareButtonCopiesTheCurrentPageLinkAndShowsIt()
    {
        using var context = new NavigatorContext();
        var link = $"http://localhost/demo/{NavigatorContext.StorageId}/journal/17fc695a-07a0-4a6e-8822-e8f36c031199";
        context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo(link);
        // The button goes in as the modal's child content in share mode with a link icon; the test
        // later finds it by that icon.
        var modal = context.Render<ShareModal>(p => p.AddChildContent<ExternalContentButton>(b => b
            .Add(c => c.DialogMode, DialogContentMode.ShareModal).Add(c => c.Icon, "fas fa-link")));

        modal.Find("button:has(i.fa-link)").Click();

        // VerifyInvoke fails unless clipboard.copy was called, and its first argument must be the
        // full absolute URL.
        Assert.Equal(link, context.JSInterop.VerifyInvoke("clipboard.copy").Arguments[0]);
        Assert.Equal(link, modal.Find("[role=dialog] input").GetAttribute("value"));
        // The title changes to say the link was copied once the click has run.
        Assert.Contains("Copied", modal.Find("#modal-title").TextContent);
    }

    [Fact]
    public void ShareButtonCopiesThePageReachedPastTheNavigationService()
    {
        using var context = new NavigatorContext();
        var modal = context.Render<ShareModal>(p => p.AddChildContent<ExternalContentButton>(b => b
            .Add(c => c.DialogMode, DialogContentMode.ShareModal).Add(c => c.Icon, "fas fa-link")));
        // The link is set only after the modal exists, so a URL captured when the modal was built
        // would fail this test.
        var link = $"http://localhost/demo/{NavigatorContext.StorageId}/journal/17fc695a-07a0-4a6e-8822-e8f36c031199";
        // As the browser's back button or a plain link does, after the navigation service was made.
        context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo(link);

        modal.Find("button:has(i.fa-link)").Click();

        Assert.Equal(link, context.JSInterop.VerifyInvoke("clipboard.copy").Arguments[0]);
        Assert.Equal(link, modal.Find("[role=dialog] input").GetAttribute("value"));
    }
}
