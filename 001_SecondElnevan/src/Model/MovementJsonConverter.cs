/*
 * Converts Movement to and from JSON by hand. Read scans the top-level keys of one object into
 * Option holders, reading nested lists, destinations, status, subsystem, time and metadata through
 * JsonSerializer with the caller's options. It then requires every key except metadata to be
 * present and non-null before calling the constructor. Write emits the required keys in a fixed
 * order, writes status through MovementStatusValueConverter, and writes metadata only when its
 * Option is set. Metadata is passed through as the Option itself, so a payload with no metadata
 * key is written back without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using Second.Elnevan.Model;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="Movement" />
    /// </summary>
    public class MovementJsonConverter : JsonConverter<Movement>
    {
        /// <summary>
        /// Returns a Movement from the Json object
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override Movement Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token. A key counts as this object's own only when it sits
            // exactly one level deeper, and the loop stops at a closing token back at this depth.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            {
                // Any other starting token, such as a bare number or string, is rejected with no
                // message.
                throw new JsonException();
            }

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Each holder starts as default and is replaced only when its key is seen. The IsSet
            // checks after the loop rely on that to detect missing keys.
            Option<long?> effectiveBalanceSat = default;
            Option<List<string>> exitedVtxos = default;
            Option<int?> id = default;
            Option<List<string>> inputVtxos = default;
            Option<long?> intendedBalanceSat = default;
            Option<long?> offchainFeeSat = default;
            Option<List<string>> outputVtxos = default;
            Option<List<MovementDestination>> receivedOn = default;
            Option<List<MovementDestination>> sentTo = default;
            Option<MovementStatus?> status = default;
            Option<MovementSubsystem> subsystem = default;
            Option<MovementTimestamp> time = default;
            Option<Dictionary<string, Object>> metadata = default;

            // Unknown keys are not skipped explicitly. Their value tokens are read by later
            // iterations, and the depth tests stop nested keys or closing tokens from being
            // mistaken for this object's.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // An array is accepted as a start, but it holds no keys one level down. Nothing is
                // captured, and the first required check throws.
                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string propertyName = utf8JsonReader.GetString();
                    // Moves from the key to its value, so each case below starts on the value
                    // token.
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "effective_balance_sat":
                            // GetInt64 throws on a string or a number outside the long range. A
                            // JSON null becomes a set-but-null entry for the nullability checks,
                            // and a repeated key keeps the last value seen.
                            effectiveBalanceSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "exited_vtxos":
                            // Deserializing through the ref reader consumes the whole array and
                            // leaves the reader on its closing token, so the loop resumes after
                            // the value.
                            exitedVtxos = new Option<List<string>>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "id":
                            // GetInt32 throws for 3000000000, which exceeds int range. A negative
                            // id such as -1 is accepted here, because nothing in this method runs
                            // Movement's validation.
                            id = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        case "input_vtxos":
                            inputVtxos = new Option<List<string>>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "intended_balance_sat":
                            intendedBalanceSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "offchain_fee_sat":
                            // The fee is read as any long. A value of -5 passes this method even
                            // though the Movement validation rejects negatives.
                            offchainFeeSat = new Option<long?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (long?)null : utf8JsonReader.GetInt64());
                            break;
                        case "output_vtxos":
                            outputVtxos = new Option<List<string>>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "received_on":
                            // Elements are read with the same options, so any MovementDestination
                            // converter registered there applies to each entry.
                            receivedOn = new Option<List<MovementDestination>>(JsonSerializer.Deserialize<List<MovementDestination>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "sent_to":
                            sentTo = new Option<List<MovementDestination>>(JsonSerializer.Deserialize<List<MovementDestination>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "status":
                            // Status is read as a nullable enum, so a null result can reach the
                            // not-nullable check below. It is not unwrapped here.
                            status = new Option<MovementStatus?>(JsonSerializer.Deserialize<MovementStatus?>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "subsystem":
                            subsystem = new Option<MovementSubsystem>(JsonSerializer.Deserialize<MovementSubsystem>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "time":
                            time = new Option<MovementTimestamp>(JsonSerializer.Deserialize<MovementTimestamp>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "metadata":
                            // Metadata has no required or nullability check below. It may be
                            // absent, null, or an object whose values are read as the serializer's
                            // default representation for Object.
                            metadata = new Option<Dictionary<string, Object>>(JsonSerializer.Deserialize<Dictionary<string, Object>>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        default:
                            break;
                    }
                }
            }

            // Every presence check runs before any nullability check. For example, a payload with
            // "id": null and no "time" key reports the missing time first.
            if (!effectiveBalanceSat.IsSet)
                throw new JsonException("Property is required for class Movement: effective_balance_sat.");

            if (!exitedVtxos.IsSet)
                throw new JsonException("Property is required for class Movement: exited_vtxos.");

            if (!id.IsSet)
                throw new JsonException("Property is required for class Movement: id.");

            if (!inputVtxos.IsSet)
                throw new JsonException("Property is required for class Movement: input_vtxos.");

            if (!intendedBalanceSat.IsSet)
                throw new JsonException("Property is required for class Movement: intended_balance_sat.");

            if (!offchainFeeSat.IsSet)
                throw new JsonException("Property is required for class Movement: offchain_fee_sat.");

            if (!outputVtxos.IsSet)
                throw new JsonException("Property is required for class Movement: output_vtxos.");

            if (!receivedOn.IsSet)
                throw new JsonException("Property is required for class Movement: received_on.");

            if (!sentTo.IsSet)
                throw new JsonException("Property is required for class Movement: sent_to.");

            if (!status.IsSet)
                throw new JsonException("Property is required for class Movement: status.");

            if (!subsystem.IsSet)
                throw new JsonException("Property is required for class Movement: subsystem.");

            if (!time.IsSet)
                throw new JsonException("Property is required for class Movement: time.");

            // Keys present with a JSON null are rejected here, one message per key, in the same
            // order as the presence checks.
            if (effectiveBalanceSat.IsSet && effectiveBalanceSat.Value == null)
                throw new JsonException("Property is not nullable for class Movement: effective_balance_sat.");

            if (exitedVtxos.IsSet && exitedVtxos.Value == null)
                throw new JsonException("Property is not nullable for class Movement: exited_vtxos.");

            if (id.IsSet && id.Value == null)
                throw new JsonException("Property is not nullable for class Movement: id.");

            if (inputVtxos.IsSet && inputVtxos.Value == null)
                throw new JsonException("Property is not nullable for class Movement: input_vtxos.");

            if (intendedBalanceSat.IsSet && intendedBalanceSat.Value == null)
                throw new JsonException("Property is not nullable for class Movement: intended_balance_sat.");

            if (offchainFeeSat.IsSet && offchainFeeSat.Value == null)
                throw new JsonException("Property is not nullable for class Movement: offchain_fee_sat.");

            if (outputVtxos.IsSet && outputVtxos.Value == null)
                throw new JsonException("Property is not nullable for class Movement: output_vtxos.");

            if (receivedOn.IsSet && receivedOn.Value == null)
                throw new JsonException("Property is not nullable for class Movement: received_on.");

            if (sentTo.IsSet && sentTo.Value == null)
                throw new JsonException("Property is not nullable for class Movement: sent_to.");

            if (status.IsSet && status.Value == null)
                throw new JsonException("Property is not nullable for class Movement: status.");

            if (subsystem.IsSet && subsystem.Value == null)
                throw new JsonException("Property is not nullable for class Movement: subsystem.");

            if (time.IsSet && time.Value == null)
                throw new JsonException("Property is not nullable for class Movement: time.");

            // The checks above ensure every value type holds a value, so each double .Value unwrap
            // succeeds. Metadata is passed as the Option so the object keeps whether the key was
            // present.
            return new Movement(effectiveBalanceSat.Value.Value, exitedVtxos.Value, id.Value.Value, inputVtxos.Value, intendedBalanceSat.Value.Value, offchainFeeSat.Value.Value, outputVtxos.Value, receivedOn.Value, sentTo.Value, status.Value.Value, subsystem.Value, time.Value, metadata);
        }

        /// <summary>
        /// Serializes a Movement
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movement"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, Movement movement, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // WriteProperties emits only the pairs, without braces, so it has to run between the
            // start and end calls.
            WriteProperties(writer, movement, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of Movement
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="movement"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, Movement movement, JsonSerializerOptions jsonSerializerOptions)
        {
            // Required values are written unconditionally, in this order. Lists are written
            // through the serializer, so a null list would come out as JSON null and fail this
            // converter's own Read.
            writer.WriteNumber("effective_balance_sat", movement.EffectiveBalanceSat);
            writer.WritePropertyName("exited_vtxos");
            JsonSerializer.Serialize(writer, movement.ExitedVtxos, jsonSerializerOptions);
            writer.WriteNumber("id", movement.Id);
            writer.WritePropertyName("input_vtxos");
            JsonSerializer.Serialize(writer, movement.InputVtxos, jsonSerializerOptions);
            writer.WriteNumber("intended_balance_sat", movement.IntendedBalanceSat);
            writer.WriteNumber("offchain_fee_sat", movement.OffchainFeeSat);
            writer.WritePropertyName("output_vtxos");
            JsonSerializer.Serialize(writer, movement.OutputVtxos, jsonSerializerOptions);
            writer.WritePropertyName("received_on");
            JsonSerializer.Serialize(writer, movement.ReceivedOn, jsonSerializerOptions);
            writer.WritePropertyName("sent_to");
            JsonSerializer.Serialize(writer, movement.SentTo, jsonSerializerOptions);
            // Status goes through the value converter rather than the options. For example,
            // Successful becomes "successful", and any enum value other than the four named ones
            // throws NotImplementedException.
            string statusRawValue = MovementStatusValueConverter.ToJsonValue(movement.Status);
            writer.WriteString("status", statusRawValue);
            writer.WritePropertyName("subsystem");
            JsonSerializer.Serialize(writer, movement.Subsystem, jsonSerializerOptions);
            writer.WritePropertyName("time");
            JsonSerializer.Serialize(writer, movement.Time, jsonSerializerOptions);
            // Metadata has three outcomes. If the Option is unset, the key is omitted; if it is
            // set to null, "metadata": null is written; otherwise the dictionary is serialized.
            if (movement.MetadataOption.IsSet)
            {
                if (movement.MetadataOption.Value == null)
                    writer.WriteNull("metadata");
                else
                {
                    writer.WritePropertyName("metadata");
                    JsonSerializer.Serialize(writer, movement.Metadata, jsonSerializerOptions);
                }
            }
        }
    }
}
