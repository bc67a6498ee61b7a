/*
 * Before forwarding, stamps each request with "company-id" and "tenant-id" headers, then hands it
 * to the AuthorizedHandler path. Each value is taken from the navigation service first and, only
 * if blank, from an ITenantAccessor resolved through the custom scope holder. An anonymous user
 * gets a local 401 and a still-missing value gets a local 400; neither reaches the network. An
 * accepted request goes through base.SendAsync, which checks authentication again and handles
 * server 401s with storage cleanup and a login redirect.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.Extensions.Logging;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Authentication;

public class HeaderVerifiedHandler : AuthorizedHandler
{
    private readonly ICustomScopeHolder _customScopeHolder;

    public HeaderVerifiedHandler(BackendAuthenticationStateProvider authenticationStateProvider,
        ILocalStorageService localStorageService, ILogger<AuthorizedHandler> logger,
        INavigationService navigationService, ICustomScopeHolder customScopeHolder)
        : base(authenticationStateProvider, localStorageService, logger, navigationService)
    {
        _customScopeHolder = customScopeHolder;
    }


    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        try
        {
            // Configuration Handler
            InnerHandler ??= new HttpClientHandler();

            var authState = await _authenticationStateProvider.GetAuthenticationStateAsync();

            if (!authState.User!.Identity!.IsAuthenticated)
            {
                // Returned directly, so unlike the base path no local-storage cleanup or SignIn
                // redirect runs for this case.
                return new HttpResponseMessage(HttpStatusCode.Unauthorized) {RequestMessage = request};
            }


            if (!TryExtendRequestHeader(request, out var validifiedRequest))
            {
                return new HttpResponseMessage(HttpStatusCode.BadRequest)
                {
                    Content = new StringContent("Request aborted due to mandatory missing request headers."),
                    RequestMessage = request
                };
            }

            return await base.SendAsync(validifiedRequest, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error sending validated request");
            throw;
        }
    }

    /// <summary>
    /// Headers.Add on an existing key would add a second value, so removing first leaves exactly
    /// one value.
    /// </summary>
    private HttpRequestMessage SubstituteHeaderValue(HttpRequestMessage request, string key, string value)
    {
        request.Headers.Remove(key);
        request.Headers.Add(key, value);
        return request;
    }

    /// <summary>
    /// The out value is always the same request instance, modified in place; false means a header
    /// value could not be found.
    /// </summary>
    private bool TryExtendRequestHeader(HttpRequestMessage request, out HttpRequestMessage validifiedRequest)
    {
        validifiedRequest = request;

        // via URL
        var companyShortName = _navigationService.GetCompanyShortName();
        var tenantId = _navigationService.GetTenantId(forceCheckUri: false);
        if (string.IsNullOrWhiteSpace(companyShortName) || string.IsNullOrWhiteSpace(tenantId))
        {
            // via Scope
            var scope = _customScopeHolder.GetService<ITenantAccessor>();

            // Only blank values are filled: if the URL gives company "acme" but no tenant, the
            // company stays "acme" and the tenant comes from the scoped accessor.
            companyShortName = string.IsNullOrWhiteSpace(companyShortName) ? scope.CompanyId : companyShortName;
            tenantId = string.IsNullOrWhiteSpace(tenantId) ? scope.TenantId : tenantId;
        }

        // Still blank after the fallback means the caller receives the 400 response.
        if (string.IsNullOrWhiteSpace(companyShortName) || string.IsNullOrWhiteSpace(tenantId))
        {
            return false;
        }

        // Both branches end with exactly one header value, whether or not the caller had already
        // set it.
        if (!validifiedRequest.Headers.Contains("company-id"))
        {
            validifiedRequest.Headers.Add("company-id", companyShortName);
        }
        else
        {
            validifiedRequest = SubstituteHeaderValue(request, "company-id", companyShortName);
        }

        if (!validifiedRequest.Headers.Contains("tenant-id"))
        {
            validifiedRequest.Headers.Add("tenant-id", tenantId);
        }
        else
        {
            validifiedRequest = SubstituteHeaderValue(request, "tenant-id", tenantId);
        }

        return true;
    }
}
