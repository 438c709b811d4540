/*
 * Converts PresignedExitStatusOneOf, the fully-signed variant, to and from JSON. Read scans the
 * top-level members of one object for fee_info, type and exited_in_wave. The first two are
 * required and non-null, while exited_in_wave is optional and reaches the constructor as its
 * Option, so absent and null stay distinct. WriteProperties emits the members without braces, so a
 * containing converter can inline them, and writes exited_in_wave only when it was set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A JsonConverter for type <see cref="PresignedExitStatusOneOf" />
    /// </summary>
    public class PresignedExitStatusOneOfJsonConverter : JsonConverter<PresignedExitStatusOneOf>
    {
        /// <summary>
        /// Deserializes json to <see cref="PresignedExitStatusOneOf" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override PresignedExitStatusOneOf Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; it marks where the object ends and which member names
            // belong to it.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // Objects and arrays pass; any other token fails with an empty JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each Option starts unset and becomes set when its member appears, even with a null
            // value.
            Option<FeeInfo?> feeInfo = default;
            Option<PresignedExitStatusOneOf.TypeEnum?> type = default;
            Option<int?> exitedInWave = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the start count, so members inside fee_info or inside
                // unknown values are not mistaken for this object's own.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "fee_info":
                            // fee_info is parsed by JsonSerializer with the same options, which
                            // consumes the whole nested value and leaves the reader on its last
                            // token.
                            feeInfo = new Option<FeeInfo?>(JsonSerializer.Deserialize<FeeInfo>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "type":
                            string? typeRawValue = utf8JsonReader.GetString();
                            // A JSON null type leaves the option unset, so it is reported below as
                            // missing, not as null.
                            if (typeRawValue != null)
                            {
                                PresignedExitStatusOneOf.TypeEnum? typeValue = PresignedExitStatusOneOf.TypeEnumFromStringOrDefault(typeRawValue);
                                // Only fully-signed maps to a value; partially-signed or any other
                                // string throws, which keeps the other variants' objects from
                                // reading as this one.
                                if (typeValue == null)
                                    throw new JsonException();
                                type = new Option<PresignedExitStatusOneOf.TypeEnum?>(typeValue);
                            }
                            break;
                        case "exited_in_wave":
                            // No check follows for exited_in_wave: absent stays unset, null stays
                            // set with a null value, and GetInt32 throws on a non-number or an
                            // out-of-range number; a negative number is accepted here and only
                            // flagged by the model's Validate.
                            exitedInWave = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            if (!feeInfo.IsSet)
                throw new JsonException("Property is required for class PresignedExitStatusOneOf: fee_info.");

            if (!type.IsSet)
                throw new JsonException("Property is required for class PresignedExitStatusOneOf: type.");

            if (feeInfo.IsSet && feeInfo.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitStatusOneOf: fee_info.");

            if (type.IsSet && type.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitStatusOneOf: type.");

            // exitedInWave is passed as the Option itself, not its value, so the model keeps
            // whether the member was present.
            return new PresignedExitStatusOneOf(feeInfo.Value!, type.Value!.Value!, exitedInWave);
        }

        /// <summary>
        /// Serializes a <see cref="PresignedExitStatusOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitStatusOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PresignedExitStatusOneOf presignedExitStatusOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, presignedExitStatusOneOf, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PresignedExitStatusOneOf" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitStatusOneOf"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PresignedExitStatusOneOf presignedExitStatusOneOf, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("fee_info");
            // FeeInfo is written through JsonSerializer with the caller's options.
            JsonSerializer.Serialize(writer, presignedExitStatusOneOf.FeeInfo, jsonSerializerOptions);
            var typeRawValue = PresignedExitStatusOneOf.TypeEnumToJsonValue(presignedExitStatusOneOf.Type);
            writer.WriteString("type", typeRawValue);
            // Three cases: unset writes nothing, set to null writes "exited_in_wave": null, and
            // set to 5 writes "exited_in_wave": 5, which mirrors the three states Read can
            // produce.
            if (presignedExitStatusOneOf.ExitedInWaveOption.IsSet)
                if (presignedExitStatusOneOf.ExitedInWaveOption.Value != null)
                    writer.WriteNumber("exited_in_wave", presignedExitStatusOneOf.ExitedInWaveOption.Value.Value);
                else
                    writer.WriteNull("exited_in_wave");
        }
    }
}
