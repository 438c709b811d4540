/*
 * Turns a JSON object with five nested fee sections into a FeeSchedule and writes one back out, as
 * a System.Text.Json converter. Read walks the tokens of one object. It hands each recognised
 * top-level property's value to JsonSerializer.Deserialize with the caller's options and stores
 * the result in an Option. After the closing token, it checks that all five were present and
 * non-null, then calls the constructor. Write opens an object and delegates the five name/value
 * pairs to WriteProperties, which emits them in a fixed order.
 */
using Second.Elnevan.Client;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Custom JsonConverter for the FeeSchedule class
    /// </summary>
    public class FeeScheduleJsonConverter : JsonConverter<FeeSchedule>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public FeeScheduleJsonConverter()
        {
        }

        /// <summary>
        /// Returns a FeeSchedule from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        public override FeeSchedule Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; used both to find the matching closing token and to pick
            // out only direct child properties, which sit exactly one level deeper.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // The reader must sit on the value's first token; a bare string, number or literal is
            // rejected with an empty JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each slot stays at its default, which the IsSet checks below treat as absent, until
            // its property is read; a repeated property overwrites the earlier value.
            Option<BoardFees> board = default;
            Option<LightningReceiveFees> lightningReceive = default;
            Option<LightningSendFees> lightningSend = default;
            Option<OffboardFees> offboard = default;
            Option<RefreshFees> refresh = default;

            while (utf8JsonReader.Read())
            {
                // Only a closing token at the starting depth ends the object; closing tokens of
                // nested values are deeper and fall through. If the input runs out first, Read
                // returns false and control goes straight to the required checks.
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Example: for {"board":{...},"x":{"refresh":{...}}} the outer depth is 0, so
                // board at depth 1 is captured while refresh inside x, at depth 2, is passed over.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "board":
                            // Deserialize consumes the whole nested value and leaves the reader on
                            // its last token, so the next loop Read moves on to the following
                            // sibling.
                            board = new Option<BoardFees>(JsonSerializer.Deserialize<BoardFees>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "lightning_receive":
                            lightningReceive = new Option<LightningReceiveFees>(JsonSerializer.Deserialize<LightningReceiveFees>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "lightning_send":
                            lightningSend = new Option<LightningSendFees>(JsonSerializer.Deserialize<LightningSendFees>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "offboard":
                            offboard = new Option<OffboardFees>(JsonSerializer.Deserialize<OffboardFees>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "refresh":
                            refresh = new Option<RefreshFees>(JsonSerializer.Deserialize<RefreshFees>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }
            // Presence is checked for all five before nullness, so a missing property reports
            // "required" while an explicit JSON null reports "not nullable".
            if (!board.IsSet)
                throw new JsonException("Property is required for class FeeSchedule: board.");

            if (!lightningReceive.IsSet)
                throw new JsonException("Property is required for class FeeSchedule: lightning_receive.");

            if (!lightningSend.IsSet)
                throw new JsonException("Property is required for class FeeSchedule: lightning_send.");

            if (!offboard.IsSet)
                throw new JsonException("Property is required for class FeeSchedule: offboard.");

            if (!refresh.IsSet)
                throw new JsonException("Property is required for class FeeSchedule: refresh.");

            // A JSON null value deserializes to null but still marks the Option as set, which is
            // the case these checks catch.
            if (board.IsSet && board.Value == null)
                throw new JsonException("Property is not nullable for class FeeSchedule: board.");

            if (lightningReceive.IsSet && lightningReceive.Value == null)
                throw new JsonException("Property is not nullable for class FeeSchedule: lightning_receive.");

            if (lightningSend.IsSet && lightningSend.Value == null)
                throw new JsonException("Property is not nullable for class FeeSchedule: lightning_send.");

            if (offboard.IsSet && offboard.Value == null)
                throw new JsonException("Property is not nullable for class FeeSchedule: offboard.");

            if (refresh.IsSet && refresh.Value == null)
                throw new JsonException("Property is not nullable for class FeeSchedule: refresh.");

            // All five values are non-null by this point, so the null-forgiving operators only
            // silence the compiler.
            return new FeeSchedule(board.Value!, lightningReceive.Value!, lightningSend.Value!, offboard.Value!, refresh.Value!);
        }

        /// <summary>
        /// Serializes a FeeSchedule
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="feeSchedule"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, FeeSchedule feeSchedule, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, feeSchedule, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of FeeSchedule
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="feeSchedule"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, FeeSchedule feeSchedule, JsonSerializerOptions jsonSerializerOptions)
        {
            // Every property is written because all five are required; values go through
            // JsonSerializer with the same options used for reading.
            writer.WritePropertyName("board");
            JsonSerializer.Serialize(writer, feeSchedule.Board, jsonSerializerOptions);
            writer.WritePropertyName("lightning_receive");
            JsonSerializer.Serialize(writer, feeSchedule.LightningReceive, jsonSerializerOptions);
            writer.WritePropertyName("lightning_send");
            JsonSerializer.Serialize(writer, feeSchedule.LightningSend, jsonSerializerOptions);
            writer.WritePropertyName("offboard");
            JsonSerializer.Serialize(writer, feeSchedule.Offboard, jsonSerializerOptions);
            writer.WritePropertyName("refresh");
            JsonSerializer.Serialize(writer, feeSchedule.Refresh, jsonSerializerOptions);
        }
    }
}
