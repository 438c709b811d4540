/*
 * Converts VtxoStateInfo, a holder of four alternative shapes, to and from one flat JSON object.
 * Read tries to parse the object as each of the four shapes using copies of the reader. It then
 * advances the real reader past the object and wraps the first shape that produced a value,
 * checked in declaration order. Write opens one object and has each present shape's own converter
 * write its fields into it, so no nested object appears.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model
{
    /// <summary>
    /// A Json converter for type <see cref="VtxoStateInfo" />
    /// </summary>
    public class VtxoStateInfoJsonConverter : JsonConverter<VtxoStateInfo>
    {
        /// <summary>
        /// Deserializes json to <see cref="VtxoStateInfo" />
        /// </summary>
        /// <param name="utf8JsonReader"></param>
        /// <param name="typeToConvert"></param>
        /// <param name="jsonSerializerOptions"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public override VtxoStateInfo Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
        {
            int currentDepth = utf8JsonReader.CurrentDepth;

            if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
                throw new JsonException();

            JsonTokenType startingTokenType = utf8JsonReader.TokenType;

            VtxoStateInfoOneOf? vtxoStateInfoOneOf = null;
            VtxoStateInfoOneOf1? vtxoStateInfoOneOf1 = null;
            VtxoStateInfoOneOf2? vtxoStateInfoOneOf2 = null;
            VtxoStateInfoOneOf3? vtxoStateInfoOneOf3 = null;

            // Utf8JsonReader is a struct, so this copy scans ahead while the original stays on the
            // opening token for the attempts below.
            Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;
            while (utf8JsonReaderOneOf.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderOneOf.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderOneOf.CurrentDepth)
                    break;

                // The attempts fire once per top-level key, and each starts from a copy of the
                // untouched original reader. Every round therefore parses the whole object again,
                // and the last round's out values are the ones kept; an object with no keys, such
                // as {}, makes no attempt.
                if (utf8JsonReaderOneOf.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderOneOf.CurrentDepth - 1)
                {
                    Utf8JsonReader utf8JsonReaderVtxoStateInfoOneOf = utf8JsonReader;
                    // Whatever each attempt leaves in its out variable is all that is kept; the
                    // null checks after the second loop decide between the four.
                    ClientUtils.TryDeserialize<VtxoStateInfoOneOf>(ref utf8JsonReaderVtxoStateInfoOneOf, jsonSerializerOptions, out vtxoStateInfoOneOf);

                    Utf8JsonReader utf8JsonReaderVtxoStateInfoOneOf1 = utf8JsonReader;
                    ClientUtils.TryDeserialize<VtxoStateInfoOneOf1>(ref utf8JsonReaderVtxoStateInfoOneOf1, jsonSerializerOptions, out vtxoStateInfoOneOf1);

                    Utf8JsonReader utf8JsonReaderVtxoStateInfoOneOf2 = utf8JsonReader;
                    ClientUtils.TryDeserialize<VtxoStateInfoOneOf2>(ref utf8JsonReaderVtxoStateInfoOneOf2, jsonSerializerOptions, out vtxoStateInfoOneOf2);

                    Utf8JsonReader utf8JsonReaderVtxoStateInfoOneOf3 = utf8JsonReader;
                    ClientUtils.TryDeserialize<VtxoStateInfoOneOf3>(ref utf8JsonReaderVtxoStateInfoOneOf3, jsonSerializerOptions, out vtxoStateInfoOneOf3);
                }
            }

            // This pass only moves the real reader to the closing token, as a converter must,
            // reading each key and stepping onto its value without storing anything.
            while (utf8JsonReader.Read())
            {
                if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
                    break;

                if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
                {
                    utf8JsonReader.GetString();
                    utf8JsonReader.Read();
                }
            }

            // The first non-null candidate wins in this fixed order, so if both OneOf1 and OneOf3
            // parsed, the result holds only OneOf1.
            if (vtxoStateInfoOneOf != null)
                return new VtxoStateInfo(vtxoStateInfoOneOf);

            if (vtxoStateInfoOneOf1 != null)
                return new VtxoStateInfo(vtxoStateInfoOneOf1);

            if (vtxoStateInfoOneOf2 != null)
                return new VtxoStateInfo(vtxoStateInfoOneOf2);

            if (vtxoStateInfoOneOf3 != null)
                return new VtxoStateInfo(vtxoStateInfoOneOf3);

            // Reached when no candidate produced a value, which includes {} since it triggers no
            // attempts.
            throw new JsonException();
        }

        /// <summary>
        /// Serializes a <see cref="VtxoStateInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoStateInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public override void Write(Utf8JsonWriter writer, VtxoStateInfo vtxoStateInfo, JsonSerializerOptions jsonSerializerOptions)
        {
            writer.WriteStartObject();

            // Each set member is written by the first converter in the options whose CanConvert
            // accepts its runtime type. That converter must be the matching member converter or
            // the cast fails, and no match at all makes First throw.
            if (vtxoStateInfo.VtxoStateInfoOneOf != null)
            {
                VtxoStateInfoOneOfJsonConverter vtxoStateInfoOneOfJsonConverter = (VtxoStateInfoOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(vtxoStateInfo.VtxoStateInfoOneOf.GetType()));
                // WriteProperties writes only the member's fields, so they land inside the object
                // opened above rather than in one of their own.
                vtxoStateInfoOneOfJsonConverter.WriteProperties(writer, vtxoStateInfo.VtxoStateInfoOneOf, jsonSerializerOptions);
            }

            // Members are checked one by one rather than as alternatives, so an instance with two
            // members set through the public setters writes both sets of fields into the same
            // object.
            if (vtxoStateInfo.VtxoStateInfoOneOf1 != null)
            {
                VtxoStateInfoOneOf1JsonConverter vtxoStateInfoOneOf1JsonConverter = (VtxoStateInfoOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(vtxoStateInfo.VtxoStateInfoOneOf1.GetType()));
                vtxoStateInfoOneOf1JsonConverter.WriteProperties(writer, vtxoStateInfo.VtxoStateInfoOneOf1, jsonSerializerOptions);
            }

            if (vtxoStateInfo.VtxoStateInfoOneOf2 != null)
            {
                VtxoStateInfoOneOf2JsonConverter vtxoStateInfoOneOf2JsonConverter = (VtxoStateInfoOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(vtxoStateInfo.VtxoStateInfoOneOf2.GetType()));
                vtxoStateInfoOneOf2JsonConverter.WriteProperties(writer, vtxoStateInfo.VtxoStateInfoOneOf2, jsonSerializerOptions);
            }

            if (vtxoStateInfo.VtxoStateInfoOneOf3 != null)
            {
                VtxoStateInfoOneOf3JsonConverter vtxoStateInfoOneOf3JsonConverter = (VtxoStateInfoOneOf3JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(vtxoStateInfo.VtxoStateInfoOneOf3.GetType()));
                vtxoStateInfoOneOf3JsonConverter.WriteProperties(writer, vtxoStateInfo.VtxoStateInfoOneOf3, jsonSerializerOptions);
            }

            // This type's own WriteProperties writes nothing, so the object's content comes only
            // from the members above.
            WriteProperties(writer, vtxoStateInfo, jsonSerializerOptions);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Serializes the properties of <see cref="VtxoStateInfo" />
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="vtxoStateInfo"></param>
        /// <param name="jsonSerializerOptions"></param>
        public void WriteProperties(Utf8JsonWriter writer, VtxoStateInfo vtxoStateInfo, JsonSerializerOptions jsonSerializerOptions)
        {
        }
    }
}
