using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Client
{
    /// <summary>
    /// Formatter for 'DateOnly?' properties in an OpenAPI spec.
    /// </summary>
    public class DateOnlyNullableJsonConverter : JsonConverter<DateOnly?>
    {
        /// <summary>
        /// The format used to write the value.
        /// </summary>
        private const string Format = "yyyy'-'MM'-'dd";

        /// <summary>
        /// Returns a DateOnly? from the Json object
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override DateOnly? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
                return null;

            return DateOnly.Parse(reader.GetString()!, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the DateOnly? to the json writer
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="options"></param>
        public override void Write(Utf8JsonWriter writer, DateOnly? value, JsonSerializerOptions options)
        {
            if (value == null)
                writer.WriteNullValue();
            else
                writer.WriteStringValue(value.Value.ToString(Format, CultureInfo.InvariantCulture));
        }
    }
}
