/*
 * Refit HTTP client that fetches user information, with the company id placed in the request path.
 */
using Refit;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.UI.Authentication;

namespace Evvitor.App.Navigator.UI.Services;

public interface IAuthServiceApi
{
    [Get("/api/user/{companyId}")]
    Task<IApiResponse<UserDto>> GetUserInfoAsync(
        string companyId);
}
