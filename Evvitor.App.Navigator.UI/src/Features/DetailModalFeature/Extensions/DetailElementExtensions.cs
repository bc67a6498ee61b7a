/*
 * Maps element models from several features onto one MinimalDetailElement, so the detail modal can
 * handle them all through IDetailElement. The sources are journey relations and dictionaries,
 * graphics, journey content, UI elements, relations, subscriptions and any IHasFullInformation. It
 * also maps journal and full detail elements to UiElement. Every mapping copies the shared name
 * and type fields. The mappings differ in where ElementId comes from and in whether BpmnType is
 * carried over. The UiElement mappings start from UiElement.Empty and replace only the fields they
 * list.
 */
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.GraphicFeature.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Utils;
using Evvitor.Base.Components.ProcessJourney.Models;
using Evvitor.Base.Components.ViewConfiguration.Models;
using Evvitor.Service.Search.Models.Documents;
using ProcessJourneyContentElement = Evvitor.App.Navigator.UI.Features.JourneyFeature.Models.ProcessJourneyContentElement;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Extensions;

public static class DetailElementExtensions
{
    /// <summary>
    /// ElementId prefers the version. If VersionId is Guid.Empty and ContainerId is C, the result's
    /// ElementId is C; any other VersionId is used instead of the container.
    /// </summary>
    public static IDetailElement ToDetailElement(this ProcessJourneyRelationElement element)
    {
        return new MinimalDetailElement
        {
            BpmnType = element.BpmnType,
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            ElementId = element.VersionId != Guid.Empty ? element.VersionId : element.ContainerId,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName
        };
    }

    /// <summary>
    /// Chooses ElementId the same way as the relation overload: version first, then container.
    /// </summary>
    public static IDetailElement ToDetailElement(this ProcessJourneyElementDictionary element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = element.VersionId != Guid.Empty ? element.VersionId : element.ContainerId,
            BpmnType = element.BpmnType
        };
    }
    
    /// <summary>
    /// Graphic elements already carry an ElementId, so it is copied unchanged.
    /// </summary>
    public static IDetailElement ToDetailElement(this GraphicElement element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = element.ElementId,
            BpmnType = element.BpmnType
        };
    }

    public static IDetailElement ToDetailElement(this ProcessJourneyContentElement element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = element.ElementId,
            BpmnType = element.BpmnType
        };
    }

    public static IDetailElement ToDetailElement(this UiElement element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = element.ElementId,
            BpmnType = element.BpmnType
        };
    }

    public static IDetailElement ToDetailElement(this GraphicsDetailElement element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = element.ElementId,
            BpmnType = element.BpmnType
        };
    }

    /// <summary>
    /// No BpmnType is set here, so the result keeps MinimalDetailElement's default for it.
    /// </summary>
    public static IDetailElement ToDetailElement(this RelationBase element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = element.ElementId
        };
    }

    /// <summary>
    /// Guid.Parse reads the string VersionId. It throws FormatException for text that is not a GUID
    /// and ArgumentNullException for null. BpmnType is not set.
    /// </summary>
    public static IDetailElement ToDetailElement(this SubscriptionElement element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = Guid.Parse(element.VersionId)
        };
    }

    /// <summary>
    /// Interface overload usable for any implementing type; ElementId and BpmnType are copied
    /// directly.
    /// </summary>
    public static IDetailElement ToDetailElement(this IHasFullInformation element)
    {
        return new MinimalDetailElement
        {
            ConsolidatedTypeName = element.ConsolidatedTypeName,
            Name = element.Name,
            Type = element.Type,
            TypeName = element.TypeName,
            ElementId = element.ElementId,
            BpmnType = element.BpmnType
        };
    }

    /// <summary>
    /// Starts from UiElement.Empty, so unlisted fields keep its values. ConsolidatedTypeName is
    /// filled from the journal's TypeName, and BpmnType is not set.
    /// </summary>
    public static UiElement ToUiElement(this JournalElement element)
    {
        return UiElement.Empty with
        {
            ContainerId = element.ContainerId,
            VersionId = element.VersionId,
            Name = element.Name,
            Description = element.Description,
            Type = element.Type,
            ConsolidatedTypeName = element.TypeName,
            Author = element.Author.ToUserRef(),
            Responsible = element.Responsible.ToUserRef(),
            Url = element.Url
        };
    }

    /// <summary>
    /// Unlike the journal mapping, Author and Responsible use null-conditional calls, so a missing
    /// author or responsible person yields null and ToUserRef is not called. BpmnType is carried
    /// over, and ConsolidatedTypeName again comes from TypeName.
    /// </summary>
    public static UiElement ToUiElement(this IFullDetailElement element)
    {
        return UiElement.Empty with
        {
            ContainerId = element.ContainerId,
            VersionId = element.VersionId,
            Name = element.Name,
            Description = element.Description,
            Type = element.Type,
            ConsolidatedTypeName = element.TypeName,
            Author = element.Author?.ToUserRef(),
            Responsible = element.Responsible?.ToUserRef(),
            Url = element.Url,
            BpmnType = element.BpmnType
        };
    }
}
