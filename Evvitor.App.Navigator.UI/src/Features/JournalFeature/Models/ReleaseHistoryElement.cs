using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Models;

/// <summary>
/// Represents an element that contains information about a specific release or version history.
/// </summary>
/// <param name="Author">
/// The User object of the original author of the element.
/// </param>
/// <param name="BpmnType">
/// The BpmnType of the element, i.e. Task for a Task in the BPM.
/// </param>
/// <param name="ChangedOn">
/// The DateTime representing when the element was last changed.
/// </param>
/// <param name="CreatedOn">
/// The DateTime representing when the element was created.
/// </param>
/// <param name="ImageUrl">
/// The URL of the element's image, if any.
/// </param>
/// <param name="Name">
/// The name of the element.
/// </param>
/// <param name="QualityManagers">
/// Users who are responsible for the quality of the element.
/// </param>
/// <param name="ReasonForRevision">
/// The reason provided for the revision of the element.
/// </param>
/// <param name="ReleasedOn">
/// The DateTime representing when the element was released.
/// </param>
/// <param name="Responsible">
/// The top-most responsible User of the element.
/// </param>
/// <param name="State">
/// The current state of the element released, Draft or Released.
/// </param>
/// <param name="Type">
/// The type of the element, i.e. "core.BPMN", "core.Element", etc.
/// </param>
/// <param name="TypeName">
/// The name of the type, i.e. "Element", "BPM Task", etc.
/// </param>
/// <param name="TypeOfChange">
/// A list of strings representing the types of changes made to the element.
/// </param>
/// <param name="ValidFrom">
/// The DateTime representing when the element became valid.
/// </param>
/// <param name="Version">
/// The version number of the element.
/// </param>
/// <param name="VersionId">
/// The unique identifier for the specific version.
/// </param>
public record ReleaseHistoryElement
{
    /// <summary>
    /// The User object of the original author of the element.
    /// </summary>
    public User Author { get; init; }

    /// <summary>
    /// The BpmnType of the element, i.e. Task for a Task in the BPM.
    /// </summary>
    public string BpmnType { get; init; }

    /// <summary>
    /// The DateTime representing when the element was last changed.
    /// </summary>
    public DateTime? ChangedOn { get; init; }

    /// <summary>
    /// The DateTime representing when the element was created.
    /// </summary>
    public DateTime? CreatedOn { get; init; }

    /// <summary>
    /// The URL of the element's image, if any.
    /// </summary>
    public string ImageUrl { get; init; }

    /// <summary>
    /// The name of the element.
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// Users who are responsible for the quality of the element.
    /// </summary>
    public IEnumerable<User> QualityManagers { get; init; } = Enumerable.Empty<User>();

    /// <summary>
    /// The reason provided for the revision of the element.
    /// </summary>
    public string ReasonForRevision { get; init; }

    /// <summary>
    /// The DateTime representing when the element was released.
    /// </summary>
    public DateTime? ReleasedOn { get; init; }

    /// <summary>
    /// The top-most responsible User of the element.
    /// </summary>
    public User Responsible { get; init; }

    /// <summary>
    /// The current state of the element released, Draft or Released.
    /// </summary>
    public string State { get; init; }

    /// <summary>
    /// The type of the element, i.e. "core.BPMN", "core.Element", etc.
    /// </summary>
    public string Type { get; init; }

    /// <summary>
    /// The name of the type, i.e. "Element", "BPM Task", etc.
    /// </summary>
    public string TypeName { get; init; }

    /// <summary>
    /// A list of strings representing the types of changes made to the element.
    /// </summary>
    public IEnumerable<string> TypeOfChange { get; init; }

    /// <summary>
    /// The DateTime representing when the element became valid.
    /// </summary>
    public DateTime? ValidFrom { get; init; }

    /// <summary>
    /// The version number of the element.
    /// </summary>
    public string Version { get; init; }

    /// <summary>
    /// The unique identifier for the specific version.
    /// </summary>
    public Guid VersionId { get; init; }
}
