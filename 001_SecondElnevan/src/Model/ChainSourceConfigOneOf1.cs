/*
 * Holds a JSON object with one required nested "esplora" object and converts it to and from JSON
 * with System.Text.Json. Read walks only the current object's own keys, picks out "esplora" and
 * hands its value to the serializer, which resolves the nested type through the same options.
 * Write opens an object, lets WriteProperties emit the field, and closes it. Reading fails with
 * JsonException when the key is absent or null, while the constructor and setter store whatever
 * they are given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model;

/// <summary>
/// ChainSourceConfigOneOf1
/// </summary>
public class ChainSourceConfigOneOf1 : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChainSourceConfigOneOf1" /> class.
    /// </summary>
    /// <param name="esplora">esplora (required).</param>
    [JsonConstructor]
    public ChainSourceConfigOneOf1(ChainSourceConfigOneOf1Esplora esplora)
    {
        // Stored as given with no check; only Read enforces presence and non-null, so an instance
        // built directly may hold null.
        Esplora = esplora;
    }

    /// <summary>
    /// Gets or Sets Esplora
    /// </summary>
    [JsonPropertyName("esplora")]
    public ChainSourceConfigOneOf1Esplora Esplora { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ChainSourceConfigOneOf1 {\n");
        // Append(object) calls the nested object's own ToString, so its multi-line block is
        // embedded here; a null Esplora appends nothing after the label.
        sb.Append("  Esplora: ").Append(Esplora).Append("\n");
        sb.Append("}\n");
        return sb.ToString();
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        yield break;
    }
}

/// <summary>
/// ChainSourceConfigOneOf1JsonConverter
/// </summary>
public class ChainSourceConfigOneOf1JsonConverter : JsonConverter<ChainSourceConfigOneOf1>
{
    /// <summary>
    /// Deserializes json to <see cref="ChainSourceConfigOneOf1"/>
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ChainSourceConfigOneOf1 Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // Depth of the opening token, used to recognise this object's own closing token and its
        // direct keys. For a top-level object it is 0, so its keys sit at depth 1 and its closing
        // brace at 0 again.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        Option<ChainSourceConfigOneOf1Esplora> esplora = default;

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

            // Only names exactly one level below the start count, so keys inside a nested or
            // unknown value (depth 2 and deeper when starting at 0) are stepped over as the loop
            // reads through them.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? localVarPropertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (localVarPropertyName)
                {
                    case "esplora":
                        // Deserialize leaves the reader on the nested value's last token, so the
                        // loop's next Read continues after it; a repeated "esplora" key overwrites
                        // the earlier value.
                        esplora = new Option<ChainSourceConfigOneOf1Esplora?>(JsonSerializer.Deserialize<ChainSourceConfigOneOf1Esplora>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    // Unknown keys are ignored; the outer loop walks past their value tokens one
                    // by one.
                    default:
                        break;
                }
            }
        }

        // The local stays default unless the key was met, so an absent key is reported as
        // required, separately from an explicit null checked next.
        if (!esplora.IsSet)
            throw new JsonException("Property is required for class ChainSourceConfigOneOf1: esplora.");

        if (esplora.IsSet && esplora.Value == null)
            throw new JsonException("Property is not nullable for class ChainSourceConfigOneOf1: esplora.");

        return new ChainSourceConfigOneOf1(esplora.Value);
    }

    /// <summary>
    /// Serializes a <see cref="ChainSourceConfigOneOf1"/>
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chainSourceConfigOneOf1"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ChainSourceConfigOneOf1 chainSourceConfigOneOf1, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, chainSourceConfigOneOf1, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="ChainSourceConfigOneOf1"/>'s properties
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chainSourceConfigOneOf1"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ChainSourceConfigOneOf1 chainSourceConfigOneOf1, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WritePropertyName("esplora");
        // Serialized with the caller's options, so any converter those options hold for the nested
        // type applies; a null Esplora is written as JSON null.
        JsonSerializer.Serialize(writer, chainSourceConfigOneOf1.Esplora, jsonSerializerOptions);
    }
}
