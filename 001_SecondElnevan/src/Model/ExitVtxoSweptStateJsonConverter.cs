/*
 * Converts ExitVtxoSweptState to and from JSON using the keys spent_inputs and tip_height. Read
 * walks the tokens of one value and stores each top-level property it recognises in an Option, so
 * a missing key can be told apart from an explicit null. Only after the closing token does it
 * require both keys to be present and non-null, and then it calls the constructor. Write opens and
 * closes the object around WriteProperties, which can also be called alone to write the two
 * properties into an object the caller has already opened.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;

namespace Second.Elnevan.Model;

/// <summary>
/// A Json converter for type <see cref="ExitVtxoSweptState" />
/// </summary>
public class ExitVtxoSweptStateJsonConverter : JsonConverter<ExitVtxoSweptState>
{
    /// <summary>
    /// Deserializes json to <see cref="ExitVtxoSweptState" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    public override ExitVtxoSweptState Read(ref Utf8JsonReader utf8JsonReader, Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // The reader is on the opening token here. Its depth decides which closing token ends this
        // value and which property names belong directly to it rather than to a nested object.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // A default Option means "not seen yet", and the presence checks after the loop rely on
        // that.
        Option<List<string>?> spentInputs = default;
        Option<int?> tipHeight = default;

        while (utf8JsonReader.Read())
        {
            if (startingTokenType == JsonTokenType.StartObject && utf8JsonReader.TokenType == JsonTokenType.EndObject && currentDepth == utf8JsonReader.CurrentDepth)
            {
                break;
            }

            if (startingTokenType == JsonTokenType.StartArray && utf8JsonReader.TokenType == JsonTokenType.EndArray && currentDepth == utf8JsonReader.CurrentDepth)
            {
                break;
            }

            // Only names one level below the opening token are matched, so a tip_height inside a
            // nested object is passed over with that object's other tokens. Unknown keys fall to
            // the default case, and a repeated key overwrites the earlier value.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? propertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (propertyName)
                {
                    case "spent_inputs":
                        // Deserialize consumes the whole array and leaves the reader on its
                        // closing bracket, which the loop's next Read steps past. A JSON null
                        // gives a set Option holding null.
                        spentInputs = new Option<List<string>?>(JsonSerializer.Deserialize<List<string>>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    case "tip_height":
                        // GetInt32 throws for a string token or for a number beyond int range,
                        // such as 3000000000.
                        tipHeight = new Option<int?>(utf8JsonReader.TokenType == JsonTokenType.Null ? (int?)null : utf8JsonReader.GetInt32());
                        break;
                    default:
                        break;
                }
            }
        }

        // Every presence check runs before any null check, so {"spent_inputs": null} reports the
        // missing tip_height first.
        if (!spentInputs.IsSet)
            throw new JsonException("Property is required for class ExitVtxoSweptState: spent_inputs.");

        if (!tipHeight.IsSet)
            throw new JsonException("Property is required for class ExitVtxoSweptState: tip_height.");

        if (spentInputs.IsSet && spentInputs.Value == null)
            throw new JsonException("Property is not nullable for class ExitVtxoSweptState: spent_inputs.");

        if (tipHeight.IsSet && tipHeight.Value == null)
            throw new JsonException("Property is not nullable for class ExitVtxoSweptState: tip_height.");

        // The non-negative rule lives only in Validate, so a tip_height of -1 still builds an
        // object here.
        return new ExitVtxoSweptState(spentInputs.Value!, tipHeight.Value!.Value!);
    }

    /// <summary>
    /// Serializes a <see cref="ExitVtxoSweptState" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="exitVtxoSweptState"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ExitVtxoSweptState exitVtxoSweptState, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, exitVtxoSweptState, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="ExitVtxoSweptState" />
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="exitVtxoSweptState"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ExitVtxoSweptState exitVtxoSweptState, JsonSerializerOptions jsonSerializerOptions)
    {
        // A null SpentInputs is written as JSON null, and Read rejects that when reading it back.
        writer.WritePropertyName("spent_inputs");
        JsonSerializer.Serialize(writer, exitVtxoSweptState.SpentInputs, jsonSerializerOptions);
        writer.WriteNumber("tip_height", exitVtxoSweptState.TipHeight);
    }
}
