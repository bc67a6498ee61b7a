using System.ComponentModel.DataAnnotations;
using Evvitor.App.Navigator.Models;
using System.Text.Json.Serialization;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// Core identity and type data every journal element carries.
/// </summary>
public interface IHasEssentialElementInformation : INavigationElement, IIsIdentifiable
{
    /// <summary>
    ///     The type of the element based on the BPMN taxonomy
    /// </summary>
    public string BpmnType { get; init; }

    /// <summary>
    /// May be null until the consolidated type has been resolved and assigned.
    /// </summary>
    public ConsolidatedType? ConsolidatedType
    {
        get; set;
    }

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
