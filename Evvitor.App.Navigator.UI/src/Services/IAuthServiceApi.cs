/*
 * Refit client contract that fetches a user profile: a POST under the user route, with the company
 * id sent as a query parameter, returning a wrapped UserDto.
 */
#nullable disable
using Microsoft.Extensions.Logging;
using Refit;
using Evvitor.App.Navigator.Models.Configuration;
using Evvitor.App.Navigator.Models.DataTransferObjects;

using System.Net.Http.Json;
using Evvitor.App.Navigator.UI.Pages;

namespace Evvitor.App.Navigator.UI.Services;

public interface IAuthServiceApi
{
    [Post(Urls.User + "/profileInfo")]
    Task<IApiResponse<UserDto>> GetUserInfoAsync([Query] string companyId);
}
