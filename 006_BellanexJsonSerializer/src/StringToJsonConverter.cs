/*
 * Writes a string property as embedded JSON when its text parses as JSON, and as an ordinary
 * string otherwise. It is write-only and leaves reading to the default handling.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bellanex.JsonSerializer
{
    public class StringToJsonConverter : JsonConverter
    {
        /// <inheritdoc />
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        /// <inheritdoc />
        public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            var isParsedJson = false;
            if (value != null)
                try
                {
                    // Parsing finishes before anything is written, so text that fails, such as
                    // abc, leaves the writer untouched and falls through to WriteValue. The text
                    // "123" parses and is written as the number 123.
                    using (var reader2 = JToken.Parse((string) value).CreateReader())
                    {
                        writer.WriteToken(reader2);
                    }

                    isParsedJson = true;
                }
                catch
                {
                    // ignored
                }

            if (isParsedJson == false)
                writer.WriteValue((string) value);
        }

        /// <inheritdoc />
        public override bool CanRead => false;

        /// <inheritdoc />
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            Newtonsoft.Json.JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
