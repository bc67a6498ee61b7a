/*
 * Renders the journey component for one process element and checks how its related elements land
 * in the groups of a view configuration. Each related element's relation string is the name of a
 * property in one group, and that property decides which group shows the element. The test then
 * types into the intents group's filter box and checks which tasks remain.
 */
using Bunit;
using Evvitor.Base.Components.ProcessJourney.Components;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ViewConfiguration.Models;
using static Evvitor.Tests.BaseComponents.JourneyFixtures;

namespace Evvitor.Tests.BaseComponents;

/// <summary>
/// The journey of an element: its tasks and roles in the groups of its view configuration.
/// </summary>
public class ProcessJourneyComponentTests
{
    [Fact]
    public async Task ShowsTwoTaskGroupsWithTheirTasksAndTheRolesAndATaskGroupFiltersItsTasks()
    {
        await using var context = Context();
        // Relations "intent", "follow" and "responsible" match the property names of the intents,
        // follows and roles groups.
        var review = Related("Review order", "bestPracticeTask", "intent");
        var ship = Related("Ship goods", "bestPracticeTask", "follow");
        var clerk = Related("Clerk", "role", "responsible");
        var element = new ProcessJourneyElementDictionary
        {
            Name = "Order to cash", Type = "process", TypeName = "Process",
            ContainerId = Guid.NewGuid(), VersionId = Guid.NewGuid(), AggregatedRelations = [review, ship, clerk]
        };
        var configuration = new ViewConfiguration(new Category(
            new Group("roles", new Property("responsible", "Responsible")),
            new Group("intents", new Property("intent", "Intent")),
            new Group("follows", new Property("follow", "Follow-up"))));

        var cut = context.Render<ProcessJourneyComponent>(p => p
            .Add(c => c.Elements, [element]).Add(c => c.ViewConfiguration, configuration)
            .Add(c => c.AggregatedRelationsWithAttachments, new Dictionary<Guid, ProcessJourneyRelationElement>()));

        // The group toggles follow the configuration's order: roles, intents, follows.
        Assert.Equal(["showHideGroup-roles", "showHideGroup-intents", "showHideGroup-follows"],
            cut.FindAll("[data-id^='showHideGroup-']").Select(e => e.GetAttribute("data-id")));
        Assert.Contains("Review order", cut.Find("[data-id='divGroup-intents']").ParentElement.TextContent);
        Assert.Contains("Ship goods", cut.Find("[data-id='divGroup-follows']").ParentElement.TextContent);
        // Each task appears only under the group whose property matches its relation.
        Assert.DoesNotContain("Ship goods", cut.Find("[data-id='divGroup-intents']").ParentElement.TextContent);
        // The role's data-ids carry its version id. The short key "R" is the first letter of the
        // "Responsible" property's display name.
        Assert.Equal("Clerk", cut.Find($"[data-id='rolename-{clerk.VersionId}']").TextContent);
        Assert.Equal("R", cut.Find($"[data-id='roleshortkey-{clerk.VersionId}']").TextContent);

        // A task group's filter box hides the tasks whose names don't hold its text, in any case.
        cut.Find("[data-id='divGroup-intents'] + div input").Input("REV");
        // "REV" still matches "Review order", so the filter ignores case.
        Assert.Contains("Review order", cut.Find("[data-id='divGroup-intents']").ParentElement.TextContent);
        cut.Find("[data-id='divGroup-intents'] + div input").Input("ship");
        // "ship" leaves no match among the intents group's tasks, so "Review order" disappears.
        Assert.DoesNotContain("Review order", cut.Find("[data-id='divGroup-intents']").ParentElement.TextContent);
    }
}
