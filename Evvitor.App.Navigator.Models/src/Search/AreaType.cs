namespace Evvitor.App.Navigator.Models.Search;

public enum AreaType
{
    /// <summary>
    /// Values are implicit, so Area is zero and the default.
    /// </summary>
    Area,
    /// <summary>
    /// The Navigator's name for the area filter.
    /// </summary>
    Default = Area,
    Facet,
    Unset,
    RelatedToParentElement
}
