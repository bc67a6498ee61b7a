/*
 * Builds a serializable snapshot of a user from claims. The parameterless constructor yields an
 * unauthenticated user with default name and role claim types, and that instance is shared as
 * Anonymous. The claims constructors copy the identity's authentication state and claim types,
 * keep only name-type and sub claims, and read first name, last name, email and id from the first
 * matching claims. Storages and CurrentStorage stay settable after construction.
 */
using System.Security.Claims;
using Newtonsoft.Json;

namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public record UserDto
{
    public UserDto()
    {
        IsAuthenticated = false;
        NameClaimType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name";
        RoleClaimType = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";
    }

    public UserDto(ClaimsIdentity claimsIdentity, ClaimsPrincipal claimsPrincipal, UserRole role)
    {
        IsAuthenticated = claimsIdentity.IsAuthenticated;
        NameClaimType = claimsIdentity.NameClaimType;
        RoleClaimType = claimsIdentity.RoleClaimType;

        // Claims stays null when the principal has no claims; otherwise it is a deferred LINQ
        // query yielding every name-type claim, then every sub claim.
        if (claimsPrincipal.Claims.Any())
        {
            var claims = claimsPrincipal
                .FindAll(NameClaimType)
                .Select(claim => new ClaimDto(NameClaimType, claim.Value));
            var subClaims = claimsPrincipal
                .FindAll("sub")
                .Select(claim => new ClaimDto("sub", claim.Value));
            Claims = claims.Concat(subClaims);
        }

        // Each lookup gives null when its claim is missing; Id takes only the first sub claim.
        FirstName = claimsPrincipal.FindFirst("given_name")?.Value;
        LastName = claimsPrincipal.FindFirst("family_name")?.Value;
        Email = claimsPrincipal.FindFirst("email")?.Value;
        Id = claimsPrincipal.FindFirst("sub")?.Value;
        Role = role;
    }

    public UserDto(ClaimsIdentity claimsIdentity, ClaimsPrincipal claimsPrincipal)
        : this(claimsIdentity, claimsPrincipal, UserRole.Default) { }

    public IEnumerable<ClaimDto> Claims { get; init; }

    public StorageDto CurrentStorage { get; set; }

    public string Email { get; init; }

    [JsonProperty("givenName")]
    public string FirstName { get; init; }

    /// <summary>
    /// Null parts concatenate as empty strings, so a user with neither name gives a single space.
    /// </summary>
    public string FullName => FirstName + " " + LastName;

    public string Id { get; init; }

    public bool IsAuthenticated { get; init; }

    [JsonProperty("familyName")]
    public string LastName { get; init; }

    public string NameClaimType { get; init; }

    public UserRole Role { get; init; }

    public string RoleClaimType { get; init; }

    public List<StorageDto> Storages { get; set; } = new();

    public static readonly UserDto Anonymous = new();
}
