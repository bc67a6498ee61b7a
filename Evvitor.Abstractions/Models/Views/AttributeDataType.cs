namespace Evvitor.Abstractions.Models.Views;

/// <summary>
/// The data type of an attribute property, which decides how its value is shown.
/// </summary>
public enum AttributeDataType
{
    String = 0,
    Boolean = 1,
    Time = 2,
    DateTime = 3,
    MultiLine = 4,
    HTML = 5,
    Links = 6,
    ValueArray = 7,
}
