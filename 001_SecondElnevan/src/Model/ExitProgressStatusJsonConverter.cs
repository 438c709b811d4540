/*
 * Converts ExitProgressStatus to and from JSON. Read scans the direct properties of one object
 * into Option holders, delegating state and error to the serializer, and throws a JsonException
 * when state or vtxo_id is missing or null. Write emits state and vtxo_id always and error only
 * when its Option is set, keeping the difference between an omitted and a null error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitProgressStatus" />
    /// </summary>
    public class ExitProgressStatusJsonConverter : JsonConverter<ExitProgressStatus>
    {
        /// <summary>
        /// Deserializes json to <see cref="ExitProgressStatus" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitProgressStatus Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token, used both to stop at the matching end token and to pick
            // out properties exactly one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Holders start at default, read as not present by the checks after the loop; a later
            // duplicate property replaces an earlier one.
            Option<ExitState?> state = default;
            Option<string?> vtxoId = default;
            Option<ExitError?> error = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names belonging to a nested error or state object sit deeper and are skipped by
                // this test.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "error":
                            // error is read through the serializer with the same options; whatever
                            // it returns is stored as set, while an absent error stays unset.
                            error = new Option<ExitError?>(JsonSerializer.Deserialize<ExitError>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "state":
                            // state is also read through the serializer; a null result is caught
                            // by the non-nullable check below.
                            state = new Option<ExitState?>(JsonSerializer.Deserialize<ExitState>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "vtxo_id":
                            // GetString returns null for a JSON null token and the ! only silences
                            // the compiler, so null reaches the holder and is rejected below; a
                            // number token makes GetString throw.
                            vtxoId = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // For {"vtxo_id":"a"} this throws on state before vtxo_id is looked at.
            if (!state.IsSet)
                throw new JsonException("Property is required for class ExitProgressStatus: state.");

            if (!vtxoId.IsSet)
                throw new JsonException("Property is required for class ExitProgressStatus: vtxo_id.");

            if (state.IsSet && state.Value == null)
                throw new JsonException("Property is not nullable for class ExitProgressStatus: state.");

            if (vtxoId.IsSet && vtxoId.Value == null)
                throw new JsonException("Property is not nullable for class ExitProgressStatus: vtxo_id.");

            // error is handed over as its Option, so whether it was present carries through to
            // Write.
            return new ExitProgressStatus(state.Value!, vtxoId.Value!, error);
        }

        /// <summary>
        /// Serializes a <see cref="ExitProgressStatus" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProgressStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, ExitProgressStatus exitProgressStatus, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitProgressStatus, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="ExitProgressStatus" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="exitProgressStatus"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitProgressStatus exitProgressStatus, JsonSerializerOptions jsonSerializerOptions)
        {
            // state goes through the serializer, so its JSON form depends on the converters in the
            // options; vtxo_id is written as a plain string.
            writer.WritePropertyName("state");
            JsonSerializer.Serialize(writer, exitProgressStatus.State, jsonSerializerOptions);
            writer.WriteString("vtxo_id", exitProgressStatus.VtxoId);

            // An unset error is omitted, a set null writes "error": null, and a set value is
            // serialized as a nested value.
            if (exitProgressStatus.ErrorOption.IsSet)
                if (exitProgressStatus.ErrorOption.Value != null)
                {
                    writer.WritePropertyName("error");
                    JsonSerializer.Serialize(writer, exitProgressStatus.Error, jsonSerializerOptions);
                }
                else
                    writer.WriteNull("error");
        }
    }
}
