using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Evvitor.Service.Profile.Models;
using Evvitor.Service.Profile.Models.ScopeFilter;
using Evvitor.Service.Profile.Models.StorageName;
using Evvitor.Service.Search.Client;

namespace Evvitor.Service.Profile.Client.ProfileClient;

/// <summary>
/// <see cref="IProfileClient"/> over HTTP with JSON bodies (web defaults, camelCase). The routes,
/// relative to the base address the client is registered with (the app's "/api/profile"):
/// <list type="bullet">
/// <item>GET companies/{companyId}/storages/{storageId}/scopefilter: 200 with a <see cref="ScopeFilterDto"/>, 204 when none is kept.</item>
/// <item>PUT companies/{companyId}/storages/{storageId}/scopefilter with a <see cref="CreateOrReplaceScopeFilterRequestDto"/>: 204.</item>
/// <item>GET companies/{companyId}/storages/{storageId}/logo: 200 with a <see cref="CompanyLogoDto"/>, 204 when none was uploaded.</item>
/// <item>GET companies/{companyId}/storages/{storageId}/name: 200 with a <see cref="StorageNameDto"/>, 204 when none was given.</item>
/// <item>PUT companies/{companyId}/storages/{storageId}/settings as multipart/form-data with an optional file part "logo"
/// and an optional text part "storageName": 204.</item>
/// </list>
/// The scope filter is the signed-in user's; who that is, the handler the client is registered with tells the service.
/// </summary>
internal sealed class ProfileServiceClient : IProfileClient
{
    private static readonly JsonSerializerOptions _json = new(JsonSerializerDefaults.Web);
    private readonly HttpClient _httpClient;

    public ProfileServiceClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<Result<ScopeFilterDto>> GetScopeFilterAsync(Guid storageId, string companyId)
    {
        using var response = await _httpClient.GetAsync(StorageRoute(storageId, companyId, "scopefilter"));
        return await ReadAsync<ScopeFilterDto>(response);
    }

    public async Task<Result<bool>> CreateOrReplaceScopeFilterAsync(CreateOrReplaceScopeFilterRequestDto request, Guid storageId, string companyId)
    {
        using var response = await _httpClient.PutAsJsonAsync(StorageRoute(storageId, companyId, "scopefilter"), request, _json);
        return Done(response);
    }

    public async Task<Result<CompanyLogoDto>> GetCompanyLogoAsync(Guid storageId, string companyId)
    {
        using var response = await _httpClient.GetAsync(StorageRoute(storageId, companyId, "logo"));
        return await ReadAsync<CompanyLogoDto>(response);
    }

    public async Task<Result<StorageNameDto>> GetStorageNameAsync(Guid storageId, string companyId)
    {
        using var response = await _httpClient.GetAsync(StorageRoute(storageId, companyId, "name"));
        return await ReadAsync<StorageNameDto>(response);
    }

    public async Task<Result<bool>> CreateOrReplaceStorageSettingsAsync(Guid storageId, string companyId, Stream? logo, string? storageName)
    {
        using var form = new MultipartFormDataContent();
        if (logo != null)
        {
            form.Add(new StreamContent(logo), "logo", "logo");
        }
        if (storageName != null)
        {
            form.Add(new StringContent(storageName), "storageName");
        }
        using var response = await _httpClient.PutAsync(StorageRoute(storageId, companyId, "settings"), form);
        return Done(response);
    }

    private static string StorageRoute(Guid storageId, string companyId, string resource) =>
        $"companies/{Uri.EscapeDataString(companyId)}/storages/{storageId}/{resource}";

    /// <summary>
    /// A call without an answer body: Content tells the same as Success.
    /// </summary>
    private static Result<bool> Done(HttpResponseMessage response) =>
        response.IsSuccessStatusCode
            ? new Result<bool> { Content = true, StatusCode = response.StatusCode, Success = true }
            : Result<bool>.Failed(response.ReasonPhrase, response.StatusCode);

    private static async Task<Result<T>> ReadAsync<T>(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            return Result<T>.Failed(response.ReasonPhrase, response.StatusCode);
        }
        return new Result<T>
        {
            Content = response.StatusCode == HttpStatusCode.NoContent ? default : await response.Content.ReadFromJsonAsync<T>(_json),
            StatusCode = response.StatusCode,
            Success = true,
        };
    }
}
