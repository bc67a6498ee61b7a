/*
 * Tests the action center, the request modal, the browser-stored actions of a started process, the
 * modal's reducers and the filter bar. The fixture routes every HTTP call through Answer and
 * records it in Requests. SignIn starts the Fluxor store and dispatches company and user, so it
 * must run before rendering components that read them. UI tests pick dropdown entries by visible
 * text, wait for asynchronous loads with WaitForAssertion, then check rendered markup, recorded
 * requests or JS interop calls.
 */
using System.Text.Json;
using AngleSharp.Dom;
using Bunit;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Components;
using Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.DetailsWidget;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Fluxor;
using Microsoft.Extensions.DependencyInjection;
using State = Evvitor.App.Navigator.UI.Features.ActionCenterFeature.Models.State;
using RequestModal = Evvitor.App.Navigator.UI.Features.ActionModalFeature.Components.ActionModalComponent;

namespace Evvitor.Tests.Navigator.ActionCenter;

/// <summary>
/// The action center's list, new actions and filter bar, the actions a started process keeps in the browser, the request
/// modal's send and its required fields, and the modal's store.
/// </summary>
public class ActionCenterTests : ActionCenterFixture
{
    /// <summary>
    /// Three actions for the signed-in user, Anna. The expected heads split them as one not started
    /// and two started. "Review rules" belongs to Ben and lists Anna among the users involved.
    /// </summary>
    private static readonly string Actions = $$"""
        [{"id":"00000000-0000-0000-0000-000000000001","name":"Check credit","state":0,"type":0,"userId":"{{Anna}}","involvedUserIds":["{{Anna}}"]},
         {"id":"00000000-0000-0000-0000-000000000002","name":"Review rules","state":1,"type":6,"userId":"{{Ben}}","involvedUserIds":["{{Anna}}","{{Ben}}"]},
         {"id":"00000000-0000-0000-0000-000000000003","name":"Send invoice","state":1,"type":4,"userId":"{{Anna}}","involvedUserIds":["{{Anna}}"]}]
        """;

    /// <summary>
    /// Opens a dropdown by its button text and clicks the first li with the wanted text. Buttons
    /// are searched anew each time, so a toggle whose label changed after a pick is no longer found
    /// by its old text.
    /// </summary>
    private static async Task Pick<T>(IRenderedComponent<T> cut, string toggle, string item) where T : Microsoft.AspNetCore.Components.IComponent
    {
        await cut.FindAll("button").First(b => b.TextContent.Trim() == toggle).ClickAsync(new());
        await cut.FindAll("li").First(l => l.TextContent.Trim() == item).ClickAsync(new());
    }

