/*
 * Converts PresignedExitPackage to and from JSON by hand with System.Text.Json. Read walks the
 * tokens of one object and picks out the child, exit and vtxo_id members at its top level. It
 * hands the two nested members to JsonSerializer with the same options, then rejects the result if
 * any of the three is missing or null. Write opens an object and delegates to WriteProperties,
 * which emits the three members in a fixed order, so the member-writing part can also be used
 * inside an object opened by another writer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A JsonConverter for type <see cref="PresignedExitPackage" />
    /// </summary>
    public class PresignedExitPackageJsonConverter : JsonConverter<PresignedExitPackage>
    {
        /// <summary>
        /// Deserializes json to <see cref="PresignedExitPackage" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override PresignedExitPackage Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // Depth of the opening token; the loop ends on the closing token at this same depth,
            // and only property names one level deeper count as members of this object.
            int currentDepth = utf8JsonReader.CurrentDepth;

            // An array start is accepted as well as an object start; any other token, such as a
            // bare string or null, fails with an empty JsonException.
            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            // Option records whether a member was seen at all, separately from whether its value
            // was null, so the checks after the loop can report missing and null members with
            // different messages.
            Option<PresignedExitChildInfo?> child = default;
            Option<TransactionInfo?> exit = default;
            Option<string?> vtxoId = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names nested inside a member's value sit deeper and are passed over here, which
                // is what lets the default branch ignore unknown members without skipping their
                // values explicitly.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    // Moves from the name to the value's first token; the nested Deserialize calls
                    // then consume the whole value and leave the reader on its last token.
                    utf8JsonReader.Read();

                    // A member repeated in the input overwrites the earlier value, so the last
                    // occurrence wins.
                    switch (propertyName)
                    {
                        case "child":
                            child = new Option<PresignedExitChildInfo?>(JsonSerializer.Deserialize<PresignedExitChildInfo>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "exit":
                            exit = new Option<TransactionInfo?>(JsonSerializer.Deserialize<TransactionInfo>(ref utf8JsonReader, jsonSerializerOptions));
                            break;
                        case "vtxo_id":
                            // GetString returns null for a JSON null, which the nullability check
                            // below rejects; a number or other non-string token makes GetString
                            // throw.
                            vtxoId = new Option<string?>(utf8JsonReader.GetString());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Missing checks run before null checks: {"child":null} with exit and vtxo_id present
            // fails on child as not nullable, while leaving child out fails on it as required.
            if (!child.IsSet)
                throw new JsonException("Property is required for class PresignedExitPackage: child.");

            if (!exit.IsSet)
                throw new JsonException("Property is required for class PresignedExitPackage: exit.");

            if (!vtxoId.IsSet)
                throw new JsonException("Property is required for class PresignedExitPackage: vtxo_id.");

            if (child.IsSet && child.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitPackage: child.");

            if (exit.IsSet && exit.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitPackage: exit.");

            if (vtxoId.IsSet && vtxoId.Value == null)
                throw new JsonException("Property is not nullable for class PresignedExitPackage: vtxo_id.");

            // Every value was checked non-null above, so the null-forgiving operators hold.
            return new PresignedExitPackage(child.Value!, exit.Value!, vtxoId.Value!);
        }

        /// <summary>
        /// Serializes a <see cref="PresignedExitPackage" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitPackage"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, PresignedExitPackage presignedExitPackage, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // The braces come from this method; WriteProperties writes only the members.
            WriteProperties(writer, presignedExitPackage, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="PresignedExitPackage" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="presignedExitPackage"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, PresignedExitPackage presignedExitPackage, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WritePropertyName("child");
            // Child and Exit go through JsonSerializer with the caller's options, so whatever
            // converters those options hold for their types shape the nested output.
            JsonSerializer.Serialize(writer, presignedExitPackage.Child, jsonSerializerOptions);
            writer.WritePropertyName("exit");
            JsonSerializer.Serialize(writer, presignedExitPackage.Exit, jsonSerializerOptions);
            // WriteString writes a JSON null if VtxoId is null, and Read would then reject that
            // output.
            writer.WriteString("vtxo_id", presignedExitPackage.VtxoId);
        }
    }
}
