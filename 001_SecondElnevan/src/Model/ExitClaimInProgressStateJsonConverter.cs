/*
 * Converts ExitClaimInProgressState to and from a JSON object with three members: claim_txid,
 * claimable_since and tip_height. Read walks the tokens of one object or array and keeps each
 * known top-level member in an Option, so a member that never appeared can be told apart from a
 * JSON null. It then rejects the input if any member is missing or null, and only then builds the
 * model. Write opens an object and hands the members to WriteProperties, which writes all three
 * every time.
 */
#nullable enable

using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Custom JsonConverter for the <see cref="ExitClaimInProgressState"/> class
    /// </summary>
    public class ExitClaimInProgressStateJsonConverter : JsonConverter<ExitClaimInProgressState>
    {
        /// <summary>
        /// The Reader
        /// </summary>
        /// <param name="utf8JsonReader">The <see cref="Utf8JsonReader"/></param>
        /// <param name="typeToConvert">The <see cref="Type"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override ExitClaimInProgressState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // This is the depth of the opening token. The reader finds this value's own end token,
            // and the names that belong directly to it, by comparing against this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must already sit on the first token of the value. A bare string, number
            // or null is rejected with a JsonException that has no message.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException();
            }

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> claimTxid = default;
            Option<BlockRef?> claimableSince = default;
            Option<int?> tipHeight = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Only names one level below the start count. In {"x":{"tip_height":5}} the inner
                // tip_height sits at depth 2 against a start depth of 0, so it is ignored and
                // tip_height stays unset.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // This moves onto the value. An unknown member falls to default, and the outer
                    // loop then walks past its nested tokens. If a member appears twice, the later
                    // one overwrites the earlier, so the last occurrence wins.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "claim_txid":
                            claimTxid = new Option<string?>(utf8JsonReader.GetString());
                            break;
                        case "claimable_since":
                            // The serializer reads the whole nested value with the same options
                            // and leaves the reader on its last token, ready for the next Read.
                            claimableSince = new Option<BlockRef?>(JsonSerializer.Deserialize<BlockRef>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "tip_height":
                            // A JSON null becomes a set-but-null value, which the checks below
                            // reject. GetInt32 throws if the number is fractional or outside the
                            // Int32 range.
                            tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Every presence check runs before any null check, so a missing member is reported
            // ahead of a null one.
            if (!claimTxid.IsSet)
                throw new JsonException("Property is required for class ExitClaimInProgressState: claim_txid.");

            if (!claimableSince.IsSet)
                throw new JsonException("Property is required for class ExitClaimInProgressState: claimable_since.");

            if (!tipHeight.IsSet)
                throw new JsonException("Property is required for class ExitClaimInProgressState: tip_height.");

            if (claimTxid.IsSet && claimTxid.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimInProgressState: claim_txid.");

            if (claimableSince.IsSet && claimableSince.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimInProgressState: claimable_since.");

            if (tipHeight.IsSet && tipHeight.Value == null)
                throw new JsonException("Property is not nullable for class ExitClaimInProgressState: tip_height.");

            // Each member is known to be present and non-null here, so the null-forgiving
            // operators only unwrap. The double Value turns the int? held in the Option into an
            // int.
            return new ExitClaimInProgressState(claimTxid.Value!, claimableSince.Value!, tipHeight.Value!.Value!);
        }

        /// <summary>
        /// The Writer
        /// </summary>
        /// <param name="writer">The <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitClaimInProgressState">The <see cref="ExitClaimInProgressState"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        public override void Write(Utf8JsonWriter writer, ExitClaimInProgressState exitClaimInProgressState, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, exitClaimInProgressState, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The WriteProperties
        /// </summary>
        /// <param name="writer">The <see cref="Utf8JsonWriter"/></param>
        /// <param name="exitClaimInProgressState">The <see cref="ExitClaimInProgressState"/></param>
        /// <param name="jsonSerializerOptions">The <see cref="JsonSerializerOptions"/></param>
        public void WriteProperties(Utf8JsonWriter writer, ExitClaimInProgressState exitClaimInProgressState, JsonSerializerOptions jsonSerializerOptions)
        {
            // This writes the members without enclosing braces, so it only works between
            // WriteStartObject and WriteEndObject, as Write arranges.
            writer.WriteString("claim_txid", exitClaimInProgressState.ClaimTxid);
            writer.WritePropertyName("claimable_since");
            JsonSerializer.Serialize(writer, exitClaimInProgressState.ClaimableSince, jsonSerializerOptions);
            writer.WriteNumber("tip_height", exitClaimInProgressState.TipHeight);
        }
    }
}
