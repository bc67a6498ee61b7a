/*
 * Adds no behavior; only its distinct type sets it apart from DefaultDataProvider.
 */
namespace Evvitor.App.Navigator.UI.Features.DetailModalFeature.Models.Data;

public record MultiLineDataProvider : DefaultDataProvider
{
    public MultiLineDataProvider(string value, DetailUiInformation uiInformation)
        : base(value, uiInformation)
    {
    }

}
