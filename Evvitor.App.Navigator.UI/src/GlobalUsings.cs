// Usings that files of the Navigator assume without naming them.
global using System.Collections.Immutable;
// Refit has an AuthorizeAttribute too; [Authorize] on the components is the ASP.NET Core one.
global using AuthorizeAttribute = Microsoft.AspNetCore.Authorization.AuthorizeAttribute;
