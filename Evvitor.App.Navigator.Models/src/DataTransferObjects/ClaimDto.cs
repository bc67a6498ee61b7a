/*
 * Holds one claim as a type and value pair of strings, set at construction and changeable
 * afterwards.
 */
namespace Evvitor.App.Navigator.Models.DataTransferObjects
{
    public class ClaimDto
    {
        public ClaimDto(string type, string value)
        {
            Type = type;
            Value = value;
        }

        public string Type { get; set; }
        public string Value { get; set; }
    }
}
