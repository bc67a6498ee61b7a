/*
 * Carries a company's id and name, which can also be set and read under the names CompanyShortName
 * and CompanyName.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects;

public class CompanyDto
{
    public CompanyDto(string id, string name)
    {
            Id = id;
            Name = name;
    }
    /// <summary>
    /// CompanyName and CompanyShortName have no storage of their own. An initializer that sets both
    /// an alias and Name (or Id) keeps whichever value is assigned last.
    /// </summary>
    public string CompanyName { get => Name; init => Name = value; }
    public string CompanyShortName { get => Id; init => Id = value; }
    public string Id { get;  init; }
    public string Name { get; init; }
}
