/*
 * Tests the task and role grouping factories and the order service that lays a grouping out as
 * lines. Each test builds groups and render informations through the JourneyFixtures helpers, so
 * every element carries a fresh container id and, unless one is given, a fresh version id. The
 * factory tests call CanAggregate and Aggregate directly. The order-service test resolves the
 * service from the library's registration, aggregates roles, and counts and reads lines only after
 * UpdateGroupingLineInformations has run.
 */
using Microsoft.Extensions.DependencyInjection;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ProcessJourney.GroupingFactories;
using Evvitor.Base.Components.ProcessJourney.Models.DataGroups;
using Evvitor.Base.Components.ProcessJourney.Services;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using static Evvitor.Tests.BaseComponents.JourneyFixtures;

namespace Evvitor.Tests.BaseComponents;

/// <summary>
/// Which groups the task and role factories take, what they collect, and the line layout of the
/// order service.
/// </summary>
public class GroupingTests
{
    /// <summary>
    /// The task factory accepts a group either because every element is a task or because the
    /// group's own name is "bestPracticeTask". With no elements, only that name gets the group
    /// accepted: "intents" with an empty list gives false.
    /// </summary>
    [Theory]
    [InlineData("intents", "bestPracticeTask,bestPracticeTask", true)]
    [InlineData("intents", "bestPracticeTask,role", false)]
    [InlineData("bestPracticeTask", "", true)]
    [InlineData("intents", "", false)]
    public void TaskFactoryTakesGroupsOfOnlyTasksOrItsKnownName(string groupName, string types, bool expected)
    {
        var group = new Group(groupName);
        // RemoveEmptyEntries turns "" into zero elements rather than one element with an empty
        // type, which is what the empty-list cases rely on.
        var elements = types.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(t => Related("x", t, "r")).ToArray();

        Assert.Equal(expected, new TaskGroupingFactory().CanAggregate(group, [Info(group, "r", elements)]));
    }

    [Fact]
    public void FactoriesRejectOtherDataAndRoleFactoryTakesRoles()
    {
        // The same rejection is expected for any factory: one info over a non-related provider is
        // enough to refuse the whole list, even under a group named "roles".
        var group = new Group("roles");
        var other = new ViewRenderInformation(group, new Property("p", "p"), new OtherDataProvider());

        Assert.False(new RoleGroupingFactory().CanAggregate(group, [Info(group, "r", Related("Clerk", "role", "r")), other]));
        // Under the neutral name "staff", the role factory still takes role elements and refuses
        // task elements, so it decides by the element types rather than the group name.
        Assert.True(new RoleGroupingFactory().CanAggregate(new Group("staff"), [Info(group, "r", Related("Clerk", "role", "r"))]));
        Assert.False(new RoleGroupingFactory().CanAggregate(new Group("staff"), [Info(group, "r", Related("Task", "bestPracticeTask", "r"))]));
    }

    [Fact]
    public void TaskFactoryKeepsEachVersionOnceAndDropsTasksWithoutVersion()
    {
        var group = new Group("intents");
        var id = Guid.NewGuid().ToString();

        // "Review" and "Review again" share one version id, so only the first is kept. "No
        // version" passes "" as its version id, which the fixture's ?? keeps as "", and that task
        // is dropped. "Approve" gets its own version id.
        var grouping = (TaskGrouping)new TaskGroupingFactory().Aggregate(group, [
            Info(group, "a", Related("Review", "bestPracticeTask", "a", id), Related("No version", "bestPracticeTask", "a", "")),
            Info(group, "b", Related("Review again", "bestPracticeTask", "b", id), Related("Approve", "bestPracticeTask", "b"))]);

        // The expected order is Approve before Review, although Review was added first.
        Assert.Equal(["Approve", "Review"], grouping.GetFilteredTasks("").Select(t => t.Name));
        // The filter "APP" still matches "Approve", so the filter ignores case.
        Assert.Equal(["Approve"], grouping.GetFilteredTasks("APP").Select(t => t.Name));
        Assert.Equal("bestPracticeTask", grouping.AggregatedTypeKey);
    }

    [Fact]
    public void OrderServiceGivesOneLinePerDistinctIdAndProperty()
    {
        // Only the service comes from the container; the grouping is built by hand below.
        using var provider = new ServiceCollection().ConfigureProcessJourneyComponents().BuildServiceProvider();
        var service = provider.GetRequiredService<IViewGroupingOrderService>();
        var roles = new Group("roles");
        var clerk = Related("Clerk", "role", "a");
        var boss = Related("Boss", "role", "a");
        // Property "a" holds clerk twice, boss, and a "Nobody" role whose version and container
        // ids are both the empty GUID. Property "b" holds the same clerk element again.
        var grouping = new RoleGroupingFactory().Aggregate(roles, [
            Info(roles, "a", clerk, boss, clerk, Related("Nobody", "role", "a", Guid.Empty.ToString()) with { ContainerId = Guid.Empty.ToString() }),
            Info(roles, "b", clerk)]);

        // A freshly aggregated grouping has no lines until UpdateGroupingLineInformations has run
        // over it.
        Assert.Equal(0, service.GetTotalNumberOfLines(grouping));
        service.UpdateGroupingLineInformations([grouping], null);

        Assert.Equal(3, service.GetTotalNumberOfLines(grouping));
        // The expected lines are (a, clerk), (a, boss) and (b, clerk). The repeated clerk under
        // "a" collapses into one line, "Nobody" gives none, and clerk under "b" keeps its own line
        // because the property differs.
        Assert.Equal([("a", clerk.VersionId), ("a", boss.VersionId), ("b", clerk.VersionId)],
            Enumerable.Range(0, 3).Select(i => service.GetLineInformation(grouping, i)).Select(l => (l.OriginProperty.Name, l.VersionId.ToString())));
        // An index one past the last line yields null rather than throwing.
        Assert.Null(service.GetLineInformation(grouping, 3));
    }
}
