/*
 * Date helpers that return the local date and convert a nullable date to storage time.
 */
namespace Evvitor.App.Navigator.UI.Services;

public interface IDateService
{
    DateTime GetLocalDate();
    DateTime? ToStorageTime(DateTime? dateTime);
}
