/*
 * Converts subscription-service DTOs and user references into the UI view models, and converts a
 * subscription group back to its DTO. User ids are Guids on one side and strings on the other, and
 * Guid.Parse throws a FormatException on a malformed id. A group read from a DTO converts each of
 * its subscriptions with the element converter in this class.
 */
using System.Collections.Immutable;
using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
using Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Models;
using Evvitor.App.Navigator.UI.Utils;
using ModelsSubscription = Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService.SubscriptionDto;
using UserRef = Evvitor.App.Navigator.Models.UserRef;
using UserElement = Evvitor.App.Navigator.UI.Models.UserElement;

namespace Evvitor.App.Navigator.UI.Features.SubscriptionFeature.Extensions;

public static class SubscriptionExtensions
{
    public static SubscriptionGroupDto ToDto(this SubscriptionGroup vm)
    {
        return new SubscriptionGroupDto
        {
            Id = vm.Id.ToString(),
            FilterClauses = vm.FilterClauses.Select(x => x.Select(y => y.ContainerId).ToImmutableList()).ToImmutableList(),
            OwnerIds = vm.Owners.Select(x => x.Id.ToString()).ToImmutableList(),
            UserIds = vm.Users.Select(x => x.Id.ToString()).ToImmutableList(),
            Titles = vm.Titles
        };
    }
    
    public static UserRef ToReference(this UserDto dto)
    {
        return new UserRef
        {
            UserId = Guid.Parse(dto.Id),
            Email = dto.Email,
            Name = dto.Name,
        };
    }
    
    public static Models.User ToSubscriptionViewModel(this UserElement element)
    {
        // Names are joined with one space, so an empty last name leaves a trailing space, and the
        // initials are computed from that joined name.
        var name = element.FirstName + " " + element.LastName;
        return new Models.User
        {
            Email = element.Email,
            Name = name,
            Id = element.Id.ToString(),
            Initials = UserUtils.GetUserInitials(name),
        };
    }

    public static SubscriptionElement ToViewModel(this ModelsSubscription dto)
    {
        return new SubscriptionElement
        {
            Id = dto.Id,
            ImageUrl = dto.ImageUrl,
            ReleasedOn = dto.ReleasedOn,
            ContainerId = dto.ContainerId,
            ConsolidatedTypeName = dto.ConsolidatedTypeName,
            Attachments = dto.Attachments,
            Author = new User { Name = dto.Author.Name },
            Responsible = new User { Name = dto.Responsible.Name },
            Description = dto.Description,
            Name = dto.Name,
            State = dto.State,
            Type = dto.Type,
            TypeName = dto.TypeName,
            ValidFrom = dto.ValidFrom,
            Version = dto.Version,
            VersionId = dto.VersionId
        };
    }

    public static SubscriptionGroup ToViewModel(this SubscriptionGroupDto dto)
    {
        return new SubscriptionGroup
        {
            Id = Guid.Parse(dto.Id),
            IsInvited = dto.IsInvited,
            IsOwned = dto.IsOwned,
            IsShared = dto.IsShared,
            IsDefault = dto.IsDefault,
            Subscriptions = dto.Subscriptions.Values.Select(x => ToViewModel(x)).ToImmutableList(),
            SubscriptionCount = dto.SubscriptionCount,
            Titles = dto.Titles,
            Type = dto.Type,

        };
    }

    public static User ToViewModel(this UserRef userRef)
    {
        return new User
        {
            Id = userRef.UserId.ToString(),
            Name = userRef.FullName,
            Email = userRef.Email,
            Initials = userRef.UserInitials
        };
    }
    
    public static User ToViewModel(this UserDto userDto)
    {
        return new User
        {
            Id = userDto.Id.ToString(),
            Email = userDto.Email,
            Name = userDto.Name,
            Initials = UserUtils.GetUserInitials(userDto.Name)
        };
    }
}
