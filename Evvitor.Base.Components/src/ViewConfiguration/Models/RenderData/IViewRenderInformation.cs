using Evvitor.Abstractions.Models.Views;
using Evvitor.Base.Components.ViewConfiguration.Models.DataProvider;

namespace Evvitor.Base.Components.ViewConfiguration.Models.RenderData;

/// <summary>
/// One property of a view configuration group together with the element data it shows.
/// </summary>
public interface IViewRenderInformation
{
    IGroup Group { get; }
    IProperty Property { get; }
    IDataProvider DataProvider { get; }
}

/// <summary>
/// Plain <see cref="IViewRenderInformation"/>.
/// </summary>
public record ViewRenderInformation(IGroup Group, IProperty Property, IDataProvider DataProvider) : IViewRenderInformation;
