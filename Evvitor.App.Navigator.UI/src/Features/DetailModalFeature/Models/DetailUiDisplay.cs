/*
 * Adds the data provider that supplies an entry's values to its category, group and property; the
 * second constructor takes those three from an existing DetailUiInformation.
 */
using Evvitor.Abstractions.Models.Views;
using Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models;

public record DetailUiDisplay(
    ICategory Category,
    IGroup Group,
    IProperty Property,
    IDetailDataProvider DataProvider) : DetailUiInformation(Category, Group, Property)
{
    public IDetailDataProvider DataProvider { get; init; } = DataProvider;

    public DetailUiDisplay(DetailUiInformation uiInformation, IDetailDataProvider dataProvider) :
        this(uiInformation.Category, uiInformation.Group, uiInformation.Property, dataProvider)
    {
        DataProvider = dataProvider;
    }
}
