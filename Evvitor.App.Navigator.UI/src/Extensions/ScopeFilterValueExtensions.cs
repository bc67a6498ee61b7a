/*
 * Flattens and counts the values in a ScopeFilterValueDto, where IsEmpty is defined through Count.
 * All five collections must be non-null, since each is read without a check.
 */
using System.Collections.Generic;
using System.Linq;
using Evvitor.Service.Profile.Models.ScopeFilter;

namespace Evvitor.App.Navigator.UI.Extensions;

public static class ScopeFilterValueExtensions
{
    public static List<string> AllElements(this ScopeFilterValueDto dto)
    {
        var filterValues = new List<string>();
        filterValues.AddRange(dto.Tags.Select(x => x.ToString()).ToList());
        filterValues.AddRange(dto.Organizations.Select(x => x.ToString()).ToList());
        filterValues.AddRange(dto.Locations.Select(x => x.ToString()).ToList());
        filterValues.AddRange(dto.States.ToList());
        filterValues.AddRange(dto.Roles.Select(x => x.ToString()).ToList());
        
        return filterValues;
    }

    public static int Count(this ScopeFilterValueDto dto)
    {
        // The flag counts as one unless it is exactly false, so null or true adds 1; with 2 tags,
        // 1 role and a null flag the result is 4. Count can therefore exceed the length of
        // AllElements by one, and IsEmpty holds only when every list is empty and the flag is
        // false.
        return dto.Tags.Count + dto.Organizations.Count + dto.Locations.Count + dto.States.Count + dto.Roles.Count + (dto.ShowOnlyValidObjects != false ? 1 : 0);
    }

    public static bool IsEmpty(this ScopeFilterValueDto dto)
    {
        return dto.Count() == 0;
    }
}
