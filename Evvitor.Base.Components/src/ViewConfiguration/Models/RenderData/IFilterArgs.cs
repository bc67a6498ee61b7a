namespace Evvitor.Base.Components.ViewConfiguration.Models.RenderData;

/// <summary>
/// The filter a data provider is read under. No caller sets one yet (they pass null).
/// </summary>
public interface IFilterArgs
{
}
