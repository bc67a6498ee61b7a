/*
 * Supplies the test doubles and builders for the process-journey tests. Small records implement
 * the view-configuration interfaces, with fixed values for the members the tests don't set.
 * Related and Info turn names and type strings into related elements and render informations over
 * a RelatedDataProvider. Context prepares a bunit context with the services the journey and
 * tooltip components need.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ProcessJourney.Extensions;
using Evvitor.Base.Components.ToolTip;
using Evvitor.Base.Components.ViewConfiguration.Models.Data;
using Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;
using Evvitor.Base.Components.ViewConfiguration.Models.RenderData;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Tests.BaseComponents;

/// <summary>
/// View configuration parts, related elements and a bunit context with the library's services.
/// </summary>
internal static class JourneyFixtures
{
    /// <summary>
    /// DetailContentShortKey is the first character of DisplayName, so a property shown as
    /// "Responsible" gives the short key "R" that the journey test looks for.
    /// </summary>
    public record Property(string Name, string DisplayName, bool IsRelated = true, int Order = 0) : IProperty
    {
        public AttributeDataType? AttributeDataType => null;
        public string Description => null;
        public string DetailContentShortKey => DisplayName[..1];
        public string IndexField => Name;
        public bool IsImage => false;
    }

    /// <summary>
    /// DisplayName is the name in upper case, for example "intents" shows as "INTENTS".
    /// </summary>
    public record Group(string Name, params IProperty[] Items) : IGroup
    {
        public string Description => null;
        public string DisplayName => Name.ToUpperInvariant();
        public IEnumerable<IProperty> Properties => Items;
        public string Tooltip => null;
    }

    /// <summary>
    /// Every category is named "journey"; the tests need only one category.
    /// </summary>
    public record Category(params IGroup[] Items) : ICategory
    {
        public string Description => null;
        public string DisplayName => "Journey";
        public IEnumerable<IGroup> Groups => Items;
        public string Name => "journey";
        public string Tooltip => null;
    }

    /// <summary>
    /// Type "process" matches the Type given to the journey test's element.
    /// </summary>
    public record ViewConfiguration(params ICategory[] Items) : IViewConfiguration
    {
        public IEnumerable<ICategory> Categories => Items;
        public string Facet => null;
        public bool IsViewer => false;
        public int Lcid => 1033;
        public string Type => "process";
    }

    /// <summary>
    /// A provider of something other than related elements.
    /// </summary>
    public class OtherDataProvider : IDataProvider
    {
        /// <summary>
        /// Reports one item, so a grouping factory meets a non-empty provider of another kind.
        /// </summary>
        public int GetCount() => 1;
        public void Configure(DataProviderConfiguration configuration) { }
    }

    /// <summary>
    /// Each call draws a fresh container id. A null versionId draws a fresh one too, while any
    /// other string, including "", is used as given. The relation string is passed twice and the
    /// type three times.
    /// </summary>
    public static RelatedElementRef Related(string name, string type, string relation, string versionId = null)
        => new(Guid.NewGuid().ToString(), versionId ?? Guid.NewGuid().ToString(), name, null, type, relation, relation, null, null, type, type, false);

    /// <summary>
    /// The property's name doubles as its display name, and it is the name a line reports as its
    /// origin property.
    /// </summary>
    public static IViewRenderInformation Info(IGroup group, string property, params RelatedElementRef[] elements)
        => new ViewRenderInformation(group, new Property(property, property), new RelatedDataProvider(elements));

    /// <summary>
    /// Loose JS interop returns default results for calls with no setup, so components can call
    /// into JS without each call being mocked.
    /// </summary>
    public static BunitContext Context()
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddLocalization();
        context.Services.ConfigureToolTipComponents();
        context.Services.ConfigureProcessJourneyComponents();
        return context;
    }
}
