/*
 * Json.NET converter that writes string values into the output verbatim instead of as quoted JSON
 * strings. It only writes: CanRead is false and ReadJson throws.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;


namespace syncom
{
    /// <summary>
    /// Convertit un XML format Syncom en JSON.
    /// </summary>
    public class RawJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The text goes out unescaped, so a string holding {"a":1} becomes a JSON object, not
            // a quoted string.
            writer.WriteRawValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(string).IsAssignableFrom(objectType);
        }


      


        public override bool CanRead
        {
            get { return false; }
        }
    }
}
