/*
 * Element whose property values are read by name and converted to a requested type. HasValue
 * checks whether a property is present before it is read. Related elements and attachments are
 * looked up separately by relation name.
 */
using System.Collections.Generic;
using Evvitor.Service.Search.Models.Documents;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public interface IDataTypeAwareElement
{
    T GetValue<T>(string propertyName, string? dataPropertyName = null);
    bool HasValue(string propertyName);

    List<RelatedElementRef> GetRelatedElements(string relationName);
    List<LinkRef> GetAttachments(string propertyName, string relationName);
}
