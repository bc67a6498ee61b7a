using System.Globalization;
using System.Reflection;

namespace Evvitor.Base.Caching;

/// <summary>
/// A proxy of an interface that answers asynchronous calls from the CachingService. Only methods
/// that return Task&lt;T&gt; and take nothing but strings, numbers, booleans, enums or nulls are
/// cached, keyed by method and arguments (lookups such as a base URL, cultures or a view
/// configuration); every other call goes straight to the wrapped instance.
/// </summary>
public class CachedInterceptor : DispatchProxy
{
    private static readonly MethodInfo _getOrAddMethod =
        typeof(CachedInterceptor).GetMethod(nameof(GetOrAddAsync), BindingFlags.NonPublic | BindingFlags.Instance)!;

    private CachingService _cachingService;
    private object _target;

    public static T Create<T>(T target, CachingService cachingService) where T : class
    {
        ArgumentNullException.ThrowIfNull(target);
        ArgumentNullException.ThrowIfNull(cachingService);

        var proxy = Create<T, CachedInterceptor>();
        var interceptor = (CachedInterceptor)(object)proxy;
        interceptor._target = target;
        interceptor._cachingService = cachingService;
        return proxy;
    }

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        ArgumentNullException.ThrowIfNull(targetMethod);
        args ??= [];

        var returnType = targetMethod.ReturnType;
        if (!returnType.IsGenericType || returnType.GetGenericTypeDefinition() != typeof(Task<>) || !args.All(IsKeyPart))
        {
            return InvokeTarget(targetMethod, args);
        }

        var key = $"{targetMethod.DeclaringType?.FullName}.{targetMethod}({string.Join(",", args.Select(FormatKeyPart))})";
        return _getOrAddMethod.MakeGenericMethod(returnType.GetGenericArguments()[0]).Invoke(this, [key, targetMethod, args]);
    }

    private Task<TResult> GetOrAddAsync<TResult>(string key, MethodInfo targetMethod, object?[] args)
        => _cachingService.GetOrAddAsync(key, () => (Task<TResult>)InvokeTarget(targetMethod, args)!);

    private object? InvokeTarget(MethodInfo targetMethod, object?[] args)
    {
        try
        {
            return targetMethod.Invoke(_target, args);
        }
        catch (TargetInvocationException exception) when (exception.InnerException is not null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(exception.InnerException);
            throw;
        }
    }

    private static bool IsKeyPart(object? arg)
        => arg is null or string || arg.GetType().IsPrimitive || arg.GetType().IsEnum;

    /// <summary>
    /// Strings are quoted with their length so that no two argument lists give the same key.
    /// </summary>
    private static string FormatKeyPart(object? arg)
        => arg switch
        {
            null => "null",
            string text => $"{text.Length}:\"{text}\"",
            _ => Convert.ToString(arg, CultureInfo.InvariantCulture)!,
        };
}
