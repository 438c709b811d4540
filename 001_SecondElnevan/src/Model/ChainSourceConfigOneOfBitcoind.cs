/*
 * Holds a JSON object with a required "bitcoind" string and a required "bitcoind_auth" object,
 * together with a System.Text.Json converter for it. Read scans only the object's own top-level
 * keys, takes the string straight from its token and hands the nested object to the serializer. It
 * then rejects a missing or null value for either key before building the instance. Write emits
 * both keys in a fixed order through WriteProperties, including them even when their values are
 * null.
 */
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
/// ChainSourceConfigOneOfBitcoind
/// </summary>
public class ChainSourceConfigOneOfBitcoind : IValidatableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChainSourceConfigOneOfBitcoind" />.
    /// </summary>
    [JsonConstructor]
    public ChainSourceConfigOneOfBitcoind(string bitcoind, BitcoindAuth bitcoindAuth)
    {
        // Both values are stored as given; presence and non-null are enforced only when reading
        // JSON.
        Bitcoind = bitcoind;
        BitcoindAuth = bitcoindAuth;
    }

    /// <summary>
    /// Gets or Sets Bitcoind
    /// </summary>
    [JsonPropertyName("bitcoind")]
    public string Bitcoind { get; set; }

    /// <summary>
    /// Gets or Sets BitcoindAuth
    /// </summary>
    [JsonPropertyName("bitcoind_auth")]
    public BitcoindAuth BitcoindAuth { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("class ChainSourceConfigOneOfBitcoind {\n");
        sb.Append("  Bitcoind: ").Append(Bitcoind).Append("\n");
        // The auth object's own ToString is appended, so its text can span several lines inside
        // this block.
        sb.Append("  BitcoindAuth: ").Append(BitcoindAuth).Append("\n");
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
/// A Json converter for type <see cref="ChainSourceConfigOneOfBitcoind" />
/// </summary>
public class ChainSourceConfigOneOfBitcoindJsonConverter : JsonConverter<ChainSourceConfigOneOfBitcoind>
{
    /// <summary>
    /// Deserializes json to <see cref="ChainSourceConfigOneOfBitcoind" />
    /// </summary>
    /// <param name="utf8JsonReader"></param>
    /// <param name="typeToConvert"></param>
    /// <param name="jsonSerializerOptions"></param>
    /// <returns></returns>
    /// <exception cref="JsonException"></exception>
    public override ChainSourceConfigOneOfBitcoind Read(ref Utf8JsonReader utf8JsonReader, System.Type typeToConvert, JsonSerializerOptions jsonSerializerOptions)
    {
        // Depth of the opening token; the object's own keys are one level deeper and its closing
        // token is back at this depth, e.g. 1 and 0 for a top-level object.
        int currentDepth = utf8JsonReader.CurrentDepth;

        if (utf8JsonReader.TokenType != JsonTokenType.StartObject && utf8JsonReader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException();
        }

        JsonTokenType startingTokenType = utf8JsonReader.TokenType;

        // Each local stays default until its key is met, which lets the checks after the loop tell
        // an absent key from one whose value was null.
        Option<string> bitcoind = default;
        Option<BitcoindAuth> bitcoindAuth = default;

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

            // The depth test skips keys belonging to nested or unknown values, which the loop
            // reads through token by token.
            if (utf8JsonReader.TokenType == JsonTokenType.PropertyName && currentDepth == utf8JsonReader.CurrentDepth - 1)
            {
                string? localVarPropertyName = utf8JsonReader.GetString();
                utf8JsonReader.Read();

                switch (localVarPropertyName)
                {
                    case "bitcoind":
                        // GetString returns null for a JSON null, which the later not-nullable
                        // check rejects; a number or boolean here makes GetString throw
                        // InvalidOperationException rather than JsonException.
                        bitcoind = new Option<string?>(utf8JsonReader.GetString()!);
                        break;
                    case "bitcoind_auth":
                        // The nested deserializer leaves the reader on the auth object's last
                        // token, so the loop resumes after it; a duplicate key keeps the last
                        // value.
                        bitcoindAuth = new Option<BitcoindAuth?>(JsonSerializer.Deserialize<BitcoindAuth>(ref utf8JsonReader, jsonSerializerOptions));
                        break;
                    default:
                        break;
                }
            }
        }

        // All presence checks run before the null checks. For input {"bitcoind": null} alone,
        // bitcoind counts as set, so the error names the missing bitcoind_auth rather than the
        // null bitcoind.
        if (!bitcoind.IsSet)
            throw new JsonException("Property is required for class ChainSourceConfigOneOfBitcoind: bitcoind.");

        if (!bitcoindAuth.IsSet)
            throw new JsonException("Property is required for class ChainSourceConfigOneOfBitcoind: bitcoind_auth.");

        if (bitcoind.IsSet && bitcoind.Value == null)
            throw new JsonException("Property is not nullable for class ChainSourceConfigOneOfBitcoind: bitcoind.");

        if (bitcoindAuth.IsSet && bitcoindAuth.Value == null)
            throw new JsonException("Property is not nullable for class ChainSourceConfigOneOfBitcoind: bitcoind_auth.");

        // Both values are non-null here, because every unset or null case has already thrown.
        return new ChainSourceConfigOneOfBitcoind(bitcoind.Value, bitcoindAuth.Value);
    }

    /// <summary>
    /// Serializes a <see cref="ChainSourceConfigOneOfBitcoind"/>
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chainSourceConfigOneOfBitcoind"></param>
    /// <param name="jsonSerializerOptions"></param>
    public override void Write(Utf8JsonWriter writer, ChainSourceConfigOneOfBitcoind chainSourceConfigOneOfBitcoind, JsonSerializerOptions jsonSerializerOptions)
    {
        // WriteProperties emits only the key/value pairs, so this method supplies the surrounding
        // braces.
        writer.WriteStartObject();

        WriteProperties(writer, chainSourceConfigOneOfBitcoind, jsonSerializerOptions);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes a <see cref="ChainSourceConfigOneOfBitcoind"/>'s properties
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="chainSourceConfigOneOfBitcoind"></param>
    /// <param name="jsonSerializerOptions"></param>
    public void WriteProperties(Utf8JsonWriter writer, ChainSourceConfigOneOfBitcoind chainSourceConfigOneOfBitcoind, JsonSerializerOptions jsonSerializerOptions)
    {
        // WriteString writes JSON null when Bitcoind is null; no check happens on the writing
        // side.
        writer.WriteString("bitcoind", chainSourceConfigOneOfBitcoind.Bitcoind);
        writer.WritePropertyName("bitcoind_auth");
        // The auth object goes through the serializer with the caller's options, so any converter
        // registered for its type shapes the nested JSON.
        JsonSerializer.Serialize(writer, chainSourceConfigOneOfBitcoind.BitcoindAuth, jsonSerializerOptions);
    }
}
