/*
 * Declares a holder that creates a service scope and resolves services of a requested type from
 * it.
 */
namespace Evvitor.App.Navigator.UI.Authentication;

public interface ICustomScopeHolder
{
    void CreateScope();

    T GetService<T>();
}
