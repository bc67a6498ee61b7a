using System;
using System.Collections.Generic;
using System.Linq;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.Base.Components.ProcessJourney.Extensions;

internal static class ModelExtensions
{
    /// <summary>
    /// Gets element id (version id or container id)
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns>Id</returns>
    public static Guid GetElementId(this RelatedElementRef element)
    {
        // Version id takes precedence; the container id is only consulted when the version id does
        // not parse.
        bool isParsed = Guid.TryParse(element.VersionId, out Guid id);

        //if there is no version try with container id
        if (isParsed)
        {
            return id;
        }
        // If neither id parses, the result is Guid.Empty, so such elements all share one key and
        // only the first is kept by callers.
        isParsed = Guid.TryParse(element.ContainerId, out Guid containerId);
        return containerId;
    }

    /// <summary>
    /// Gets element id (version id or container id)
    /// </summary>
    /// <param name="element">Process journey element.</param>
    /// <returns>Id</returns>
    public static Guid GetElementId(this IProcessJourneyContentElement element)
    {
        // Guid.Empty marks a missing version, mirroring the string-based overload above.
        return element.VersionId == Guid.Empty
            ? element.ContainerId
            : element.VersionId;
    }

    /// <summary>
    /// Sorts the sequence to match with the provided id sequence
    /// </summary>
    /// <typeparam name="TId">The type of the identifier.</typeparam>
    /// <typeparam name="T">The type of the t.</typeparam>
    /// <param name="source">The source.</param>
    /// <param name="order">The order.</param>
    /// <param name="idSelector">The identifier selector.</param>
    public static IOrderedEnumerable<T> OrderBySequence<T, TId>(
        this IEnumerable<T> source, IEnumerable<TId> order, Func<T, TId> idSelector)
    {
        // The constant key keeps the existing order; OrderBy is stable, so this only produces the
        // IOrderedEnumerable return type.
        return source.OrderBySequenceInternal(order, idSelector).OrderBy(_ => 1);
    }

    public static ProcessJourneyRelationElement ToProcessJourneyRelationElement(
        this IProcessJourneyContentElement element)
    {
        return new ProcessJourneyRelationElement()
        {
            AggregatedLinks = element.AggregatedLinks,
            BpmnType = element.BpmnType,
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            ContainerId = element.ContainerId,
            Description = element.Description,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            VersionId = element.VersionId
        };
    }

    /// <summary>
    /// Sorts the sequence to match with the provided id sequence
    /// </summary>
    private static IEnumerable<T> OrderBySequenceInternal<T, TId>(
        this IEnumerable<T> source, IEnumerable<TId> order, Func<T, TId> idSelector)
    {
        // GroupJoin over the order yields the source items in the order's sequence; items whose id
        // is not in the order are left out.
        return order.GroupJoin(
            source,
            y => y,
            x => idSelector(x),
            (y, result) => result).SelectMany(x => x);
    }
}
