/*
 * Builds the display provider for one property of an element, choosing it by whether the property
 * is related, an image, or by its attribute data type. For a related property, every related
 * element is checked to pick one of three list providers. For other properties, the value is read
 * under the property's index field and wrapped in a type-specific provider. The injected date
 * service, the only state held, converts date and time values before they are shown. A non-related
 * provider that holds no item under the default filter is discarded, so the caller receives null
 * instead.
 */
using Evvitor.Service.Search.Models.Documents;
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public class DetailDataProviderFactory : IDetailDataProviderFactory
{
    private readonly IDateService _dateService;

    public DetailDataProviderFactory(IDateService dateService)
    {
        _dateService = dateService;
    }

    /// <summary>
    /// The order matters because the user check wins over the tag check. TrueForAll is true for an
    /// empty list, so an empty relation list yields a UsersListDataProvider.
    /// </summary>
    private static IDetailDataProvider GetRelatedDataProvider(List<RelatedElementRef> data, DetailUiInformation uiInformation,
        DetailsModal configuration)
    {
        if (data.TrueForAll(x => Constants.IsUserType(x.Type)))
        {
            return new UsersListDataProvider(data, uiInformation);
        }

        if (data.TrueForAll(x => configuration.RelationsAsTagsProperties.Contains(x.Relation)))
        {
            return new RelatedTagDataProvider(data, uiInformation);
        }

        return new RelatedDataProvider(data, uiInformation);
    }

    public IDetailDataProvider? CreateDataProvider(IDataTypeAwareElement data, DetailUiInformation uiInformation, DetailsModal configuration)
    {
        IDetailDataProvider? detailDataProvider;

        IProperty kvp = uiInformation.Property;
        string key = kvp.IndexField;
        string propertyName = kvp.Name;

        // Related properties skip the value check because their elements come from
        // GetRelatedElements rather than from the index field.
        if (!data.HasValue(key) && !kvp.IsRelated)
        {
            return null;
        }

        if (kvp.IsRelated)
        {
            // Returned directly, so related providers never go through the empty-count check
            // below.
            return GetRelatedDataProvider(data.GetRelatedElements(propertyName), uiInformation, configuration);
        }

        if (kvp.IsImage)
        {
            detailDataProvider = new ImageUrlProvider(data.GetValue<string>(key, propertyName), uiInformation);
        }
        else if (kvp.AttributeDataType == AttributeDataType.Boolean)
        {
            detailDataProvider = new BooleanDataProvider(data.GetValue<bool?>(key, propertyName), uiInformation);
        }
        else if (kvp.AttributeDataType is AttributeDataType.Time or AttributeDataType.DateTime)
        {
            // Yields null when the value is missing or when the date service cannot convert it.
            detailDataProvider = CreateConvertedDateTimeDataProvider(data, uiInformation, key, propertyName);
        }
        else if (kvp.AttributeDataType == AttributeDataType.MultiLine)
        {
            detailDataProvider = new MultiLineDataProvider(data.GetValue<string>(key, propertyName), uiInformation);
        }
        else if (kvp.AttributeDataType == AttributeDataType.HTML)
        {
            detailDataProvider = new HtmlDataProvider(data.GetValue<string>(key, propertyName), uiInformation);
        }
        else if (kvp.AttributeDataType == AttributeDataType.Links)
        {
            detailDataProvider = new LinksDataProvider(data.GetAttachments(key, propertyName), uiInformation);
        }
        else if (kvp.AttributeDataType == AttributeDataType.ValueArray)
        {
            // Arrays are flattened to one comma-separated string, so ["red", "blue"] becomes "red,
            // blue", while a null array gives a null value.
            detailDataProvider = new DefaultDataProvider(data.GetValue<string[]>(key, propertyName) is null ? null : string.Join(", ", data.GetValue<string[]>(key, null)), uiInformation);
        }
        else
        {
            detailDataProvider = new DefaultDataProvider(data.GetValue<string>(key, propertyName), uiInformation);
        }

        if (detailDataProvider is null)
        {
            return null;
        }

        // Calling GetCount with no filter reports whether anything would be displayed; zero means
        // the value is empty or blank.
        if (detailDataProvider!.GetCount() == 0)
        {
            return null;
        }

        return detailDataProvider;
    }

    /// <summary>
    /// The value is converted through ToStorageTime and rendered with ToShortDateString, which uses
    /// the current culture's short date pattern and keeps only the date part. If either step
    /// returns null, no provider is created.
    /// </summary>
    private IDetailDataProvider? CreateConvertedDateTimeDataProvider(IDataTypeAwareElement data, DetailUiInformation uiInformation, string key,
        string? propertyName)
    {
        DateTime? originalValue = data.GetValue<DateTime?>(key, propertyName);
        if (originalValue is null) return null;
        DateTime? convertedValue = _dateService.ToStorageTime(originalValue);
        if (convertedValue is null) return null;

        return new DefaultDataProvider(convertedValue.Value.ToShortDateString(), uiInformation);
    }
}
