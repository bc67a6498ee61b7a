/*
 * Maps a search-service user reference to the navigator model, passing null through.
 */
using System;
using SearchModel = Evvitor.Service.Search.Models.Documents;
using NavigatorModel = Evvitor.App.Navigator.Models;

namespace Evvitor.App.Navigator.UI.Utils;

public static class SearchExtensions
{
    public static NavigatorModel.UserRef? ToUserRef(this SearchModel.UserRef? userRef)
    {
        if (userRef == null)
        {
            return null;
        }

        return new NavigatorModel.UserRef()
        {
            Email = userRef.Email,
            Name = userRef.Name,
            UserId = Guid.TryParse(userRef.UserId, out var userId) ? userId : Guid.Empty
        };
    }
}
