using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Second.Elnevan.Client;
using FileParameter = Second.Elnevan.Client.FileParameter;
using OpenAPIDateConverter = Second.Elnevan.Client.OpenAPIDateConverter;

namespace Second.Elnevan.Model;

/// <summary>
/// ChainSourceConfigOneOf1Esplora
/// </summary>
public class ChainSourceConfigOneOf1Esplora : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChainSourceConfigOneOf1Esplora" />.
    /// </summary>
    [JsonConstructor]
    public ChainSourceConfigOneOf1Esplora(string url)
    {
        Url = url;
    }

    /// <summary>
    /// Gets or Sets Url
    /// </summary>
    [JsonPropertyName("url")]
    public string Url { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ChainSourceConfigOneOf1Esplora {\n");
        sb.Append("  Url: ").Append(Url).Append("\n");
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
        // No limits are declared for Url, so validation never yields a result. Any non-null string
        // is accepted.
        yield break;
    }
}

/// <summary>
/// A Json converter for type <see cref="ChainSourceConfigOneOf1Esplora" />
/// </summary>
public class ChainSourceConfigOneOf1EsploraJsonConverter : JsonConverter<ChainSourceConfigOneOf1Esplora>
{
    /// <summary>
    /// Deserializes json to <see cref="ChainSourceConfigOneOf1Esplora" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ChainSourceConfigOneOf1Esplora Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // Depth is taken before reading, so only the matching end token stops the loop and nested
        // closing tokens do not.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // Stays unset until a "url" property is read, which lets the required check tell a missing
        // property from one that is present.
        Option<string> url = default;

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

            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? localVarPropertyName = utf8JsonReader.GetString();
                // Advances from the name onto the value token.
                utf8JsonReader.Read();

                switch (localVarPropertyName)
                {
                    case "url":
                        // GetString returns null for a JSON null, which the not-nullable check
                        // then rejects. It throws for numbers, booleans, objects and arrays. A
                        // repeated "url" overwrites the earlier value.
                        url = new Option<string?>(utf8JsonReader.GetString()!);
                        break;
                    default:
                        break;
                }
            }
        }

        // The missing check runs before the null check, so an absent "url" never reports as null.
        if (!url.IsSet)
            throw new JsonException("Property is required for class ChainSourceConfigOneOf1Esplora: url.");

        if (url.IsSet && url.Value == null)
            throw new JsonException("Property is not nullable for class ChainSourceConfigOneOf1Esplora: url.");

        return new ChainSourceConfigOneOf1Esplora(url.Value);
    }

    /// <summary>
    /// Serializes a <see cref="ChainSourceConfigOneOf1Esplora"/>
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chainSourceConfigOneOf1Esplora"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ChainSourceConfigOneOf1Esplora chainSourceConfigOneOf1Esplora, JsonSerializerOptions jsonSerializerOptions)
    {
        writer.WriteStartObject();

        WriteProperties(writer, chainSourceConfigOneOf1Esplora, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="ChainSourceConfigOneOf1Esplora"/>'s properties
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chainSourceConfigOneOf1Esplora"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ChainSourceConfigOneOf1Esplora chainSourceConfigOneOf1Esplora, JsonSerializerOptions jsonSerializerOptions)
    {
        // Utf8JsonWriter writes a JSON null when Url is null, so the reader would refuse the
        // output.
        writer.WriteString("url", chainSourceConfigOneOf1Esplora.Url);
    }
}
