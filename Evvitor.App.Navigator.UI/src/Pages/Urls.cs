namespace Evvitor.App.Navigator.UI.Pages;

/// <summary>
/// Route stems of the Navigator backend that the Refit interfaces in Services build their routes
/// from. Refit wants every route to start with "/": the stems those interfaces put after a "/"
/// (Settings, Configuration, Company, Insights, Graphics, LiveData) carry none, the others do.
/// </summary>
public static class Urls
{
    public const string Company = "api/company";
    public const string Configuration = "api/configuration";
    public const string Graphics = "api/graphics";
    public const string Insights = "api/insights";
    public const string LiveData = "liveData";
    public const string Search = "/api/search";
    public const string ServiceBus = "/api/servicebus";
    public const string Settings = "api/settings";
    public const string Subscriptions = "/api/subscription/subscriptions";
    public const string SubscriptionsGetGroups = Subscriptions + "/groups";
    public const string SubscriptionGroups = "/api/subscription/subscriptiongroups";
    public const string SubscriptionGroupsFilters = SubscriptionGroups + "/filters";
    public const string SubscriptionGroupsGet = SubscriptionGroups + "/query";
    public const string SubscriptionGroupsOwners = SubscriptionGroups + "/owners";
    public const string SubscriptionGroupsPin = SubscriptionGroups + "/pin";
    public const string SubscriptionGroupsUsers = SubscriptionGroups + "/users";
    public const string SubscriptionGroupsUserSettings = SubscriptionGroups + "/usersettings";
    public const string User = "/api/user";
    public const string Widgets = "/api/widgets";
}