    /// <summary>
    /// Runs of whitespace in a label collapse to single spaces, giving heads such as "Started (2)".
    /// </summary>
    private static string[] Heads(IRenderedComponent<ActionCenterComponent> cut)
        => cut.FindAll(".sy-actions-list label").Select(l => string.Join(' ', l.TextContent.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries))).ToArray();

    [Fact]
    public async Task ActionCenter_ListsTheUsersActionsFromTheBackend_AndTheStateFilterNarrowsThem()
    {
        // Actions come from the service bus; user names come from the search API's participants
        // facet. Every other path gets 404.
        Answer = r => r.RequestUri!.AbsolutePath switch
        {
            "/api/servicebus/actions" => Actions,
            "/api/search/Elements" => Users((Ben, "Ben Miller"), (Anna, "Anna Schmidt")),
            _ => null,
        };
        await SignIn();

        var cut = Render<ActionCenterComponent>(p => p.Add(x => x.Company, "demo").Add(x => x.TenantId, "t1"));

        cut.WaitForAssertion(() => Assert.Equal(["Not started (1)", "Started (2)", "Finished (0)"], Heads(cut)));
        // The user id goes into the query in lower case, although Anna's constant is upper case.
        Assert.Contains(Requests, r => r.Url == $"/api/servicebus/actions?companyId=demo&tenantId=t1&userId={Anna.ToLowerInvariant()}");
        // Ben's name is resolved from the facet answer and shown on his action.
        cut.WaitForAssertion(() => Assert.Contains("Ben Miller", cut.FindAll(".sy-actions-entry").Single(e => e.TextContent.Contains("Review rules")).TextContent));
        await Pick(cut, "State", "Started");
        // Filtering by Started empties the not-started head, while the started count stays at 2.
        Assert.Equal(["Not started (0)", "Started (2)", "Finished (0)"], Heads(cut));
    }

    [Fact]
    public async Task ActionCenter_NewAndSaveTwice_KeepsBothNewActions()
    {
        // Users() with no arguments gives an empty participants facet.
        Answer = r => r.RequestUri!.AbsolutePath == "/api/servicebus/actions" ? "[]" : Users();
        await SignIn();
        var cut = Render<ActionCenterComponent>(p => p.Add(x => x.Company, "demo").Add(x => x.TenantId, "t1"));
        // Waits until the first (empty) load has rendered before the loop clicks New.
        cut.WaitForAssertion(() => Assert.Equal("Not started (0)", Heads(cut)[0]));

        for (var i = 0; i < 2; i++)
        {
            await cut.FindAll("button").First(b => b.TextContent.Trim() == "New").ClickAsync(new());
            await cut.FindAll("button").First(b => b.TextContent.Trim() == "Save action").ClickAsync(new());
        }

        // Two rounds of New and Save yield two new actions; the second save doesn't replace the
        // first.
        Assert.Equal("Not started (2)", Heads(cut)[0]);
    }

    [Fact]
    public async Task StartingAProcess_KeepsTheEarlierAndOtherUsersActionsInTheBrowser()
    {
        await SignIn();
        UserAction Action(string name, string user) => new() { Id = Guid.NewGuid(), Name = name, UserId = Guid.Parse(user) };
        // Both users already have a stored action under their own user id.
        var stored = new Dictionary<Guid, List<UserAction>> { [Guid.Parse(Anna)] = [Action("Invoicing", Anna)], [Guid.Parse(Ben)] = [Action("Review rules", Ben)] };
        JSInterop.Setup<string>("localStorage.getItem", "CurrentActions").SetResult(JsonSerializer.Serialize(stored));
        // The selector's other children are stubbed, leaving only the role-assignment modal
        // rendered for real.
        ComponentFactories.AddStub<DetailsNavigationComponent>().AddStub<DetailsAttachmentsComponent>().AddStub<DetailsResourceComponent>();
        var cut = Render<DetailsSelectorComponent>(p => p.Add(x => x.CurrentUser, new UserDto { Id = Anna }));

        // InvokeAsync runs the callback on the renderer's dispatcher, as a real confirm would.
        await cut.InvokeAsync(() => cut.FindComponent<RoleAssignmentModalComponent>().Instance.OnModalConfirmed.InvokeAsync([Action("Purchase Requisition", Anna)]));

        // Exactly one setItem call is expected, and its second argument is the stored JSON.
        stored = JsonSerializer.Deserialize<Dictionary<Guid, List<UserAction>>>((string)JSInterop.Invocations["localStorage.setItem"].Single().Arguments[1]!)!;
        // Anna's earlier action is kept and the new one appended after it, while Ben's entry stays
        // as it was.
        Assert.Equal(["Invoicing", "Purchase Requisition"], stored[Guid.Parse(Anna)].Select(a => a.Name));
        Assert.Equal(["Review rules"], stored[Guid.Parse(Ben)].Select(a => a.Name));
    }

    [Theory]
    [InlineData("Who approves credit limits?")]
    [InlineData("")]
    public async Task RequestModal_SendsTheRequestWithElementAndAssignee_OrShowsItsMessageWhenATitleIsMissing(string title)
    {
        // The POST gets an empty 200 answer; everything else gets 404.
        Answer = r => r.Method == HttpMethod.Post && r.RequestUri!.AbsolutePath == "/api/servicebus" ? "" : null;
        await SignIn();
        // The author, Ben, is who the request is expected to be assigned to.
        var element = UiElement.Empty with
        {
            ContainerId = Guid.Parse("17FC695A-07A0-4A6E-8822-E8F36C031199"), Name = "Order to Cash",
            Author = new UserRef { Name = "Ben Miller", UserId = Guid.Parse(Ben) },
        };
        var cut = Render<RequestModal>();
        var dispatcher = Services.GetRequiredService<IDispatcher>();
        // The element is set before the modal is made visible.
        dispatcher.Dispatch(new SetActionModalElementAction(element));
        dispatcher.Dispatch(new SetActionModalVisibilityAction(true));

        cut.WaitForElement("#title");
        // The first Pick sets the type. The second finds the next button still reading "Choose…"
        // and sets the priority.
        await Pick(cut, "Choose…", "Question");
        await Pick(cut, "Choose…", "High");
        cut.Find("#title").Input(title);
        await cut.FindAll("button").First(b => b.TextContent.Trim() == "Submit").ClickAsync(new());

        if (title.Length > 0)
        {
            // After a successful send the modal renders nothing.
            cut.WaitForAssertion(() => Assert.Empty(cut.Markup.Trim()));
            var sent = Assert.Single(Requests, r => r.Method == "POST").Body;
            // GUIDs are serialized in lower case.
            Assert.Contains($"\"assignedTo\":\"{Ben.ToLowerInvariant()}\"", sent);
            Assert.Contains("\"relatedTo\":{\"id\":\"17fc695a-07a0-4a6e-8822-e8f36c031199\"", sent);
            Assert.Contains($"\"title\":\"{title}\"", sent);
        }
        else
        {
            // With an empty title the modal shows its message and sends no POST.
            Assert.Contains("Please fill in all required fields.", cut.Markup);
            Assert.DoesNotContain(Requests, r => r.Method == "POST");
        }
    }

    [Fact]
    public void ActionModalReducers_SetElementAndVisibility_AndClearAllStatesEmptiesThem()
    {
        var element = UiElement.Empty with { Name = "Order to Cash" };

        // The reducers are called directly as static functions, with no store involved.
        var state = ActionModalReducers.OnSetActionModalElementAction(new ActionModalState(), new SetActionModalElementAction(element));
        state = ActionModalReducers.OnSetAddActionModalVisibilityAction(state, new SetActionModalVisibilityAction(true));

        // State records compare by value, so one record stands for the whole expected state.
        Assert.Equal(new ActionModalState { Element = element, IsVisible = true }, state);
        Assert.Equal(new ActionModalState(), ActionModalReducers.ResetState(state, new ClearAllStatesAction()));
    }

    [Fact]
    public async Task FilterBar_ChangesOneCriterionAtATime_MarksTheAppliedOnes_AndClearingKeepsTheGrouping()
    {
        // The filter bar keeps receiving these same args as its parameter throughout the test.
        var args = new UserActionsFilterArgs { SearchText = "credit", State = State.Started, SortBy = ActionGrouping.Priority };
        UserActionsFilterArgs? sent = null;
        var cut = Render<UserActionsFilterBar>(p => p.Add(x => x.CurrentFilterArgs, args).Add(x => x.OnFilterChanged, a => sent = a));

        await Pick(cut, "Type", "Manual");
        // Each pick reports the given args with only that one field changed.
        Assert.Equal(args with { Type = ActionType.Manual }, sent);
        await Pick(cut, "State", "Finished");
        // The reported args have State Finished but no Type Manual. The bar builds each change
        // from its CurrentFilterArgs parameter, which still holds the original args.
        Assert.Equal(args with { State = State.Finished }, sent);
        cut.FindAll("button").First(b => b.TextContent.Trim() == "State").Click();
        // Because the parameter still says Started, reopening the State menu marks Started, not
        // Finished, as applied.
        Assert.Equal(["Started"], cut.FindAll("li.font-bold").Select(l => l.TextContent.Trim()));
        cut.FindAll("button").First(b => b.TextContent.Contains("Clear filters")).Click();
        // Clearing drops the search text, state and type but keeps the grouping.
        Assert.Equal(new UserActionsFilterArgs { SortBy = ActionGrouping.Priority }, sent);
    }

    [Fact]
    public void RoleAssignmentModal_ListsTheRolesOfTheChosenTasksInItsGrid()
    {
        var task = new JournalElement
        {
            Name = "Check customer credit",
            AggregatedRelations = [new JournalElementRelation { Relation = "responsibleRole", Name = "Sales Representative", ContainerId = Guid.NewGuid() }],
        };

        // The task's responsibleRole relation supplies the role shown in the grid.
        var cut = Render<RoleAssignmentModalComponent>(p => p.Add(x => x.IsVisible, true).Add(x => x.Elements, [task]));

        cut.WaitForAssertion(() => Assert.Contains("Sales Representative", cut.Markup));
        Assert.Contains("Enter responsibles", cut.Markup);
    }

    [Fact]
    public async Task RoleAssignmentModal_AssignsTheTaskToTheLatestChosenResponsible()
    {
        const string Carla = "BD9C66B3-AD3C-4D6D-9A3D-1FA7BC8960A9";
        // The search answer depends on the typed text: a body containing "Carla" returns Carla,
        // anything else returns Ben.
        Answer = r =>
        {
            var body = r.Content!.ReadAsStringAsync().Result;
            var (id, name) = body.Contains("Carla") ? (Carla, "Carla Rossi") : (Ben, "Ben Miller");
            return $$$"""{"values":[{"document":{"Name":"{{{name}}}","ContainerId":"{{{id}}}"}}]}""";
        };
        await SignIn();
        var task = new JournalElement
        {
            Name = "Check customer credit", ContainerId = Guid.NewGuid(),
            AggregatedRelations = [new JournalElementRelation { Relation = "responsibleRole", Name = "Sales Representative", ContainerId = Guid.NewGuid() }],
        };
        List<UserAction>? confirmed = null;
        var cut = Render<RoleAssignmentModalComponent>(p => p.Add(x => x.IsVisible, true).Add(x => x.Elements, [task])
            .Add(x => x.OnModalConfirmed, actions => confirmed = actions));

        // Ben is chosen first, then Carla, for the same task.
        foreach (var (typed, user) in new[] { ("Ben", "Ben Miller"), ("Carla", "Carla Rossi") })
        {
            cut.Find("input").Input(typed);
            cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("li"), l => l.TextContent == user));
            await cut.FindAll("li").Single(l => l.TextContent == user).ClickAsync(new());
        }
        await cut.FindAll("button").First(b => b.TextContent.Trim() == "Ok").ClickAsync(new());

        // Only one action results, and it belongs to Carla, the later choice.
        Assert.Equal(Guid.Parse(Carla), Assert.Single(confirmed!).UserId);
    }
}
