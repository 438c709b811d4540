/*
 * Maps a block reference between JSON and the model, with a required string "hash" and a required
 * 32-bit "height". Read walks the tokens of one object, keeps only its direct properties, records
 * which of the two it has seen, then throws JsonException if either is missing or null. Write
 * emits an object with the same two names, so its output can be read back by Read.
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
    /// A Json converter for type <see cref="BlockRef" />
    /// </summary>
    public class BlockRefJsonConverter : JsonConverter<BlockRef>
    {
        /// <summary>
        /// Deserializes json to <see cref="BlockRef" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override BlockRef Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            // The depth of the opening token is the reference used to spot this object's end and
            // its own property names.
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            Option<string?> hash = default;
            // Height is held as nullable so that a JSON null can be recorded and rejected with a
            // clear message instead of failing inside the reader.
            Option<int?> height = default;

            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                // Names deeper than one level, such as those inside an unknown property's object
                // value, fail this test and are ignored.
                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    string? propertyName = utf8JsonReader.GetString();
                    utf8JsonReader.Read();

                    switch (propertyName)
                    {
                        case "hash":
                            hash = new Option<string?>(utf8JsonReader.GetString()!);
                            break;
                        case "height":
                            // For example 800000 gives 800000 and null gives a null height. A
                            // value such as 3000000000, which does not fit in an int, or a string
                            // value makes GetInt32 throw.
                            height = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                            break;
                        default:
                            break;
                    }
                }
            }

            // Each presence check runs before the null checks, so an object lacking "hash" fails
            // on that even if "height" is null.
            if (!hash.IsSet)
                throw new JsonException("Property is required for class BlockRef: hash.");

            if (!height.IsSet)
                throw new JsonException("Property is required for class BlockRef: height.");

            if (hash.IsSet && hash.Value == null)
                throw new JsonException("Property is not nullable for class BlockRef: hash.");

            if (height.IsSet && height.Value == null)
                throw new JsonException("Property is not nullable for class BlockRef: height.");

            // Both values are known to be non-null here, so the nullable height is safely
            // unwrapped.
            return new BlockRef(hash.Value!, height.Value!.Value);
        }

        /// <summary>
        /// Serializes a <see cref="BlockRef" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="blockRef"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, BlockRef blockRef, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            WriteProperties(writer, blockRef, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="BlockRef" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="blockRef"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, BlockRef blockRef, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteString("hash", blockRef.Hash);
            // Height is written as a plain JSON number, which matches the number token that Read
            // expects.
            writer.WriteNumber("height", blockRef.Height);
        }
    }
}
