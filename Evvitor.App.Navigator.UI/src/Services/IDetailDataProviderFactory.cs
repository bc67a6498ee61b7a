/*
 * Builds a detail data provider from an element's typed data, its UI information and the details
 * modal configuration. It returns the non-generic provider type.
 */
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

namespace Evvitor.App.Navigator.UI.Services;

public interface IDetailDataProviderFactory
{
    IDetailDataProvider CreateDataProvider(IDataTypeAwareElement data, DetailUiInformation uiInformation,
        DetailsModal configuration);
}
