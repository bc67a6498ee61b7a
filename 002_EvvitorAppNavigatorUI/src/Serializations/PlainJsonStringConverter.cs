using System;
using Newtonsoft.Json;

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
        // The token is expected to be a string holding JSON; any other token keeps the existing
        // value.
        var jsonString = reader.Value as string;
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
