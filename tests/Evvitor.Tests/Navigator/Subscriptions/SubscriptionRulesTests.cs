/*
 * Tests SubscriptionService over a real Refit client without rendering anything, along with the
 * pure rules of the subscription extensions and reducers. Api builds the client with camel-case
 * Newtonsoft settings over a StubHandler. Backend answers any path ending in "/query" with one
 * group and every other call with 201 and a Location header. FixedState hands a constant
 * GlobalState to constructors that need an IState. The service tests check both the returned
 * values and the request bodies the handler recorded.
 */
using System.Collections.Immutable;
using System.Net;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.Models.Subscriptions.Api;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Extensions;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.Models;
using Evvitor.Tests.Search;
using Fluxor;
using Newtonsoft.Json.Serialization;
using Refit;
using User = Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models.User;
using GlobalState = Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.GlobalState;

namespace Evvitor.Tests.Navigator.Subscriptions;

/// <summary>
/// SubscriptionService over the real Refit client, and the rules of SubscriptionExtensions,
/// SubscriptionGroupExtensions and SubscriptionReducers.
/// </summary>
public class SubscriptionRulesTests
{
    [Fact]
    public async Task CreateSubscriptionGroup_AnswersTheLocationsLastSegment_AndRefusesNamedGroupsWithoutTheAdvancedFeature()
    {
        var handler = Backend();
        // The feature service reads an empty global state, and under that state the test expects
        // named groups to be refused.
        var service = new SubscriptionService(new FixedState<GlobalState>(new GlobalState()), Api(handler), new FeatureService(new FixedState<GlobalState>(new GlobalState())));
        CreateSubscriptionGroupRequest Request(SubscriptionGroupType type) => new()
        {
            CompanyId = "demo",
            TenantId = "t",
            CreateSubscriptionGroupRequestDto = new() { Type = type, Titles = ImmutableDictionary<string, string>.Empty.Add("en-US", "A") },
        };

        // The id returned is the last segment of the Location header:
        // "/api/subscription/subscriptiongroups/abc123" gives "abc123".
        Assert.Equal("abc123", await service.CreateSubscriptionGroup(Request(SubscriptionGroupType.Static)));
        // A named group is refused with null.
        Assert.Null(await service.CreateSubscriptionGroup(Request(SubscriptionGroupType.Named)));
        // Only the static creation reached the handler, so the refusal happened before any request
        // was sent.
        Assert.Single(handler.Requests);
    }

    [Fact]
    public async Task GetSubscriptionGroups_DefaultsAnEmptyOwnershipListToTheUsersGroups_AndSendsNoFilterAsNone()
    {
        var handler = Backend();
        // The feature service is null here, so this path must not touch it.
        var service = new SubscriptionService(new FixedState<GlobalState>(new GlobalState()), Api(handler), null!);
        GetSubscriptionGroupsRequest Request(SubscriptionGroupFilter? filter) => new()
        {
            CompanyId = "demo",
            TenantId = "t",
            GetSubscriptionGroupsRequestDto = new() { SubscriptionGroupFilter = filter! },
        };

        // An empty filter is sent with ownerships set to [5].
        var groups = await service.GetSubscriptionGroups(Request(new SubscriptionGroupFilter()));
        // A null filter is sent as an explicit null, not dropped from the body.
        await service.GetSubscriptionGroups(Request(null));

        Assert.Contains("\"ownerships\":[5]", handler.Requests[0].Body);
        Assert.Contains("\"subscriptionGroupFilter\":null", handler.Requests[1].Body);
        // The group id is parsed from the stub's query answer.
        Assert.Equal(Guid.Parse("6ac92aca-00af-48f9-88dd-a1de9b74e7f0"), Assert.Single(groups!.Values).Id);
    }

    [Theory]
    [InlineData("de-DE", "Einkauf")]
    // A blank or missing title in the asked culture falls back to another culture's title.
    [InlineData("en-US", "Einkauf")]
    [InlineData("fr-FR", "Einkauf")]
    public void GetTitleForCurrentLanguage_FallsBackToAnotherCulturesTitle(string culture, string expected)
    {
        // The en-US title is a single space and counts as blank; only de-DE has a usable title.
        var group = new SubscriptionGroup { Titles = ImmutableDictionary<string, string>.Empty.Add("en-US", " ").Add("de-DE", "Einkauf") };

        Assert.Equal(expected, group.GetTitleForCurrentLanguage(culture));
        // A group with no titles at all yields an empty string in every culture.
        Assert.Equal(string.Empty, new SubscriptionGroup().GetTitleForCurrentLanguage(culture));
    }

