using System.ComponentModel.DataAnnotations;
using Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

/// <summary>
///     Holds the details of an element. Contains interfaces for all BPMN types.
/// </summary>
public interface IDetailElement : INavigationElement
{
    /// <summary>
    ///     The type of the element based on the BPMN taxonomy
    /// </summary>
    public string BpmnType { get; init; }

    /// <summary>
    ///     The consolidated type name
    /// </summary>
    public string ConsolidatedTypeName { get; init; }

    /// <summary>
    ///     The name of the element
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    ///     The type of the element defined by the administrator
    /// </summary>
    public string Type { get; init; }

    /// <summary>
    ///     The type name of the element
    /// </summary>
    public string TypeName { get; init; }
}
