using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evvitor.App.Navigator.UI.Serializations;

public class PlainJsonStringConverter : JsonConverter
{
    /// <summary>
    /// Applies to any type, so it is meant to be attached to specific members rather than
    /// registered globally.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
        return true;
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // The token is either a string holding JSON or the embedded JSON itself; a null token keeps
        // the existing value.
        var jsonString = reader.TokenType == JsonToken.String
            ? reader.Value as string
            : reader.TokenType == JsonToken.Null
                ? null
                : JToken.Load(reader).ToString(Formatting.None);
        return jsonString == null
            ? existingValue
            : JsonConvert.DeserializeObject(jsonString, objectType) ?? existingValue;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        // Written raw, so the value appears as embedded JSON rather than as a quoted string.
        writer.WriteRawValue(JsonConvert.SerializeObject(value));
    }
}