    [Fact]
    public void SubscriptionExtensions_MapGroupsBothWays()
    {
        var id = Guid.NewGuid();
        var filter = UiElement.Empty with { ContainerId = Guid.NewGuid() };
        var dto = new SubscriptionGroupDto
        {
            Id = id.ToString(), Type = SubscriptionGroupType.Dynamic, IsOwned = true, IsShared = true, SubscriptionCount = 7,
            Subscriptions = new() { Values = [new SubscriptionDto { ContainerId = "c", Name = "Invoicing", Author = new() { Name = "Ben" } }] },
        };

        // The view model is extended with a filter clause and an owner, so the trip back to the
        // DTO covers fields the DTO never set.
        var group = dto.ToViewModel() with { FilterClauses = [[filter]], Owners = [new User { Id = "o" }] };
        var back = group.ToDto();

        // IsInvited is false because the DTO leaves it unset.
        Assert.Equal((id, SubscriptionGroupType.Dynamic, true, true, false, 7), (group.Id, group.Type, group.IsOwned, group.IsShared, group.IsInvited, group.SubscriptionCount));
        Assert.Equal(("c", "Invoicing", "Ben"), (group.Subscriptions[0].ContainerId, group.Subscriptions[0].Name, group.Subscriptions[0].Author.Name));
        // Each filter element goes back as its container id, one clause holding one id.
        Assert.Equal(filter.ContainerId, Assert.Single(Assert.Single(back.FilterClauses)));
        Assert.Equal(["o"], back.OwnerIds);
        // Initials take the first letter of each name word: "Ben Miller" gives "BM".
        Assert.Equal("BM", new UserDto { Id = "x", Name = "Ben Miller" }.ToViewModel().Initials);
    }

    [Fact]
    public void SubscriptionReducers_SortFilterTypesByName_SelectGroups_AndResetOnClear()
    {
        // The types go in as Role, Location, and the reducer orders them by name.
        var state = SubscriptionReducers.OnSetDynamicGroupFilterTypesAction(new SubscriptionState(),
            new SetDynamicGroupFilterTypesAction([new ConsolidatedType { Key = "r", Name = "Role" }, new ConsolidatedType { Key = "l", Name = "Location" }]));
        state = SubscriptionReducers.OnSetSelectedSubscriptionGroupIdAction(state, new SetSelectedSubscriptionGroupIdAction("g"));
        state = SubscriptionReducers.OnSetAddSubscriptionModalVisibilityAction(state, new SetAddSubscriptionModalVisibilityAction(true));

        Assert.Equal(["Location", "Role"], state.DynamicGroupFilterTypes.Select(t => t.Name));
        Assert.Equal(("g", true), (state.SelectedSubscriptionGroupId, state.IsVisible));
        // ClearAllStatesAction clears the filter types and the selected group.
        var cleared = SubscriptionReducers.ResetState(state, new App.Navigator.UI.Features.GlobalFeature.Store.Actions.ClearAllStatesAction());
        Assert.Empty(cleared.DynamicGroupFilterTypes);
        Assert.Null(cleared.SelectedSubscriptionGroupId);
    }

    private static ISubscriptionApi Api(StubHandler handler) => RestService.For<ISubscriptionApi>(new HttpClient(handler) { BaseAddress = new("http://localhost") },
        new RefitSettings(new NewtonsoftJsonContentSerializer(new() { ContractResolver = new CamelCasePropertyNamesContractResolver() })));

    /// <summary>Answers a group creation with a Location and a group query with one group; records the bodies sent.</summary>
    private static StubHandler Backend() => new(request => request.RequestUri!.AbsolutePath.EndsWith("/query")
        ? StubHandler.Json("""{"totalCount":1,"values":[{"id":"6ac92aca-00af-48f9-88dd-a1de9b74e7f0"}]}""")
        : new HttpResponseMessage(HttpStatusCode.Created) { Headers = { Location = new("/api/subscription/subscriptiongroups/abc123", UriKind.Relative) } });

    /// <summary>
    /// Returns the same value every time. StateChanged ignores subscribers, so nothing is ever
    /// notified.
    /// </summary>
    private sealed class FixedState<T>(T value) : IState<T>
    {
        public T Value => value;

        public event EventHandler? StateChanged { add { } remove { } }
    }
}
