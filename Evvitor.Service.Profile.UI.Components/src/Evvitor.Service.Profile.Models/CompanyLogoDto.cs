namespace Evvitor.Service.Profile.Models;

/// <summary>
/// Where the logo a company has uploaded for one of its storages is served from.
/// </summary>
public record CompanyLogoDto(string LogoUrl);
