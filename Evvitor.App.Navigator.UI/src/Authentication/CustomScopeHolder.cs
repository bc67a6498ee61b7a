/*
 * Holds one DI scope created on demand; CreateScope must run before GetService because _scope is
 * null until then, and each later call replaces the held scope.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Evvitor.App.Navigator.UI.Authentication;

public class CustomScopeHolder : ICustomScopeHolder
{
    private readonly IServiceScopeFactory _scopeFactory;
    private IServiceScope _scope;

    public CustomScopeHolder(IServiceScopeFactory scopeFactory)
    {
        _scopeFactory = scopeFactory;
    }

    public void CreateScope() => _scope = _scopeFactory.CreateScope();

    public T GetService<T>() => _scope.ServiceProvider.GetRequiredService<T>();
}
