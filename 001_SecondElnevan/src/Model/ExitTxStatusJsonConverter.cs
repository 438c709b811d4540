/*
 * Converts ExitTxStatus to and from JSON by treating the object as one of five status shapes. Read
 * first scans a copy of the reader and, on a top-level property, tries to deserialize every
 * variant from the object's start, each from its own reader copy. It then advances the real reader
 * past the object and wraps the first variant that came back non-null. Write opens a single
 * object, lets each set variant's converter write its properties into it and then closes it.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A custom JsonConverter for the ExitTxStatus model.
/// </summary>
public class ExitTxStatusJsonConverter : JsonConverter<ExitTxStatus>
{
    /// <summary>
    /// Deserializes json to <see cref="ExitTxStatus" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ExitTxStatus Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The starting depth bounds both scans: an end token at this depth closes the value, and
        // only names one level deeper count as this object's properties.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
            throw new JsonException();

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        ExitTxStatusOneOf? exitTxStatusOneOf = default;
        ExitTxStatusOneOf1? exitTxStatusOneOf1 = default;
        ExitTxStatusOneOf2? exitTxStatusOneOf2 = default;
        ExitTxStatusOneOf3? exitTxStatusOneOf3 = default;
        ExitTxStatusOneOf4? exitTxStatusOneOf4 = default;

        // Utf8JsonReader is a struct, so this copy can scan ahead while the caller's reader stays
        // on the start token.
        Utf8JsonReader utf8JsonReaderItemToken = utf8JsonReader;

        while (utf8JsonReaderItemToken.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReaderItemToken.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReaderItemToken.CurrentDepth)
                break;

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReaderItemToken.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReaderItemToken.CurrentDepth)
                break;

            if (utf8JsonReaderItemToken.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReaderItemToken.CurrentDepth - 1)
            {
                // Each attempt starts from a fresh copy of the untouched reader, still on the
                // object's start token, so one variant's reading cannot shift where the next one
                // begins. Attempts run again for every top-level property, and each overwrites the
                // previous out values.
                Utf8JsonReader utf8JsonReaderOneOf = utf8JsonReader;

                ClientUtils.TryDeserialize(ref utf8JsonReaderOneOf, jsonSerializerOptions, out exitTxStatusOneOf);

                Utf8JsonReader utf8JsonReaderOneOf1 = utf8JsonReader;

                ClientUtils.TryDeserialize(ref utf8JsonReaderOneOf1, jsonSerializerOptions, out exitTxStatusOneOf1);

                Utf8JsonReader utf8JsonReaderOneOf2 = utf8JsonReader;

                ClientUtils.TryDeserialize(ref utf8JsonReaderOneOf2, jsonSerializerOptions, out exitTxStatusOneOf2);

                Utf8JsonReader utf8JsonReaderOneOf3 = utf8JsonReader;

                ClientUtils.TryDeserialize(ref utf8JsonReaderOneOf3, jsonSerializerOptions, out exitTxStatusOneOf3);

                Utf8JsonReader utf8JsonReaderOneOf4 = utf8JsonReader;

                ClientUtils.TryDeserialize(ref utf8JsonReaderOneOf4, jsonSerializerOptions, out exitTxStatusOneOf4);
            }
        }

        // Advances the caller's reader to the matching end token, since a converter must leave the
        // reader on the last token of the value it read. Property values are stepped over only.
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

        // When several variants come back non-null, the earliest in this order wins. An empty
        // object {} has no property names, so no attempt runs and the exception at the end is
        // thrown.
        if (exitTxStatusOneOf != null)
            return new ExitTxStatus(exitTxStatusOneOf);

        if (exitTxStatusOneOf1 != null)
            return new ExitTxStatus(exitTxStatusOneOf1);

        if (exitTxStatusOneOf2 != null)
            return new ExitTxStatus(exitTxStatusOneOf2);

        if (exitTxStatusOneOf3 != null)
            return new ExitTxStatus(exitTxStatusOneOf3);

        if (exitTxStatusOneOf4 != null)
            return new ExitTxStatus(exitTxStatusOneOf4);

        // Reached when no variant deserialized.
        throw new JsonException();
    }

    /// <summary>
    /// Serializes a <see cref="ExitTxStatus" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="value"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ExitTxStatus value, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        if (value.ExitTxStatusOneOf != null)
        {
            // The first converter in the options whose CanConvert accepts the variant's runtime
            // type must be an ExitTxStatusOneOfJsonConverter; otherwise the cast throws, and First
            // throws if none matches. WriteProperties is called rather than Write, so the fields
            // land in the object opened above.
            ExitTxStatusOneOfJsonConverter exitTxStatusOneOfJsonConverter = (ExitTxStatusOneOfJsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(value.ExitTxStatusOneOf.GetType()));
            exitTxStatusOneOfJsonConverter.WriteProperties(writer, value.ExitTxStatusOneOf, jsonSerializerOptions);
        }

        if (value.ExitTxStatusOneOf1 != null)
        {
            ExitTxStatusOneOf1JsonConverter exitTxStatusOneOf1JsonConverter = (ExitTxStatusOneOf1JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(value.ExitTxStatusOneOf1.GetType()));
            exitTxStatusOneOf1JsonConverter.WriteProperties(writer, value.ExitTxStatusOneOf1, jsonSerializerOptions);
        }

        if (value.ExitTxStatusOneOf2 != null)
        {
            ExitTxStatusOneOf2JsonConverter exitTxStatusOneOf2JsonConverter = (ExitTxStatusOneOf2JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(value.ExitTxStatusOneOf2.GetType()));
            exitTxStatusOneOf2JsonConverter.WriteProperties(writer, value.ExitTxStatusOneOf2, jsonSerializerOptions);
        }

        if (value.ExitTxStatusOneOf3 != null)
        {
            ExitTxStatusOneOf3JsonConverter exitTxStatusOneOf3JsonConverter = (ExitTxStatusOneOf3JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(value.ExitTxStatusOneOf3.GetType()));
            exitTxStatusOneOf3JsonConverter.WriteProperties(writer, value.ExitTxStatusOneOf3, jsonSerializerOptions);
        }

        if (value.ExitTxStatusOneOf4 != null)
        {
            ExitTxStatusOneOf4JsonConverter exitTxStatusOneOf4JsonConverter = (ExitTxStatusOneOf4JsonConverter) jsonSerializerOptions.Converters.First(c => c.CanConvert(value.ExitTxStatusOneOf4.GetType()));
            exitTxStatusOneOf4JsonConverter.WriteProperties(writer, value.ExitTxStatusOneOf4, jsonSerializerOptions);
        }

        // The model has no fields of its own, so this adds nothing between the variant fields and
        // the closing brace.
        WriteProperties(writer, value, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the properties of <see cref="ExitTxStatus" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="exitTxStatus"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ExitTxStatus exitTxStatus, JsonSerializerOptions jsonSerializerOptions)
    {
    }
}
