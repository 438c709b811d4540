/*
 * Converts ExitClaimedState, which holds a block reference, a tip height and a transaction id, to
 * and from JSON. Read steps through the tokens of one object and picks up its three direct
 * properties. It builds the state only after confirming that each one was present and non-null,
 * and it reads the block through JsonSerializer with the caller's options. Write emits an object
 * whose members WriteProperties writes in the fixed order block, tip_height, txid.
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
    /// A Json converter for type <see cref="ExitClaimedState" />
    /// </summary>
    public class ExitClaimedStateJsonConverter : JsonConverter<ExitClaimedState>
    {
        /// <inheritdoc/>
        public override ExitClaimedState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Starting depth, used to match the closing token and to take only the names one level
            // inside.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<BlockRef?> block = default;
            Option<int?> tipHeight = default;
            Option<string?> txid = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Property names deeper than one level, as in the nested object of an unknown
                // property, fail this check and are passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "block":
                            block = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            // A JSON null keeps the option set but empty. Numbers outside the int
                            // range make GetInt32 throw, so a tip height above 2147483647 cannot
                            // be read.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "txid":
                            // GetString yields null for a JSON null, which is rejected below, and
                            // it throws for non-string tokens.
                            txid = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        default:
                            break;
                    }
                }
            }

            // The missing checks for all three properties run before the null checks, so {"txid":
            // null} reports the missing block first.
            if (!block.IsSet)
                throw new JsonException("Property is required for class ExitClaimedState: block.");

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitClaimedState: tip_height.");

            if (!txid.IsSet)
                throw new JsonException("Property is required for class ExitClaimedState: txid.");

            if (block.IsSet && block.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimedState: block.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimedState: tip_height.");

            if (txid.IsSet && txid.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimedState: txid.");

            return new ExitClaimedState(block.Value!, tipHeight.Value!.Value, txid.Value!);
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, ExitClaimedState exitClaimedState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitClaimedState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <inheritdoc/>
        public void WriteProperties(Utf8JsonWriter writer, ExitClaimedState exitClaimedState, JsonSerializerOptions jsonSerializerOptions)
        {
            // The block is written under its name by the nested serializer, so its shape follows
            // whatever BlockRef converter the options hold.
            writer.WritePropertyName("block");
            JsonSerializer.Serialize(writer, exitClaimedState.Block, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitClaimedState.TipHeight);
            // Txid goes through WriteString, which writes a JSON null when the string is null.
            writer.WriteString("txid", exitClaimedState.Txid);
        }
    }
}
