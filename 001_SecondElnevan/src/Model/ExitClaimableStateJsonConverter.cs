/*
 * Converts ExitClaimableState to and from JSON, including two nested BlockRef values. Read
 * collects the direct properties "claimable_since", "tip_height" and "last_scanned_block", and it
 * reads each block reference through JsonSerializer with the caller's options, so whatever
 * BlockRef converter those options hold is used. The first two properties must be present and
 * non-null, while the last is passed to the constructor as an option. Write wraps WriteProperties
 * in braces, and WriteProperties serializes the blocks the same way, writing the last scanned
 * block only when its option is set.
 */
using System;
using Second.Elnevan.Client;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="ExitClaimableState" />
    /// </summary>
    public class ExitClaimableStateJsonConverter : JsonConverter<ExitClaimableState>
    {
        /// <inheritdoc/>
        public override ExitClaimableState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<BlockRef?> claimableSince = default;
            Option<int?> tipHeight = default;
            // Optional: this stays unset when the property is missing, and no check below rejects
            // that.
            Option<BlockRef?> lastScannedBlock = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claimable_since":
                            // Deserialize consumes the whole nested object and leaves the reader
                            // on its closing token, so the loop resumes after it. A JSON null
                            // yields null, which the not-nullable check rejects.
                            claimableSince = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "last_scanned_block":
                            // A JSON null here becomes a set option holding null, which Write
                            // later emits as an explicit null rather than omitting the property.
                            lastScannedBlock = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // All missing-property checks run before any null check, so input lacking
            // claimable_since fails on that even if tip_height is null.
            if (!claimableSince.IsSet)
                throw new JsonException("Property is required for class ExitClaimableState: claimable_since.");

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitClaimableState: tip_height.");

            if (claimableSince.IsSet && claimableSince.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimableState: claimable_since.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimableState: tip_height.");

            return new ExitClaimableState(claimableSince.Value!, tipHeight.Value!.Value, lastScannedBlock);
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, ExitClaimableState exitClaimableState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitClaimableState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <inheritdoc/>
        public void WriteProperties(Utf8JsonWriter writer, ExitClaimableState exitClaimableState, JsonSerializerOptions jsonSerializerOptions)
        {
            // The property name is written first so that the nested serializer writes only the
            // value.
            writer.WritePropertyName("claimable_since");
            JsonSerializer.Serialize(writer, exitClaimableState.ClaimableSince, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitClaimableState.TipHeight);

            // Unset omits last_scanned_block, set to null writes it as null, and set to a block
            // serializes it as a nested value.
            if (exitClaimableState.LastScannedBlockOption.IsSet)
                if (exitClaimableState.LastScannedBlockOption.Value != null)
                {
                    writer.WritePropertyName("last_scanned_block");
                    JsonSerializer.Serialize(writer, exitClaimableState.LastScannedBlock, jsonSerializerOptions);
                }
                else
                    writer.WriteNull("last_scanned_block");
        }
    }
}
